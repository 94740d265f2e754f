/// <summary>
/// Tutorial section: the phase that the tutorial starts from.
/// </summary>
public class HCTutorialScript : htmlControllerBase
{
	public int startPhase;
}
