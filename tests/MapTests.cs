/*
 * Plays the SoccerCow map and its weapons through scripted keys, mouse buttons and object moves.
 * It then checks score text, health, experience, respawns and physics state. Moving SoccerBall to
 * z 90 scores a goal for the player and moving it back to z 0 puts it in play again, so each pair
 * of moves counts one goal. One class holds map rules and the other weapon and soccer cases, and
 * every body runs through Isolated.Run so that game statics start fresh.
 */
using System.Linq;
using HeadlessPlayer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class MapTests
	{
		[Fact]
		public void GoalsToAWinAndBackToSplash() { Isolated.Run(typeof(MapTests), nameof(goalsToAWin)); }

		// J10: the car drives the ball into the goal, two more are put in, the WIN image shows and Splash loads 4 s later;
		// the next match from the menus starts from 0:0 and is won again.
		static void goalsToAWin()
		{
			// W is held from frame 10 to 560 so the car drives the ball into the goal for the
			// first point. The moves at 610 and 630 add the second and third goals.
			var play = Play.Start(new Options { Scene = "SoccerCow" }, "10 key W", "560 release W",
				"600 move SoccerBall 0 1 0", "610 move SoccerBall 0 1 90", "620 move SoccerBall 0 1 0", "630 move SoccerBall 0 1 90",
				"1035 press newGame", "1075 press mapPanelGo", "1395 mouseup screen_Go", "1700 move SoccerBall 0 1 90",
				"1710 move SoccerBall 0 1 0", "1720 move SoccerBall 0 1 90", "1730 move SoccerBall 0 1 0", "1740 move SoccerBall 0 1 90");
			var score = GameObject.Find("Text_You_Cows").GetComponent<Text>();
			var fireworks = GameObject.Find("SoccerGoal").transform.Find("Fireworks").gameObject;
			var game = Object.FindObjectOfType<Game>();
			Assert.True(Game.isSinglePlayer);
			play.Until(560);
			// The score text puts the player's count on the first line and the cows' count on the
			// second.
			Assert.Equal("You:    1\nCows:  0", score.text);
			Assert.True(fireworks.activeSelf);
			Assert.False(game.image_WIN.activeSelf);
			play.Until(640);
			Assert.Equal("You:    3\nCows:  0", score.text);
			Assert.True(game.image_WIN.activeSelf);
			Assert.Equal("SoccerCow", Application.loadedLevelName);
			// 245 frames after the third goal, the Splash scene must be loaded.
			play.Until(640 + 245);
			Assert.Equal("Splash", Application.loadedLevelName);
			// Back in the map after the menus and the Garage, one goal must read 1:0, so the score
			// does not carry over from the first match.
			play.Until(1705);
			Assert.Equal("SoccerCow", Application.loadedLevelName);
			Assert.Equal("You:    1\nCows:  0", GameObject.Find("Text_You_Cows").GetComponent<Text>().text);
			play.Until(1750);
			play.Stop();
			Assert.True(Object.FindObjectOfType<Game>().image_WIN.activeSelf);
			Assert.Empty(Runtime.Exceptions);
		}

		[Fact]
		public void ShotsDamageAndKillACowThatRespawns() { Isolated.Run(typeof(MapTests), nameof(shotsKillACow)); }

		// J11: the left mouse fires at the cow put in front of the car; it dies, gives the kill and revives 4 s later.
		static void shotsKillACow()
		{
			// The cow is moved to z -40, in the line of fire, while the left button is held from
			// frame 100 to 200.
			var play = Play.Start(new Options { Scene = "SoccerCow" }, "100 move SoccerCow 0 1 -40", "100 mouse 0 down", "200 mouse 0 up");
			var cow = Object.FindObjectOfType<SoccerCow>().GetComponent<mgCar>();
			var game = Object.FindObjectOfType<Game>();
			play.Until(110);
			// After ten frames of fire the cow is hurt but alive, and its health bar shows.
			Assert.InRange(cow.health, 1f, 99f);
			Assert.True(cow.transform.Find("HealthBar/HealthGreen").GetComponent<Renderer>().enabled);
			play.Until(200);
			Assert.False(cow.isActive);
			Assert.Equal(1, game.player.killsWon);
			// A kill is expected to earn at least 250 experience.
			Assert.True(game.player.xpEarned >= 250);
			play.Until(460);
			play.Stop();
			Assert.True(cow.isActive);
			Assert.Equal(100f, cow.health);
			// The revived cow is still inside the spawn protection window.
			Assert.True(cow.player.secsSinceKilled < game.spawnProtectionSecs);
			Assert.Empty(Runtime.Exceptions);
		}

		[Fact]
		public void AShotHeartGivesTheValentineAndRammingDamagesACow() { Isolated.Run(typeof(MapTests), nameof(heartAndRamming)); }

		// Heart takes the shooter from the projectile's mgProjectile; CarDmgZone compares with the local player's car.
		static void heartAndRamming()
		{
			// The heart is shot first. Holding W and moving the cow at 60 set up the ramming.
			var play = Play.Start(new Options { Scene = "SoccerCow" }, "20 move Heart 0 5 20", "30 mouse 0 down", "31 mouse 0 up", "60 key W", "60 move SoccerCow 0 1 -30");
			var heart = GameObject.Find("Heart");
			var cow = Object.FindObjectOfType<SoccerCow>().GetComponent<mgCar>();
			var game = Object.FindObjectOfType<Game>();
			play.Until(60);
			// The shot heart is destroyed and a clone appears. The 50 experience must come without
			// any harm to the cow.
			Assert.True(heart == null);
			Assert.NotNull(GameObject.Find("Heart(Clone)"));
			Assert.Equal(50, game.player.xpEarned);
			Assert.Equal(100f, cow.health);
			play.Until(220);
			play.Stop();
			// Ramming is expected to take less than ten points of health.
			Assert.InRange(cow.health, 90f, 99.9f);
			Assert.Empty(Runtime.Exceptions);
		}

		[Fact]
		public void TheCatapultThrowsCowsThatExplodeNearTheCows() { Isolated.Run(typeof(MapTests), nameof(catapult)); }

		// A blast on its own cow must not push the world to NaN; the catapult's clip ends, so it throws again.
		static void catapult()
		{
			// The right button throws a catapult cow, and the second throw at 400 shows the
			// catapult is ready again.
			var play = Play.Start(new Options { Scene = "SoccerCow" }, "100 mouse 1 down", "101 mouse 1 up", "400 mouse 1 down", "401 mouse 1 up");
			play.Until(400);
			Assert.NotNull(GameObject.Find("CowBlast(Clone)"));
			play.Until(460);
			play.Stop();
			// Every rigidbody must have a finite position after the blasts; the body's name is the
			// failure message.
			foreach (var rb in Object.FindObjectsOfType<Rigidbody>()) Assert.True(float.IsFinite(rb.position.sqrMagnitude), rb.name);
			// Two projectile cows are expected after two throws.
			Assert.Equal(2, Object.FindObjectsOfType<ProjectileCow>().Length);
		}

		// Cars: team tints and where a dead car revives.

		[Fact]
		public void ARedTeamCarIsTintedRed() { Isolated.Run(typeof(MapTests), nameof(redTint)); }

		static void redTint()
		{
			var play = Play.Start(new Options { Scene = "SoccerCow" });
			play.Until(10);
			var body = GameObject.Find("PlayerCar").transform.Find("Body").GetComponent<MeshRenderer>();
			// A fresh material named ColorMe1 goes on the body, and assignTeam("red") must set its
			// colour to (0.9, 0.5, 0.5).
			body.material = new Material { name = "ColorMe1" };
			Object.FindObjectOfType<Game>().player.assignTeam("red");
			play.Stop();
			Assert.Equal(new Color(0.9f, 0.5f, 0.5f), body.material.color);
		}

		[Fact]
		public void ACarDeadFarFromSpawnRevivesAtSpawnWhenNoMarkerQualifies() { Isolated.Run(typeof(MapTests), nameof(reviveFarAway)); }

		// The only respawn marker is next to where the car dies, 600 units out: it revives at spawnPos_.
		static void reviveFarAway()
		{
			// The car is moved 600 units out at frame 610 and X is tapped one frame later; by 800
			// it is dead.
			var play = Play.Start(new Options { Scene = "SoccerCow" }, "610 move PlayerCar 0 0.5 600", "611 tap X");
			// The marker lies ten units from the car's death point, yet the car must revive within
			// 6 units of MapScene.Spawn.
			new GameObject("respawn1").transform.position = new Vector3(0f, 0f, 610f);
			var car = GameObject.Find("PlayerCar").GetComponent<mgCar>();
			play.Until(800);
			Assert.False(car.isActive);
			play.Until(1100);
			play.Stop();
			Assert.True(car.isActive);
			Assert.True(Vector3.Distance(MapScene.Spawn, car.transform.position) < 6f, car.transform.position.ToString());
			Assert.Empty(Runtime.Exceptions);
		}
	}

	// Weapons, effects and the soccer map: a bullet without an owner, the catapult's cow, the bug's lifetime,
	// panning, the reset after a goal and the map loaded again.
	public class WeaponsAndSoccerTests
	{
		[Fact]
		public void ABulletWithoutAnOwningCarStillHits() { Isolated.Run(typeof(WeaponsAndSoccerTests), nameof(ownerlessBullet)); }

		static void ownerlessBullet()
		{
			var play = Play.Start(new Options { Scene = "SoccerCow" });
			play.Until(20);
			// The projectile prefab is spawned with no launching car, five units up and turned 90
			// degrees about x so its forward axis points down. The ground hit effect must still
			// appear.
			Object.Instantiate(Object.FindObjectOfType<WeaponLauncher>().projectile, new Vector3(0f, 5f, -66f), Quaternion.Euler(90f, 0f, 0f));
			play.Until(40);
			play.Stop();
			Assert.NotNull(GameObject.Find("Ground(Clone)"));
			Assert.Empty(Runtime.Exceptions);
		}

		[Fact]
		public void TheCatapultCowExplodesOnce() { Isolated.Run(typeof(WeaponsAndSoccerTests), nameof(catapultCowExplodesOnce)); }

		// It explodes near the cows before its 5 s timer; the timer must not explode it again.
		static void catapultCowExplodesOnce()
		{
			var play = Play.Start(new Options { Scene = "SoccerCow" }, "100 mouse 1 down", "101 mouse 1 up");
			play.Until(460);
			play.Stop();
			// Exactly one explosion must exist by frame 460, although the cow also carries a
			// timer.
			Assert.Single(Object.FindObjectsOfType<Explosion>());
		}

		[Fact]
		public void AnExplosionAtABodysOwnPositionPushesIt() { Isolated.Run(typeof(WeaponsAndSoccerTests), nameof(explosionAtTheBall)); }

		static void explosionAtTheBall()
		{
			var play = Play.Start(new Options { Scene = "SoccerCow" });
			play.Until(30);
			var ball = GameObject.Find("SoccerBall");
			// The blast is spawned exactly at the ball's position, where the offset from blast to
			// ball is zero. The ball must still move faster than 1, and no invalid-force message
			// may appear.
			Object.Instantiate(Object.FindObjectOfType<Catapult>().projectileObj.GetComponent<ProjectileCow>().explosionObj, ball.transform.position, Quaternion.identity);
			play.Until(32);
			play.Stop();
			Assert.True(ball.GetComponent<Rigidbody>().velocity.magnitude > 1f);
			Assert.DoesNotContain("force is not valid", play.Output);
		}

		[Fact]
		public void TheBugDiesOnceWhenItsLifetimeEndsAtALowFrameRate() { Isolated.Run(typeof(WeaponsAndSoccerTests), nameof(bugLifetime)); }

		static void bugLifetime()
		{
			var play = Play.Start(new Options { Scene = "SoccerCow" });
			// The bug's lifetime is cut to 1 and the fixed step set to 0.005. The bug must die
			// once, leaving a single BugDead effect and 100 experience.
			Object.FindObjectOfType<bmStatus>().LifeTime = 1;
			Time.fixedDeltaTime = 0.005f;
			play.Until(120);
			play.Stop();
			Assert.Single(Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "BugDead(Clone)");
			Assert.Equal(100, Object.FindObjectOfType<Game>().player.xpEarned);
		}

		[Fact]
		public void TheCursorShowsAgainWhenPanningEnds() { Isolated.Run(typeof(WeaponsAndSoccerTests), nameof(panningCursor)); }

		static void panningCursor()
		{
			var play = Play.Start(new Options { Scene = "SoccerCow" }, "100 mouse 1 down", "120 mouse 1 up");
			play.Until(10);
			// Panning needs the player in the car. Holding the right button from 100 to 120 hides
			// the cursor, and it must show again after release.
			Object.FindObjectOfType<Game>().player.isInCar = true;
			play.Until(110);
			Assert.False(Cursor.visible);
			play.Until(125);
			play.Stop();
			Assert.True(Cursor.visible);
		}

		[Fact]
		public void AfterAGoalTheCarsArePutBackOnTheGround() { Isolated.Run(typeof(WeaponsAndSoccerTests), nameof(resetAfterGoal)); }

		static void resetAfterGoal()
		{
			var play = Play.Start(new Options { Scene = "SoccerCow" }, "100 move SoccerBall 0 1 90");
			play.Until(110);
			Assert.Equal("You:    1\nCows:  0", GameObject.Find("Text_You_Cows").GetComponent<Text>().text);
			play.Until(100 + 425);
			play.Stop();
			// 425 frames after the goal, every player's car must stand between heights 0 and 3,
			// back on the ground.
			foreach (var player in Object.FindObjectsOfType<Player>()) Assert.InRange(player.drivingCar.tf.position.y, 0f, 3f);
		}

		[Fact]
		public void TheCowsOfAMapLoadedAgainRunAsFast() { Isolated.Run(typeof(WeaponsAndSoccerTests), nameof(cowsOnASecondLoad)); }

		// Escape to Splash, then the menus and the Garage back into the map.
		static void cowsOnASecondLoad()
		{
			var play = Play.Start(new Options { Scene = "SoccerCow" }, "100 tap Escape", "250 press newGame", "290 press mapPanelGo", "610 mouseup screen_Go");
			play.Until(10);
			// The speeds are sorted so the check does not depend on the order FindObjectsOfType
			// returns the cows. The second load must give the same 4 and 6.
			var first = Object.FindObjectsOfType<SoccerCow>().Select(c => c.speed).OrderBy(v => v).ToArray();
			Assert.Equal(new[] { 4f, 6f }, first);
			play.Until(900);
			play.Stop();
			Assert.Equal("SoccerCow", Application.loadedLevelName);
			Assert.Equal(first, Object.FindObjectsOfType<SoccerCow>().Select(c => c.speed).OrderBy(v => v).ToArray());
		}
	}
}
