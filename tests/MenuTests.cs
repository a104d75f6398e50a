/*
 * Drives the splash menus: the name panel, the main panel, the map and phase panel, the settings
 * panel and the multiplayer entry. Panels are checked by whether GameObject.Find finds them, and
 * choices by the values saved in PlayerPrefs. A login is built from the name followed by the
 * nickname, and several keys are built from that login. Preferences are set right after
 * Play.Start, before the first Until.
 */
using System;
using System.IO;
using HeadlessPlayer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class MenuTests
	{
		[Fact]
		public void NameInputOpensMainThenMapThenGoLoadsGarage() { Isolated.Run(typeof(MenuTests), nameof(nameInputOpensMainThenMapThenGoLoadsGarage)); }

		static void nameInputOpensMainThenMapThenGoLoadsGarage()
		{
			var play = Play.Start(new Options { Frames = 200 }, "30 press okButton", "40 set nameField Ann", "40 set nickField Bo",
				"41 press okButton", "80 press newGame", "110 press mapPanelArrowL", "111 press phaseBtn3", "121 press mapPanelGo",
				"122 press phaseBtn1", "123 press mapPanelGo");
			// Pressing OK with empty fields keeps the name panel open and shows the error text.
			play.Until(31);
			Assert.NotNull(GameObject.Find("namePanel"));
			Assert.True(GameObject.Find("errorText").GetComponent<Text>().enabled);
			play.Until(80);
			Assert.Null(GameObject.Find("namePanel"));
			Assert.NotNull(GameObject.Find("mainPanel"));
			// The login is "AnnBo" followed by more characters, and a generated 32-character
			// password is saved under the "AnnBo-password" key.
			Assert.StartsWith("AnnBo", phpLogin.formLogin);
			Assert.Equal("Bo", PlayerPrefs.GetString("nickname"));
			Assert.Equal(32, PlayerPrefs.GetString("AnnBo-password").Length);
			play.Until(121);
			Assert.True(Game.isSinglePlayer);
			Assert.Null(GameObject.Find("mainPanel"));
			Assert.NotNull(GameObject.Find("mapPanelSoccerCow"));
			// The left arrow stores map choice 1 under the login's prevMapSelected key.
			Assert.Equal(1, PlayerPrefs.GetInt(phpLogin.formLogin + "-prevMapSelected"));
			// Phase 3 is locked, so its lock text shows and Go cannot be pressed. The Go at 121
			// does nothing, and only the Go at 123, after phase 1 is picked at 122, loads the
			// Garage.
			Assert.Equal(3, Game.chosenPhase);
			Assert.NotNull(GameObject.Find("mapPanelLockTxtPhase"));
			Assert.False(GameObject.Find("mapPanelGo").GetComponent<Button>().interactable);
			var description = GameObject.Find("mapPanelPhaseDescription").GetComponent<Text>();
			play.Until(200);
			play.Stop();
			Assert.Equal(1, Game.chosenPhase);
			Assert.Equal("Finish primul!", description.text);
			Assert.True(MainMenu.pIsHost);
			Assert.Equal("SoccerCow", Game.chosenMapName);
			Assert.Contains("-- scene Garage --", play.Output);
			Assert.Empty(Runtime.Exceptions);
		}

		[Fact]
		public void AReturningPlayerGoesOnlineWithTheSavedSecretAndASavedLockedPhaseKeepsGoOff() { Isolated.Run(typeof(MenuTests), nameof(returningPlayer)); }

		// Saved name Ann, nickname Bo, ID and password, with an account on the backend; the saved phase 3 of map 1 is still locked.
		static void returningPlayer()
		{
			string data = Path.GetTempFileName();
			// The account's login joins the name, the nickname and the saved ID: "Ann" + "Bo" +
			// 123456.
			File.WriteAllLines(data, new[] { "account|AnnBo123456|k7Qx2p9Zr|0|US|0" });
			var play = Play.Start(new Options { Frames = 250, Data = data }, "20 press newGame", "60 press mapPanelBack", "100 press multiPlayerButton");
			PlayerPrefs.SetString("name", "Ann");
			PlayerPrefs.SetString("nickname", "Bo");
			PlayerPrefs.SetInt("AnnBo-ID", 123456);
			PlayerPrefs.SetString("AnnBo-password", "k7Qx2p9Zr");
			// The phase key joins that login with map number 1, giving "AnnBo1234561".
			PlayerPrefs.SetInt("AnnBo1234561-prevPhaseSelected", 3);
			play.Until(50);
			Assert.Equal(3, Game.chosenPhase);
			// The restored phase is locked, so Go stays off.
			Assert.False(GameObject.Find("mapPanelGo").GetComponent<Button>().interactable);
			play.Until(250);
			play.Stop();
			Assert.True(phpLogin.logged);
			Assert.Equal("AnnBo123456", Game.login);
			Assert.NotNull(GameObject.Find("mapPanelMP"));
			Assert.Empty(Runtime.Exceptions);
		}

		[Fact]
		public void SettingsStepWithinBoundsSetVolumesAndApplyOnOk() { Isolated.Run(typeof(MenuTests), nameof(settingsStepWithinBoundsSetVolumesAndApplyOnOk)); }

		static void settingsStepWithinBoundsSetVolumesAndApplyOnOk()
		{
			// Quality starts saved at 5, and the next press at 50 is expected to stay there, so
			// the previous press at 51 leaves 4. Three resolution steps from 1024x768 end at width
			// 1920 once OK applies them.
			var play = Play.Start(new Options { Frames = 100 }, "20 press settingsButton", "50 press nextQuality", "51 press prevQuality",
				"52 press nextResolution", "53 press nextResolution", "54 press nextResolution", "55 slide musicSlider 0.4",
				"56 slide sfxSlider 0.2", "60 press okBtn");
			PlayerPrefs.SetString("name", "Ann");
			PlayerPrefs.SetString("nickname", "Bo");
			PlayerPrefs.SetInt("qualityLevel", 5);
			play.Until(50);
			Assert.StartsWith("AnnBo", phpLogin.formLogin);
			Assert.Equal("Fantastic", GameObject.Find("qualityText").GetComponent<Text>().text);
			Assert.Equal("1024x768", GameObject.Find("resolutionText").GetComponent<Text>().text);
			play.Until(100);
			play.Stop();
			var g = UnityEngine.Object.FindObjectOfType<Game>();
			// The sliders' values become the game's music and effects volumes.
			Assert.Equal(0.4f, g.musicVol);
			Assert.Equal(0.2f, g.sfxVol);
			Assert.Equal(4, PlayerPrefs.GetInt("qualityLevel"));
			Assert.Equal(4, QualitySettings.GetQualityLevel());
			Assert.Equal(1920, Screen.width);
			Assert.Null(GameObject.Find("settingsPanel"));
			Assert.NotNull(GameObject.Find("mainPanel"));
			Assert.Empty(Runtime.Exceptions);
		}
	}
}
