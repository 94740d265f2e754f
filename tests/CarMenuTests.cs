// Cars in the menu as the Player runs them: the garage's page events against the stand-in server.
// A new player has cars 1 (my car, 1001), 2 (1001), 3 (2001, favourite), 4 (2001) and 5 (2001, car box).
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

[Collection("EngineHost")]
public class CarMenuTests : PlayerSession
{
	/// <summary>
	/// The have_id of each car in a page answer's flat cars array.
	/// </summary>
	static int[] HaveIds(JsonNode cars) => cars.AsArray().Select(c => (int)c["have_id"]).ToArray();

	/// <summary>
	/// Server snapshot cars nest the have_id under possession, unlike the page's list.
	/// </summary>
	static int[] ServerIds(JsonNode cars) => cars.AsArray().Select(c => (int)c["possession"]["have_id"]).ToArray();

	// The garage section opens with a page event that names it (here the sale top).
	void OpenGarage()
	{
		StartRegistered();
		Next("OnSellTop", "{\"scene\":\"Garage\"}");
	}

	[Fact]
	public void SellTwoCarsForCoin()
	{
		OpenGarage();
		// Only cars 1 to 4 are offered for sale; car 5 is in the car box. Order isn't asserted,
		// hence OrderBy.
		Assert.Equal(new[] { 1, 2, 3, 4 }, HaveIds(Next("OnSellCarList")["cars"]).OrderBy(i => i));
		Next("OnChangeSellCarSelect", "{\"have_id\":2,\"selected\":true}");
		// selected_num counts the picks so far: car 2, then car 3, gives 2.
		Assert.Equal(2, (int)Next("OnChangeSellCarSelect", "{\"have_id\":3,\"selected\":true}")["selected_num"]);
		// The two selected cars together sell for 900. The coin total of 10900 below means it
		// started at 10000.
		Assert.Equal(900, (int)Next("OnSellCarConfirm")["sale_coin"]);

		var list = Next("OnSellCar", "{\"type\":\"coin\"}");

		// The page list and the server snapshot both keep only cars 1 and 4.
		Assert.Equal(new[] { 1, 4 }, HaveIds(list["cars"]).OrderBy(i => i));
		Assert.Equal(10900, (int)list["coin"]);
		Assert.True(Playing("_SELL"));
		Assert.Equal(new[] { 1, 4 }, ServerIds(server.Snapshot()["cars"]));
		Assert.Equal(10900, (int)server.Snapshot()["base"]["coin"]);
	}

	[Fact]
	public void BuyACarWithMedals()
	{
		OpenGarage();
		// Car 1001 must be on the buy list for the purchase below to be valid.
		Assert.Contains(1001, Next("OnBuyCarList")["cars"].AsArray().Select(c => (int)c["id"]));

		var list = Next("OnBuyCar", "{\"id\":1001}");

		// Medal is left at 7, and have_cars_num is the four garage cars plus the new one. The
		// server appends the bought car last.
		Assert.Equal(7, (int)list["medal"]);
		Assert.Equal(5, (int)list["have_cars_num"]);
		var cars = server.Snapshot()["cars"].AsArray();
		Assert.Equal(1001, (int)cars.Last()["common"]["id"]);
		Assert.Equal(7, (int)server.Snapshot()["base"]["medal"]);
	}

