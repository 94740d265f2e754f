// Named by old `using PlayerData;` lines; no type of it is used.
namespace PlayerData
{
}
