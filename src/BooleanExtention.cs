/// <summary>
/// Extension that turns a bool into the JSON literal text true or false.
/// </summary>
internal static class BooleanExtention
{
	public static string ToJsonString(this bool boolean)
	{
		return boolean == true ? "true" : "false";
	}
}