	[Fact]
	public void SwapACarIntoTheCarBoxAndBack()
	{
		OpenGarage();
		// Only car 5 starts in the car box.
		Assert.Equal(new[] { 5 }, HaveIds(Next("OnCarBoxCarList", "{\"request\":true}")["cars"]));

		// Moving car 4 from the garage gives two box cars. The server keeps box order 5 then 4,
		// while the page list is compared sorted.
		Assert.Equal(2, (int)Next("OnCarBoxSwap", "{\"car_box_cars\":[],\"garage_cars\":[4]}")["car_box_cars_num"]);
		Assert.Equal(new[] { 5, 4 }, ServerIds(server.Snapshot()["car_box"]));
		Assert.Equal(new[] { 4, 5 }, HaveIds(Next("OnShowSwapCarBoxList", "{\"sort\":\"GotDate\",\"order\":\"Ascending\"}")["cars"]).OrderBy(i => i));

		// Moving car 4 back leaves only car 5 in the box and returns car 4 to the server's garage
		// cars.
		Assert.Equal(1, (int)Next("OnCarBoxSwap", "{\"car_box_cars\":[4],\"garage_cars\":[]}")["car_box_cars_num"]);
		Assert.Equal(new[] { 5 }, ServerIds(server.Snapshot()["car_box"]));
		Assert.Contains(4, ServerIds(server.Snapshot()["cars"]));
	}

	// The swap goes through the packet, so a swap that found no server is sent again from its dialog.
	[Fact]
	public void FailedSwapIsSentAgainOnRetry()
	{
		OpenGarage();
		Next("OnCarBoxCarList", "{\"request\":true}");
		// With the server gone the swap fails and a retry dialog opens. The server is then
		// restarted on the same port so the retry can reach it.
		server.Dispose();
		Page("OnCarBoxSwap", "{\"car_box_cars\":[],\"garage_cars\":[4]}");
		Assert.True(RunUntil(() => device.Dialogs.Count > 0));
		server.Start(server.Port);
		// Only page lines written after this count as the retry's answer.
		int before = WebViewObject.History.Count;

		Assert.True(device.Answer("1"));

		// have_cars_num 3 is the garage after losing car 4: cars 1, 2 and 3 remain.
		Assert.True(RunUntil(() => WebViewObject.History.Skip(before).Any(l => l.StartsWith(NextCall + "{\"have_cars_num\":3,"))));
		Assert.Equal(new[] { 5, 4 }, ServerIds(server.Snapshot()["car_box"]));
	}

	[Fact]
	public void GradeUpACarWithAMaterialCar()
	{
		OpenGarage();
		Next("OnCarGradeUpBaseCarList");
		// With car 3 (id 2001) as base, only car 4, the garage's other 2001, is listed as
		// material.
		Assert.Equal(new[] { 4 }, HaveIds(Next("OnCarGradeUpSelectBaseCar", "{\"have_id\":3}")["cars"]));
		Next("OnCarGradeUpSelectMaterialCar", "{\"have_id\":4}");

		var result = Next("OnGradeUpCar");

		Assert.Equal("300002001", (string)result["before"]["name_id"]);
		Assert.Equal("300002002", (string)result["after"]["name_id"]);
		var cars = server.Snapshot()["cars"].AsArray();
		// The grade-up leaves three cars with ids 1001, 1001 and 2002, have_id 3 no longer
		// appears, and coin falls from 10000 to 9000.
		Assert.Equal(new[] { 1001, 1001, 2002 }, cars.Select(c => (int)c["common"]["id"]));
		Assert.DoesNotContain(3, ServerIds(cars));
		Assert.Equal(9000, (int)server.Snapshot()["base"]["coin"]);
	}

	[Fact]
	public void ChangeTheCarsColour()
	{
		StartRegistered();
		// A new car starts at colour index 0.
		Assert.Equal(0, (int)Next("OnCarDressUp", "{\"scene\":\"Garage\"}")["color_index"]);
		var garage = GameObject.Find("WebController").GetComponent<GarageManager>();
		// The garage car model appears over several frames, so the test waits for it before
		// changing colour.
		Assert.True(RunUntil(() => garage.getNormalCar() != null));

		// The colour change answers the page with no data.
		Assert.Null(Next("OnColorSelected", "{\"index\":3}"));

		Assert.Equal(3, (int)server.Snapshot()["cars"][0]["possession"]["color_index"]);
		var car = garage.getNormalCar();
		// Colour is shown by a named part: Color3 active and Color0 hidden, and the mirror car
		// follows.
		Assert.True(UtilValsarel.FindPartByName(car, "Color3").activeSelf);
		Assert.False(UtilValsarel.FindPartByName(car, "Color0").activeSelf);
		Assert.True(UtilValsarel.FindPartByName(garage.getMirrorCar(), "Color3").activeSelf);
	}

