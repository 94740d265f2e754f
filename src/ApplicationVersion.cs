/// <summary>
/// Version string helpers.
/// </summary>
public static class ApplicationVersion
{
	/// <summary>
	/// "major.minor.patch" as major * 10000 + minor * 100 + patch, e.g. "1.8.1" gives 10801.
	/// </summary>
	public static int ToInt(string bundleVersion)
	{
		int result = 0;
		string[] parts = bundleVersion.Split('.');
		for (int i = 0; i < 3; i++)
		{
			int n = 0;
			if (i < parts.Length)
			{
				int.TryParse(parts[i], out n);
			}
			result = result * 100 + n;
		}
		return result;
	}
}
