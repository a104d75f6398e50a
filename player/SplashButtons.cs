// The Splash scene's 3D buttons: "BtnFullscreen" and "BtnSponsorLink" (placeholder textures and sounds).
using UnityEngine;

namespace HeadlessPlayer
{
	static class SplashButtons
	{
		public static void Build()
		{
			// Both buttons sit at height 4 and depth 10, mirrored at x -6 and 6; only the sponsor
			// button gets an AudioSource, for its two clips.
			HeadlessPlayer.Build.Obj("BtnFullscreen", new Vector3(-6, 4, 10), null, typeof(MeshRenderer), typeof(BoxCollider)).Add<BtnFullscreen>(b =>
			{
				b.btnTexture = HeadlessPlayer.Build.Tex("fullscreen");
				// The OV texture is a second look for this button; the sponsor button gets a
				// single texture.
				b.btnTextureOV = HeadlessPlayer.Build.Tex("fullscreenOV");
			});
			HeadlessPlayer.Build.Obj("BtnSponsorLink", new Vector3(6, 4, 10), null, typeof(MeshRenderer), typeof(BoxCollider), typeof(AudioSource)).Add<BtnSponsorLink>(b =>
			{
				b.btnTexture = HeadlessPlayer.Build.Tex("sponsor");
				b.soundhover = HeadlessPlayer.Build.Clip("hover");
				b.beep = HeadlessPlayer.Build.Clip("beep");
			});
		}
	}
}