	// A dress-up with no wing/aero (-1) that comes while the car reloads is kept as the base parts.
	[Fact]
	public void DressUpWhileTheCarLoadsKeepsTheBaseWingAndAero()
	{
		StartRegistered();
		Next("OnCarDressUp", "{\"scene\":\"Garage\"}");
		var garage = GameObject.Find("WebController").GetComponent<GarageManager>();
		Assert.True(RunUntil(() => garage.getNormalCar() != null));
		var web = htmlControllerBase.webController;
		// Unloading and reloading the car makes the dress-up below arrive in the middle of a load.
		web.UnloadMyCarObject();
		web.ChangeMyCarObject();

		// The colour 2 in this call must still be applied once loading ends, checked as Color2
		// below.
		web.ChangeCarWingAero(1001, 2, -1, false);

		Assert.True(RunUntil(() => garage.getNormalCar() != null));
		var car = garage.getNormalCar();
		Assert.True(UtilValsarel.FindPartByName(car, "Color2").activeSelf);
		Assert.True(UtilValsarel.FindPartByName(car, "Wing_0_0").activeSelf);
		Assert.True(UtilValsarel.FindPartByName(car, "Aero_0_0").activeSelf);
	}

	[Fact]
	public void BattleCarListIsSortedBySortArgument()
	{
		StartRegistered();

		// Ascending by power puts car 3 before car 1.
		var list = Next("OnBattleCarSelectList", "{\"scene\":\"Battle\",\"sort\":\"Power\",\"order\":\"Ascending\"}");

		Assert.Equal("Power", (string)list["sort"]);
		Assert.Equal(new[] { 3, 1 }, HaveIds(list["cars"]));
		// This call sends only order, and the list reverses, so the Power sort from the previous
		// call is kept.
		Assert.Equal(new[] { 1, 3 }, HaveIds(Next("OnBattleCarSelectList", "{\"order\":\"Descending\"}")["cars"]));
	}

	[Fact]
	public void SellingWithNothingSelectedAnswersTheListWithNoServerCall()
	{
		OpenGarage();
		Next("OnSellCarList");
		// With the server paused, an immediate list answer shows the client replied without a
		// server call.
		server.Paused = true;
		int before = WebViewObject.History.Count;

		Page("OnSellCar", "{\"type\":\"coin\"}");

		string line = WebViewObject.History.Skip(before).Single();
		Assert.StartsWith(NextCall + "{\"sort\":", line);
		// Strips the NextCall prefix and the trailing two characters of the JS call before
		// parsing. All four cars are still listed.
		Assert.Equal(4, HaveIds(JsonNode.Parse(line.Substring(NextCall.Length, line.Length - NextCall.Length - 2))["cars"]).Length);
		// Runs 30 more steps so a late error dialog would have time to appear.
		EngineHost.RunUntil(() => false, 30);
		Assert.Empty(device.Dialogs);
	}

	[Fact]
	public void MissingHaveIdOpensItsDialog()
	{
		OpenGarage();
		Next("OnCarGradeUpBaseCarList");

		// Sent with no body, so the have_id is missing.
		Page("OnCarGradeUpSelectBaseCar");

		// The dialog text is the web-view error offset plus this code. Answering it returns to the
		// title page.
		Assert.Equal(ErrorText(WebController.offsetWebViewError + (int)WebViewErrorCode.CarGradeUpBaseHaveIdNotFound), AnswerDialog());
		Assert.True(RunUntil(() => WebViewObject.History.Last() == TitlePage));
	}
}
