/// <summary>
/// Account transfer; it sits on the tutorial section's object.
/// </summary>
public class HCTransferScript : htmlControllerBase
{
}
