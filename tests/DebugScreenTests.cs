// The debug screens as the Player builds them (--scene NAME), touched through what OnGUI draws, and the
// platform services behind them on their stand-ins.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("EngineHost")]
public class DebugScreenTests : PlayerSession
{
	// The console line, once its control is drawn and the screen answered the last touch.
	static void Touch(string line) => Assert.True(RunUntil(() => EngineHost.GuiInput(line) == ""), line);

	/// <summary>
	/// A control matches only when its whole printed form equals the given text, such as "[Label]
	/// Error", so a label that merely contains the words does not count.
	/// </summary>
	static bool Shows(string control) => EngineHost.GuiControls.Any(c => c.ToString() == control);

	/// <summary>
	/// Returns null while no matching button is drawn, so RunUntil can poll it; callers reuse the
	/// full text because a click names the whole label, not just its start.
	/// </summary>
	static string Button(string start) => EngineHost.GuiControls.FirstOrDefault(c => c.Kind == "Button" && c.Text.StartsWith(start))?.Text;

	// Start, the pending check, the payment check, the product list; a purchase then.
	void OpenStoreAndBuyGold100()
	{
		Touch("click 開始！");
		Assert.True(RunUntil(() => Shows("[Label] transactions.Length: 0")));
		Touch("click Next");
		Assert.True(RunUntil(() => Shows("[Label] CanMakePayments: True")));
		Touch("click Next");
		// The product buttons appear only after the inventory answer arrives on a later frame.
		Assert.True(RunUntil(() => Button("商品名:gold_100") != null));
		Touch("click " + Button("商品名:gold_100"));
	}

	[Fact]
	public void StoreScreenListsTheProductsAndAPurchaseEndsUnpaid()
	{
		// testPurchaseSucceeds is left false here, so purchaseProduct answers with
		// purchaseFailedEvent on the next frame.
		Start("ValvanorInGameStoreTest");

		OpenStoreAndBuyGold100();

		Assert.True(RunUntil(() => Shows("[Label] Error")));
		Assert.False(Shows("[Label] 購入完了"));
	}

	[Fact]
	public void StoreScreenPurchaseMadeByTheTestIsVerifiedWithTheServer()
	{
		// A registered, logged-in player is needed so the server holds a gold balance to check
		// after the purchase is verified.
		StartRegistered();
		PlayerPrefs.SetString("TOSBirthday", "19900101");
		GARRIREXRacing.service.termsOfService.Init();
		int gold = (int)server.Snapshot()["base"]["gold"];
		// This flag is static and outlives the test, so the finally block clears it even when an
		// assertion throws.
		GoogleIAB.testPurchaseSucceeds = true;
		try
		{
			Application.LoadLevel("ValvanorInGameStoreTest");
			OpenStoreAndBuyGold100();
			Assert.True(RunUntil(() => Shows("[Label] 購入完了")));
			// Leaving without consuming keeps the purchase owned, so the pending check then counts
			// one transaction.
			Touch("click トランザクション残して戻る");
			Assert.True(RunUntil(() => Shows("[Label] transactions.Length: 1")));

			var process = GARRIREXRacing.service.pendingTransactionProcess;
			// The pending-transaction process sends the kept purchase to the server and ends in
			// the Finished state.
			process.CheckStart();
			Assert.True(RunUntil(() => process.result.state == PendingTransactionProcessService.ResultState.Finished));

			Assert.Equal(AsyncRequestError.Success, process.result.code);
			// A verified gold_100 purchase adds exactly 100 gold to the server's balance.
			Assert.Equal(gold + 100, (int)server.Snapshot()["base"]["gold"]);
		}
		finally
		{
			GoogleIAB.testPurchaseSucceeds = false;
		}
	}

	[Fact]
	public void SoundScreenPlaysThePickedEffect()
	{
		Start("TestSound");

		Touch("pick IGNITION");
		Touch("click Play(SE)");

		Assert.True(RunUntil(() => Playing("_IGNITION_START_ENGINE")));
	}

	[Fact]
	public void AchievementScreenSignsInReportsProgressAndSignsOut()
	{
		Start("ValvanorAchievementTest");

		Touch("click 認証");
		Touch("click リスト");
		Touch("click Placeholder(android.placeholder)");
		Assert.True(RunUntil(() => GooglePlayGames.PlayGamesPlatform.Shown.LastOrDefault() == "achievement android.placeholder progress 100"));
		Touch("type 50");
		Touch("click Placeholder(android.placeholder)");
		// Typing 50 replaces the default progress of 100 that the first click reported.
		Assert.True(RunUntil(() => GooglePlayGames.PlayGamesPlatform.Shown.LastOrDefault() == "achievement android.placeholder progress 50"));
		Touch("click Return");
		Touch("click サインアウト");

		Assert.True(RunUntil(() => Shows("[Button] 認証")));
		Assert.False(GARRIREXRacing.service.achievementService.authenticated);
	}

	[Fact]
	public void NotificationScreenSchedulesTheMaxGasolineReminder()
	{
		Start("ValvanorNotificationTest");

		Touch("click RegisterMaxGasoline(delay 10sec)");

		// The reminder is stored under id 10, and its delay must be between 1 and 10 seconds,
		// allowing for frames that have already passed.
		Assert.True(RunUntil(() => device.Notifications.ContainsKey(10)));
		var n = device.Notifications[10];
		Assert.Equal(("MaxGasoline", "MaxGasoline"), (n.Title, n.Message));
		Assert.InRange(n.Seconds, 1, 10);
	}

	[Fact]
	public void EnemyLeaveTimePageEventIsScheduledWhenTheAppGoesToTheBackground()
	{
		StartRegistered();
		var leave = DateTime.UtcNow.AddHours(2);
		Page("OnReceiveEventEnemyLeaveTime", "{\"message\":\"The boss leaves soon\",\"leave_time\":\"" + leave.ToString("yyyy-MM-dd HH:mm:ss")
			+ "\",\"end_time\":\"" + leave.AddHours(1).ToString("yyyy-MM-dd HH:mm:ss") + "\",\"offset_seconds\":300}");

		// The page event only records the leave time; the reminder is scheduled when the pause
		// arrives.
		EngineHost.SendApplicationPause(true);

		var boss = device.Notifications[40];
		Assert.Equal((device.DisplayName, "The boss leaves soon"), (boss.Title, boss.Message));
		// Leave time is 7200 s away, minus the 300 s offset, giving 6900; the 5 s slack covers
		// time spent between the two steps.
		Assert.InRange(boss.Seconds, 2 * 3600 - 300 - 5, 2 * 3600 - 300);
		Assert.Equal(new[] { 40 }, device.Notifications.Keys);
	}

	[Fact]
	public void NativeLibScreenDialogIsAnswered()
	{
		Start("ValvanorNetiveLibTest");

		Touch("click Open");
		Assert.True(RunUntil(() => device.Dialogs.Count > 0));
		var d = device.Dialogs[0];
		Assert.Equal(("title", "message", "OK", "CANCEL"), (d.Title, d.Message, d.Ok, d.Cancel));
		var errors = new StringWriter();
		var stderr = Console.Error;
		// Standard error is captured while the dialog is answered, so a missing receiver shows up
		// in the final assertion.
		Console.SetError(errors);
		try
		{
			Assert.True(device.Answer("OK"));
		}
		finally
		{
			Console.SetError(stderr);
		}

		Assert.Empty(device.Dialogs);
		Assert.DoesNotContain("no receiver", errors.ToString());
	}
}
