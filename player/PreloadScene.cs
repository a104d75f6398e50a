// The Preload scene (build index 0): the orbiting main camera with Preload, mgMarsCamOrbit, the image
// effects and its "prelogo", "Sunlight", the planet and its flare, the logo intro, the background and
// "progText"; after the intro it loads Splash by itself.
using UnityEngine;

namespace HeadlessPlayer
{
	static class PreloadScene
	{
		public static void Build(Session session)
		{
			var mars = HeadlessPlayer.Build.Obj("mars", null, typeof(MeshRenderer));
			var flare = HeadlessPlayer.Build.Obj("flare", new Vector3(20, 5, 40), null, typeof(Light));
			HeadlessPlayer.Build.Obj("Sunlight", null, typeof(Light)).GetComponent<Light>().type = LightType.Directional;
			HeadlessPlayer.Build.Obj("progText", null, typeof(GUIText));
			var bg = HeadlessPlayer.Build.Obj("bgImg", null, typeof(MeshRenderer));
			var logo = HeadlessPlayer.Build.Obj("logoIntro", null, typeof(MeshRenderer), typeof(BoxCollider));

			var cam = HeadlessPlayer.Build.Camera();
			cam.transform.position = new Vector3(0, 4, -12);
			HeadlessPlayer.Build.Obj("prelogo", cam.transform, typeof(MeshRenderer));
			cam.AddComponent<GlowEffect>();
			cam.AddComponent<NoiseEffect>();
			cam.Add<mgMarsCamOrbit>(o => { o.mars = mars; o.flare = flare; });
			cam.Add<Preload>(p =>
			{
				p.preloadLevelName = "Splash";
				p.runAutomatically = true;
				p.bgImg = bg;
				p.logoIntro = logo;
			});
		}
	}
}
