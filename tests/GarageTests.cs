/*
 * Runs the Garage scene with a signed-in tester and checks both ways of buying. The upgrade
 * station is drawn with immediate-mode GUI, so its buttons and prices are matched in the recorded
 * GUI pass. The canvas garage is read from its Text components. Upgrades and purchases are checked
 * in PlayerPrefs under keys built from the login, such as "tester.1.1" for car 1's first stat.
 * start sets the sign-in statics right after Play.Start, before any frame is advanced.
 */
using HeadlessPlayer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class GarageTests
	{
		/// <summary>Starts in the Garage, signed in as the login form would leave it (level 2: xp 400).</summary>
		static Play start(params string[] script)
		{
			var play = Play.Start(new Options { Scene = "Garage" }, script);
			phpLogin.logged = true;
			phpLogin.formLogin = Game.login = "tester";
			phpLogin.honorPoints = phpLogin.initXP = 400;
			return play;
		}

		static bool drawn(string s) { return GUIRecorder.LastPass.Contains(s); }
		static Text text(string name) { return GameObject.Find(name).GetComponent<Text>(); }

		[Fact]
		public void UpgradeStationBuysAndRefundsWithMotorBucksThenGoLoadsTheMap() { Isolated.Run(typeof(GarageTests), nameof(upgradeStation)); }

		static void upgradeStation()
		{
			// Blank button 1 is stat 1's plus; once bought, stat 1's minus comes first.
			var play = start("3 click #1", "5 click #1", "6 mouseup screen_Go");
			// The map is registered with build index 3 and an empty setup, so the Go press has a
			// scene to load, and the final assertions check both the index and the name.
			Game.chosenMapName = "SoccerCow";
			Runtime.RegisterScene("SoccerCow", 3, () => { });
			play.Until(2);
			// With 115 motor bucks the first upgrade costs 10. Buying it leaves 115 - 10 = 105 and
			// raises the next price to 30, and the second click, now on the minus button, refunds
			// back to 115.
			Assert.True(drawn("Car 1") && drawn("$115") && drawn("$10"));
			play.Until(4);
			Assert.Equal(1, PlayerPrefs.GetInt("tester.1.1"));
			Assert.Equal(105, phpLogin.curMotorBucks);
			Assert.True(drawn("$105") && drawn("$30"));
			play.Until(5);
			Assert.Equal(0, PlayerPrefs.GetInt("tester.1.1"));
			Assert.Equal(115, phpLogin.curMotorBucks);
			play.Until(400);
			play.Stop();
			Assert.Equal(3, Application.loadedLevel);
			Assert.Equal("SoccerCow", Application.loadedLevelName);
			Assert.Empty(Runtime.Exceptions);
		}

		[Fact]
		public void CarsAboveTheLevelOrRankStayLockedAndUnsaved() { Isolated.Run(typeof(GarageTests), nameof(lockRule)); }

		static void lockRule()
		{
			var play = start("2 mouseup screen_ArrowR", "3 mouseup screen_Go", "4 mouseup screen_ArrowR", "5 mouseup screen_ArrowL",
				"7 mouseup screen_ArrowL", "8 mouseup screen_ArrowL", "10 mouseup screen_ArrowL", "11 mouseup screen_ArrowL",
				"13 mouseup screen_ArrowL", "14 mouseup screen_ArrowL");
			// Level 2 is below the 3 required for the second car, so showing it must lock the
			// choice without saving it. The car model changes to type 2 while chosenCarNum and
			// CarChoiceNum stay 1.
			Game.isSinglePlayer = true;
			Game.reqLevelCars[1] = 3;
			play.Until(3);
			Assert.True(Game.curChoiceLocked);
			Assert.True(drawn("Locked Until Level 3") && !drawn("$115"));
			Assert.Equal(2, Object.FindObjectOfType<mgCar>().carTypeNum);
			Assert.Equal(1, Game.chosenCarNum);
			Assert.Equal(1, PlayerPrefs.GetInt("CarChoiceNum"));
			Assert.True(GameObject.Find("screen_Go").GetComponent<Collider>().enabled);
			play.Until(4);
			var car = Object.FindObjectOfType<mgCar>();
			Assert.True(car.carTypeNum == 1 && car.transform.position == GameObject.Find("carpos").transform.position);
			Assert.False(Game.curChoiceLocked);

			// The rank checks expect a lower rank number to qualify: rank 3 unlocks a car that
			// needs rank 5, while rank 0 and rank 7 keep it locked.
			Game.reqLevelCars[1] = 0;
			Game.reqRankCars[1] = 5;
			Game.curRank = 0;
			play.Until(5);
			Assert.True(drawn("Locked Until Rank 5"));
			Game.curRank = 3;
			play.Until(8);
			Assert.False(Game.curChoiceLocked);
			Assert.Equal(2, PlayerPrefs.GetInt("CarChoiceNum"));
			Game.curRank = 7;
			play.Until(11);
			Assert.True(drawn("Locked Until Rank 5"));
			Game.curRank = 3;
			// A required level of 999999 is expected to show "Coming Soon!" instead of a level
			// lock.
			Game.reqLevelCars[1] = 999999;
			play.Until(14);
			play.Stop();
			Assert.True(drawn("Coming Soon!"));
			Assert.Empty(Runtime.Exceptions);
		}

		[Fact]
		public void CanvasGarageBuysACarAnUpgradeAndAColour() { Isolated.Run(typeof(GarageTests), nameof(canvasGarage)); }

		static void canvasGarage()
		{
			var play = start("2 press nextButton", "3 press upgradePlus1", "4 press buyButton", "5 press upgradePlus1",
				"6 press upgradePlus1", "7 press color3");
			// With 400 bucks and a car priced 300, the first upgrade costs 100 and empties the
			// account (400 - 300 - 100 = 0), so the second upgrade press must change nothing.
			Game.isSinglePlayer = true;
			Game.reqPriceCars[1] = 300;
			PlayerPrefs.SetInt("tester-bucks", 400);
			play.Until(1);
			// The default of -1 tells an unset key apart from the 0 the garage is expected to
			// store for the first car.
			Assert.Equal(0, PlayerPrefs.GetInt("tester-purchased-car1", -1));
			Assert.Equal("400", text("moneyText").text);
			play.Until(3);
			Assert.Equal("300$", text("carPriceText").text);
			Assert.Null(GameObject.Find("startButton"));
			// Before the car is bought the upgrade press is ignored and no start button exists.
			Assert.Equal(0, PlayerPrefs.GetInt("tester.2.1"));
			play.Until(4);
			// The purchase is stored as the price paid.
			Assert.Equal(300, PlayerPrefs.GetInt("tester-purchased-car2"));
			Assert.NotNull(GameObject.Find("startButton"));
			play.Until(5);
			Assert.Equal(1, PlayerPrefs.GetInt("tester.2.1"));
			Assert.Equal(0, PlayerPrefs.GetInt("tester-bucks"));
			Assert.Equal("150", text("upgradePrice1").text);
			play.Until(6);
			Assert.Equal(1, PlayerPrefs.GetInt("tester.2.1"));
			// A green channel of 0 is the expected tint of the money text when an upgrade cannot
			// be paid.
			Assert.Equal(0f, text("moneyText").color.g);
			play.Until(7);
			play.Stop();
			var body = Object.FindObjectOfType<mgCar>().transform.FindChild("Body").GetComponent<Renderer>();
			Assert.Equal(Color.green, body.material.color);
			Assert.Equal(3, PlayerPrefs.GetInt("tester-carColor2"));
			Assert.Empty(Runtime.Exceptions);
		}
	}
}
