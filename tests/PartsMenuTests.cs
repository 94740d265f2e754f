// Parts in the menu as the Player runs them: tune up with its activation timers, power up, selling
// parts, favourites, and a waiting car whose parts finish activating.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

[Collection("EngineHost")]
public class PartsMenuTests : PlayerSession
{
	/// <summary>
	/// Finds a server part by have_id. Returns null once the part has been sold or used as
	/// material.
	/// </summary>
	JsonNode ServerPart(int haveId) => server.Snapshot()["parts"].AsArray().FirstOrDefault(p => (int)p["possession"]["have_id"] == haveId);

	// The have_ids of the player's unattached parts of one part type.
	int[] FreeParts(int type) => server.Snapshot()["parts"].AsArray()
		.Where(p => (int)p["type"] == type && p["possession"]["set_date"] == null).Select(p => (int)p["possession"]["have_id"]).ToArray();

	[Fact]
	public void AttachingAPartStartsItsSlotTimerAndDetachingEmptiesTheSlot()
	{
		StartRegistered();
		// Part type 1 is the one attached to the Engine slot here.
		int part = FreeParts(1)[0];
		// An empty slot has no activation time.
		Assert.Equal(0, (int)Next("OnTuneUp", "{\"scene\":\"Garage\"}")["activate_time"]);

		var top = Next("OnSetParts", "{\"slot_type\":\"Engine\",\"have_id\":" + part + "}");

		Assert.Equal(120, (int)top["activate_time"]);
		Assert.Equal(501, (int)top["parts_slot"][0]["parts"]["id"]);
		// The slot's countdown is then printed at 119, one below the 120 it started from.
		Assert.True(RunUntil(() => Printed("web> js System.updatePartsSlot(\"Engine\",0,119);")));
		// set_date marks the part as attached on the server; removing the part clears it.
		Assert.NotNull(ServerPart(part)["possession"]["set_date"]);

		top = Next("OnRemoveParts", "{\"have_id\":" + part + "}");

		Assert.Equal(0, (int)top["activate_time"]);
		Assert.Null(top["parts_slot"][0]["parts"]);
		Assert.Null(ServerPart(part)["possession"]["set_date"]);
	}

	[Fact]
	public void PartsListOpenedAgainAfterAFailedRequestShowsOnce()
	{
		StartRegistered();
		Next("OnTuneUp", "{\"scene\":\"Garage\"}");
		// With the server paused the list request fails. Its dialog is answered, and the page gets
		// PageTransition.Error().
		server.Paused = true;
		Page("OnTuneUpPartsList", "{\"slot_type\":\"Engine\"}");
		AnswerDialog();
		Assert.True(RunUntil(() => WebViewObject.History.Last() == "web> js PageTransition.Error();"));
		server.Paused = false;
		int before = WebViewObject.History.Count;

		Next("OnTuneUpPartsList", "{\"slot_type\":\"Engine\"}");
		EngineHost.Run(30);

		// Reopening the list must produce exactly one answer, with nothing left over from the
		// failed request.
		Assert.Single(WebViewObject.History.Skip(before), l => l.StartsWith(NextCall));
	}

	[Fact]
	public void PowerUpWithTwoMaterialsRaisesTheBasePart()
	{
		StartRegistered();
		int[] engines = FreeParts(1);
		int coin = (int)server.Snapshot()["base"]["coin"];
		Next("OnPartsPowerUpTop", "{\"scene\":\"Garage\"}");
		Next("OnSelectBaseParts", "{\"have_id\":" + engines[0] + "}");
		Next("OnChangeMaterialPartsSelect", "{\"have_id\":" + engines[1] + ",\"selected\":true}");
		// use_coin reaches 200 once both material engines are selected.
		Assert.Equal(200, (int)Next("OnChangeMaterialPartsSelect", "{\"have_id\":" + engines[2] + ",\"selected\":true}")["use_coin"]);

		var result = Next("OnPowerUpParts");

		// Level goes from 1 to 2, both materials disappear from the server, and coin drops by the
		// 200 quoted.
		Assert.Equal(1, (int)result["before"]["level"]);
		Assert.Equal(2, (int)result["after"]["level"]);
		Assert.Equal(2, (int)ServerPart(engines[0])["possession"]["level"]);
		Assert.Null(ServerPart(engines[1]));
		Assert.Null(ServerPart(engines[2]));
		Assert.Equal(coin - 200, (int)server.Snapshot()["base"]["coin"]);
	}

