using System.Linq;
using HeadlessPlayer;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class AvatarTests
	{
		[Fact]
		public void ProfileBuildsARandomAvatarAndSavesAChange() { Isolated.Run(typeof(AvatarTests), nameof(profileBuildsARandomAvatarAndSavesAChange)); }

		static string material(GameObject character, string element) { return character.transform.Find(element).GetComponent<Renderer>().material.name; }

		static void profileBuildsARandomAvatarAndSavesAChange()
		{
			var play = Play.Start(new Options { Scene = "Profile", Frames = 120 }, "30 click >#2", "90 click >#2", "100 mouseup btn_garage_Go");
			play.Until(30);
			var character = Object.FindObjectOfType<Animation>().gameObject;
			Assert.Equal("female", character.name);
			Assert.True(character.GetComponent<Animation>().IsPlaying("walkin"));
			Assert.False(PlayerPrefs.HasKey(MTAvatar.prefName));
			string face = material(character, "face");

			// The buttons wait for the walk-in to end.
			play.Until(89);
			Assert.False(PlayerPrefs.HasKey(MTAvatar.prefName));
			Assert.True(character.GetComponent<Animation>().IsPlaying("idle1"));
			play.Until(92);
			var saved = PlayerPrefs.GetString(MTAvatar.prefName).Split('|');
			Assert.Equal("female", saved[0]);
			Assert.Equal(new[] { "eyes", "face", "hair", "pants", "shoes", "top" }, Enumerable.Range(0, 6).Select(i => saved[1 + 2 * i]));
			string newFace = saved[4];
			Assert.NotEqual(face, newFace);
			Assert.Same(character, Object.FindObjectOfType<Animation>().gameObject);
			Assert.Equal(newFace, material(character, "face"));
			for (int i = 1; i < saved.Length; i += 2) Assert.Equal(saved[i + 1], material(character, saved[i]));

			play.Until(120);
			play.Stop();
			Assert.Equal("Splash", Application.loadedLevelName);
			Assert.Empty(Runtime.Exceptions);
		}
	}
}
