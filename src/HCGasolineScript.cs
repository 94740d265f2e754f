/// <summary>
/// Sends the player's gasoline to the page (System.syncGasoline) so its display is current.
/// </summary>
public class HCGasolineScript : htmlControllerBase
{
	// 現在のガソリンをページへ送る
	public void SyncGasoline()
	{
		webController.callJavaScript("System.syncGasoline(" + ViewJson.Converter.ToNowGasoline(GARRIREXRacing.instance.playerData) + ");");
	}
}