	[Fact]
	public void SellingAPartRemovesItAndAddsItsPrice()
	{
		StartRegistered();
		int part = FreeParts(2)[0];
		int coin = (int)server.Snapshot()["base"]["coin"];
		Next("OnSellTop", "{\"scene\":\"Garage\"}");
		Next("OnSellPartsList");
		Next("OnChangeSellPartsSelect", "{\"have_id\":" + part + ",\"selected\":true}");
		// This type 2 part sells for 200.
		Assert.Equal(200, (int)Next("OnSellPartsConfirm")["sale_coin"]);

		var list = Next("OnSellParts");

		// Both the page's coin and the server's rise by the 200 sale price.
		Assert.Equal(coin + 200, (int)list["coin"]);
		Assert.DoesNotContain(list["parts"].AsArray(), p => (int)p["have_id"] == part);
		Assert.Null(ServerPart(part));
		Assert.Equal(coin + 200, (int)server.Snapshot()["base"]["coin"]);
	}

	[Fact]
	public void SettingAFavouritePartIsStoredByTheServer()
	{
		StartRegistered();
		int part = FreeParts(3)[0];
		Next("OnPartsList", "{\"scene\":\"Garage\"}");

		var answer = Next("OnSetFavoriteParts", "{\"have_id\":" + part + ",\"favorite\":true}");

		// The answer echoes the part's have_id and its new flag.
		Assert.Equal(part, (int)answer["have_id"]);
		Assert.True((bool)answer["favorite_flag"]);
		Assert.True((bool)ServerPart(part)["possession"]["favorite_flag"]);
	}

	[Fact]
	public void AWaitingCarIsNotifiedWhenItsPartsFinishActivating()
	{
		StartRegistered();
		// The player's car have_id, used to find its battle list entry and its window calls.
		int myCar = (int)server.Snapshot()["base"]["mycar_have_id"];
		Next("OnTuneUp", "{\"scene\":\"Garage\"}");
		Next("OnSetParts", "{\"slot_type\":\"Engine\",\"have_id\":" + FreeParts(1)[0] + "}");
		var cars = Next("OnBattleCarSelectList", "{\"scene\":\"Battle\"}");
		// With a part just attached, the car carries an activate_time and no result window has
		// opened yet.
		Assert.NotNull(cars["cars"].AsArray().Single(c => (int)c["have_id"] == myCar)["activate_time"]);
		Assert.False(Printed("web> js System.openCarPartsResultWindow(" + myCar + ");"));

		// Ten minutes later by the server clock, which the client reads from the next answer.
		server.ClockOffset = TimeSpan.FromMinutes(10);
		// This window event gets an answer from the server carrying the later clock.
		Next("OnPartsActivateRightNowWindow");

		Assert.True(RunUntil(() => Printed("web> js System.openCarPartsResultWindow(" + myCar + ");")));
		// Once the server time is past the end of activation, the remaining time is printed as 0 h
		// 0 m 0 s.
		Assert.True(RunUntil(() => Printed("web> js System.updateCarActivateTime(" + myCar + ",{\"h\":0,\"m\":0,\"s\":0});")));
	}

	[Fact]
	public void PowerUpWithNoMaterialOpensTheWrongExecDialog()
	{
		StartRegistered();
		int part = FreeParts(1)[0];
		Next("OnPartsPowerUpTop", "{\"scene\":\"Garage\"}");
		Next("OnSelectBaseParts", "{\"have_id\":" + part + "}");

		// No material is selected, so the power-up is refused.
		Page("OnPowerUpParts");

		Assert.Equal(ErrorText(WebController.offsetWebViewError + (int)WebViewErrorCode.PartsPowerUpWrongExec), AnswerDialog());
		// The part stays at level 1, and the server still holds all 9 parts.
		Assert.Equal(1, (int)ServerPart(part)["possession"]["level"]);
		Assert.Equal(9, server.Snapshot()["parts"].AsArray().Count);
	}
}
