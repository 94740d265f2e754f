/*
 * Sends back the verify ID from registration, along with country and bank_id.
 */
namespace JalvoDex.JsonSchema.Request
{
	public class UsersVerify
	{
		public string verify_id;
		public string country;
		public string bank_id;
	}
}
