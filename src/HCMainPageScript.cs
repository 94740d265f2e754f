/// <summary>
/// Main page section: which tab the main menu opens on after the title or the result page.
/// </summary>
public class HCMainPageScript : htmlControllerBase
{
	public enum StartPage
	{
		MyPage,
		Battle,
	}

	private StartPage startPage;

	public void SetStartPage(StartPage page)
	{
		this.startPage = page;
	}
}
