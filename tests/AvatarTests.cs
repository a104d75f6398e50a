/*
 * Runs a headless session that signs in as a guest and opens the Profile scene. It checks that the
 * avatar there is built from the random config saved under MTAvatar.prefName, and that a click
 * during the walk-in changes nothing. It then checks that a later click saves a new face and
 * applies it to the same character object. The public fact hands the static body to Isolated.Run
 * by name.
 */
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
			// Signed in as a guest, the lobby's Profile tab loads the Profile scene.
			var play = Play.Start(new Options(), "60 click Play as Guest");
			while (!phpLogin.logged && Runtime.Frame < 600) play.Until(Runtime.Frame + 1);
			play.Session.AddScript((Runtime.Frame + 2) + " click Profile");
			while (Application.loadedLevelName != "Profile" && Runtime.Frame < 1200) play.Until(Runtime.Frame + 1);
			Assert.Equal("Profile", Application.loadedLevelName);
			int s = Runtime.Frame;
			// Offsets count from s, the frame the Profile scene was seen loaded: the click at s+30
			// falls inside the walk-in, so the config must still be unchanged at s+89, and the
			// click at s+90 is the first that takes effect.
			play.Session.AddScript((s + 30) + " click >#2", (s + 90) + " click >#2", (s + 100) + " mouseup btn_garage_Go");
			play.Until(s + 30);
			var character = Object.FindObjectOfType<Animation>().gameObject;
			// The lobby saved a random config, which the avatar is built from.
			string config = PlayerPrefs.GetString(MTAvatar.prefName);
			Assert.Equal(config.Split('|')[0], character.name);
			Assert.True(character.GetComponent<Animation>().IsPlaying("walkin"));
			string face = material(character, "face");

			// The buttons wait for the walk-in to end.
			play.Until(s + 89);
			Assert.Equal(config, PlayerPrefs.GetString(MTAvatar.prefName));
			Assert.True(character.GetComponent<Animation>().IsPlaying("idle1"));
			play.Until(s + 92);
			var saved = PlayerPrefs.GetString(MTAvatar.prefName).Split('|');
			Assert.Equal(character.name, saved[0]);
			// The saved string is the name followed by six element/material pairs, so element
			// names sit at odd indices and their materials after them: "face" is at index 3 and
			// its material at index 4.
			Assert.Equal(new[] { "eyes", "face", "hair", "pants", "shoes", "top" }, Enumerable.Range(0, 6).Select(i => saved[1 + 2 * i]));
			string newFace = saved[4];
			Assert.NotEqual(face, newFace);
			Assert.Same(character, Object.FindObjectOfType<Animation>().gameObject);
			Assert.Equal(newFace, material(character, "face"));
			for (int i = 1; i < saved.Length; i += 2) Assert.Equal(saved[i + 1], material(character, saved[i]));

			play.Until(s + 120);
			play.Stop();
			Assert.Equal("Splash", Application.loadedLevelName);
			Assert.Empty(Runtime.Exceptions);
		}
	}
}
