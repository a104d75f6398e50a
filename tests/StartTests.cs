/*
 * Runs the default start for 120 frames with a dump at frame 60. It checks that Splash loaded,
 * that MainMenu is on the Photon object and that no exceptions occurred.
 */
using HeadlessPlayer;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void SplashLoadsAndItsScriptsWake() { Isolated.Run(typeof(StartTests), nameof(splashLoadsAndItsScriptsWake)); }

		static void splashLoadsAndItsScriptsWake()
		{
			var play = Play.Run(new Options { Frames = 120 }, "60 dump");
			play.Stop();
			Assert.Empty(Runtime.Exceptions);
			Assert.Contains("-- scene Splash --", play.Output);
			Assert.NotNull(GameObject.Find("Photon").GetComponent<MainMenu>());
			Assert.Contains("== frame 60 scene Splash ==", play.Output);
		}
	}
}
