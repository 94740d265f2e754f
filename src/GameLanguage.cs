/// <summary>
/// The language of the game's texts, taken from the build region.
/// </summary>
public class GameLanguage
{
	public enum Language
	{
		Japanese,
		English,
	}

	public Language language { get; private set; }

	public GameLanguage()
	{
		language = Language.English;
	}

	public void Load()
	{
		language = (GARRIREXRacingBuildInfomation.region == Region.Japanese) ? Language.Japanese : Language.English;
	}

	public string GetISO639alpha2Code()
	{
		return GetISO639alpha2Code(language);
	}

	/// <summary>
	/// The two-letter code used in text file names, e.g. error-en.txt and unity-en.unity3d.
	/// </summary>
	public static string GetISO639alpha2Code(Language lang)
	{
		switch (lang)
		{
		case Language.Japanese:
			return "ja";
		default:
			return "en";
		}
	}
}
