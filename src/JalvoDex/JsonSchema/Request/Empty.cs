/*
 * Request body with no fields, for calls that send no parameters.
 */
using System;

namespace JalvoDex.JsonSchema.Request
{
	[Serializable]
	public class Empty
	{
	}
}
