// The Profile scene: the avatar editor (MTAvatar in editor mode), its Go button back to Splash and "LoadingImg".
using UnityEngine;

namespace HeadlessPlayer
{
	/// <summary>
	/// Builds the Profile scene: a camera four units back, an avatar object whose MTAvatar gets a
	/// bgPanel texture, and a LoadingImg whose renderer starts disabled. A local arrow function
	/// gives each button object a mesh renderer and a box collider.
	/// </summary>
	static class ProfileScene
	{
		public static void Build(Session session)
		{
			var cam = HeadlessPlayer.Build.Camera();
			cam.transform.position = new Vector3(0, 1, -4);
			HeadlessPlayer.Build.Obj("avatar").Add<MTAvatar>(a => a.bgPanel = HeadlessPlayer.Build.Tex("bgPanel"));
			HeadlessPlayer.Build.Obj("LoadingImg", null, typeof(MeshRenderer)).GetComponent<Renderer>().enabled = false;
			GameObject arrow(string name) { return HeadlessPlayer.Build.Obj(name, null, typeof(MeshRenderer), typeof(BoxCollider)); }
			var left = arrow("arrowLeft");
			var right = arrow("arrowRight");
			// Here btn_garage_Go is added by its type, and the two arrows are handed to it.
			arrow("btn_garage_Go").Add<btn_garage_Go>(b =>
			{
				b.btnTexture = HeadlessPlayer.Build.Tex("go");
				b.btnTextureOV = HeadlessPlayer.Build.Tex("goOV");
				b.btnTextureLocked = HeadlessPlayer.Build.Tex("goLocked");
				b.leftArrow = left;
				b.rightArrow = right;
				b.customSkin = HeadlessPlayer.Build.Skin("goSkin");
			});
		}
	}
}
