/*
 * Plays single-player map phases from the Splash menus and checks the saved progress, the honor
 * points and the backend leaderboard. start writes a one-line data file holding the account and
 * seeds the saved name and prefs. shoot places a cow in front of the car and holds the mouse
 * button to fire. Every progress pref key is prefixed with the login.
 */
using System.IO;
using HeadlessPlayer;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class ProgressionTests
	{
		/// <summary>
		/// The login is name, nickname and ID joined, "Ann" + "Bo" + "123456", which matches the
		/// prefs that start seeds.
		/// </summary>
		const string login = "AnnBo123456";

		/// <summary>Splash with a saved name (login AnnBo123456, an account on the backend) and prefs; the map is entered from the menus.</summary>
		static Play start(string[] prefs, params string[] script)
		{
			string data = Path.GetTempFileName();
			// The 1000 in this line reappears in the leaderboard check as the starting score, 1000
			// + xp.
			File.WriteAllLines(data, new[] { "account|" + login + "|pw|1000|US|0" });
			var play = Play.Start(new Options { Data = data }, script);
			PlayerPrefs.SetString("name", "Ann");
			PlayerPrefs.SetString("nickname", "Bo");
			PlayerPrefs.SetInt("AnnBo-ID", 123456);
			// prefs holds key and value pairs; for example, "1-phasesCompleted", "1" sets
			// AnnBo1234561-phasesCompleted to 1.
			for (int i = 0; i < prefs.Length; i += 2) PlayerPrefs.SetInt(login + prefs[i], int.Parse(prefs[i + 1]));
			return play;
		}

		static int pref(string key) { return PlayerPrefs.GetInt(login + key); }

		/// <summary>Puts the cow in front of the local car at the frame and fires at it for 150 frames.</summary>
		static void shoot(Play play, int frame, int cow)
		{
			play.Until(frame);
			// The cow is picked by its index in FindObjectsOfType's order and set at (0, 1, -40).
			Object.FindObjectsOfType<SoccerCow>()[cow].transform.position = new Vector3(0f, 1f, -40f);
			// The button goes down at frame + 1 and comes up at frame + 151, so it is held for 150
			// frames; Until(frame + 152) runs past the release.
			play.Session.AddScript(frame + 1 + " mouse 0 down", frame + 151 + " mouse 0 up");
			play.Until(frame + 152);
		}

		[Fact]
		public void FinishingFirstRanksWinsThePhaseAndBanksTheXP() { Isolated.Run(typeof(ProgressionTests), nameof(finish)); }

		// J13, phase 1: a kill, then the car is moved into the FinishBox.
		static void finish()
		{
			// Go is released at 200. The car is moved into the box at (0, 0.5, -60) at frame 760,
			// and back out at 770.
			var play = start(new string[0], "80 press newGame", "111 press phaseBtn1", "123 press mapPanelGo", "200 mouseup screen_Go",
				"700 move PlayerCar -80 0.5 -60", "760 move PlayerCar 0 0.5 -60", "770 move PlayerCar -80 0.5 -60");
			shoot(play, 500, 0);
			var g = Object.FindObjectOfType<Game>();
			Assert.Same(Object.FindObjectOfType<FinishBox>(), g.finishBox);
			Assert.True(g.gameActive);
			int xp = g.player.xpEarned;
			// One kill has earned at least 250 XP by this point.
			Assert.True(xp >= 250);
			play.Until(760);
			Assert.Contains("inform:Bo finished 1st place!", play.Output);
			Assert.Equal(1, g.player.rankWon);
			Assert.False(g.gameActive);
			Assert.Equal(1, pref("-playerRacesWon"));
			Assert.Equal(1, pref("1-phasesCompleted"));
			Assert.Equal(2, pref("1-prevPhaseSelected"));
			Assert.Equal(1, pref("-numberOfRacesDone"));
			Assert.Equal(xp, phpLogin.honorPoints);
			// Fetches the leaderboard from the session's server and expects the login with 1000 +
			// xp.
			Assert.Contains(login + "," + (1000 + xp) + ",", new WWW(play.Session.ServerUrl + "getLeaders2.php").text);
			// Stepping to 800 covers the exit from the box at 770; the asserts below show the win
			// and the XP were not counted again.
			play.Until(800);
			play.Stop();
			Assert.Equal(1, pref("-playerRacesWon"));
			Assert.Equal(xp, phpLogin.honorPoints);
			Assert.Empty(Runtime.Exceptions);
		}

		[Fact]
		public void DestroyingAllBotsCompletesPhaseTwoThenTheBossPhaseMovesTheMapOn() { Isolated.Run(typeof(ProgressionTests), nameof(kills)); }

		// J13, phases 2 and 3 with two races done: the player's shots destroy both cows; back to the menu, phase 3 comes next.
		static void kills()
		{
			// Seeds phase 1 as done and two races as done. Escape at 1060 goes back to the menu,
			// and the map is entered again with Go at 1200.
			var play = start(new[] { "1-phasesCompleted", "1", "-numberOfRacesDone", "2" }, "80 press continueButton", "111 press phaseBtn2",
				"123 press mapPanelGo", "200 mouseup screen_Go", "1060 tap Escape", "1120 press mapPanelGo", "1200 mouseup screen_Go");
			shoot(play, 500, 0);
			// The first kill in phase 2 gives 50 XP and the second gives 100; phase 2 is recorded
			// only after both cows are destroyed.
			Assert.Contains("inform:KILL! +50 XP\ninform:Destroyed 1/2", play.Output);
			Assert.Equal(1, pref("1-phasesCompleted"));
			shoot(play, 900, 1);
			Assert.Contains("inform:KILL! +100 XP\ninform:Destroyed 2/2", play.Output);
			Assert.Equal(2, pref("1-phasesCompleted"));
			Assert.Equal(3, pref("1-prevPhaseSelected"));
			// After the map is entered again the phase is 3, and each kill there gives 1000 XP.
			shoot(play, 1500, 0);
			Assert.Equal(3, Game.chosenPhase);
			Assert.Contains("inform:KILL! +1000 XP\ninform:Destroyed 1/2", play.Output);
			shoot(play, 1900, 1);
			play.Stop();
			Assert.Contains("inform:KILL! +1000 XP\ninform:Destroyed 2/2", play.Output);
			Assert.Equal(3, pref("1-phasesCompleted"));
			// Finishing phase 3 records the map and sets the next phase back to 1.
			Assert.Equal(1, pref("-prevMapSelected"));
			Assert.Equal(1, pref("1-prevPhaseSelected"));
			Assert.Empty(Runtime.Exceptions);
		}
	}
}
