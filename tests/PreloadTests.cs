/*
 * Steps the Preload scene and checks its intro: time is slowed to 0.01 with the sun light off,
 * then runs at 2 with the glow effect on, then the logo appears and the level changes to Splash
 * with normal time and the progress text at 100%.
 */
using HeadlessPlayer;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class PreloadTests
	{
		[Fact]
		public void PreloadPlaysTheIntroThenLoadsSplash() { Isolated.Run(typeof(PreloadTests), nameof(preloadPlaysTheIntroThenLoadsSplash)); }

		static void preloadPlaysTheIntroThenLoadsSplash()
		{
			var play = Play.Start(new Options { Scene = "Preload", Frames = 900 });
			var progText = GameObject.Find("progText").GetComponent<GUIText>();
			play.Until(60);
			Assert.Equal(0.01f, Time.timeScale);
			Assert.False(GameObject.Find("Sunlight").GetComponent<Light>().enabled);
			Assert.Null(GameObject.Find("logoIntro"));
			play.Until(200);
			Assert.Equal(2f, Time.timeScale);
			Assert.Null(GameObject.Find("prelogo"));
			Assert.True(Camera.main.GetComponent<GlowEffect>().enabled);
			bool logoShown = false;
			// Polls frame by frame because logoIntro appears and goes away before Splash loads;
			// logoShown keeps any sighting of it.
			while (Application.loadedLevelName == "Preload" && Runtime.Frame < 900)
			{
				logoShown |= GameObject.Find("logoIntro") != null;
				play.Until(Runtime.Frame + 1);
			}
			play.Stop();
			Assert.True(logoShown);
			Assert.Equal("Splash", Application.loadedLevelName);
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal("100%", progText.text);
			Assert.Empty(Runtime.Exceptions);
		}
	}
}
