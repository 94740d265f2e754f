/*
 * Registration request with the user name and language code, as integers and strings only.
 */
namespace JalvoDex.JsonSchema.Request
{
	public class UsersRegister
	{
		public string name;
		public int language;
	}
}
