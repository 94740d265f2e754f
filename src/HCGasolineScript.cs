using UnityEngine;

/// <summary>
/// Keeps the page's gasoline display current: SyncGasoline sends the gasoline now, and while
/// enabled a change from recovery over time is sent once it happens.
/// </summary>
public class HCGasolineScript : htmlControllerBase
{
	private const float checkIntervalSec = 1.0f;

	private int lastGasoline = -1;
	private float nextCheckTime;

	// 現在のガソリンをページへ送る
	public void SyncGasoline()
	{
		PlayerDataScript playerData = GARRIREXRacing.instance.playerData;
		this.lastGasoline = ViewJson.Converter.GetNowGasoline(playerData).gasoline;
		webController.callJavaScript("System.syncGasoline(" + ViewJson.Converter.ToNowGasoline(playerData) + ");");
	}

	private void Update()
	{
		if (Time.time < this.nextCheckTime)
		{
			return;
		}
		this.nextCheckTime = Time.time + checkIntervalSec;

		// 時間回復で値が変わった時だけ送る. 初回は値を覚えるだけ
		int gasoline = ViewJson.Converter.GetNowGasoline(GARRIREXRacing.instance.playerData).gasoline;
		if (this.lastGasoline < 0)
		{
			this.lastGasoline = gasoline;
		}
		else if (gasoline != this.lastGasoline)
		{
			SyncGasoline();
		}
	}
}
