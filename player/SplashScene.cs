// The Splash scene: the "Photon" object with the lobby's scripts, and the "progText" GUIText.
using UnityEngine;

namespace HeadlessPlayer
{
	static class SplashScene
	{
		public static void Build(Session session)
		{
			HeadlessPlayer.Build.Camera();
			var progText = HeadlessPlayer.Build.Obj("progText", null, typeof(GUIText));
			progText.GetComponent<GUIText>().text = "";

			var photon = HeadlessPlayer.Build.Obj("Photon");
			photon.AddComponent<Game>();
			// MainMenu gets placeholders for its skins, styles and textures; its arrays are either
			// empty or sized from Game.
			photon.Add<MainMenu>(m =>
			{
				m.showNewsTab = true;
				m.customSkin = HeadlessPlayer.Build.Skin("customSkin");
				m.customSkin_Locked = HeadlessPlayer.Build.Skin("customSkin_Locked");
				m.activeStyle = new GUIStyle();
				m.scrollViewStyle = new GUIStyle();
				m.btnMapIcons = HeadlessPlayer.Build.Texes(1, "mapIcon");
				// Empty here; SplashMenus later replaces it with the online map panel's five room
				// texts.
				m.roomTxts = new UnityEngine.UI.Text[0];
				m._carColorChoices = new[] { Color.red, Color.blue, Color.green, Color.yellow, Color.white, Color.black };
				m.curStatsBG = HeadlessPlayer.Build.Tex();
				m.bgImg = HeadlessPlayer.Build.Tex();
				m.garageComingSoonImg = HeadlessPlayer.Build.Tex();
				m.statsBG = HeadlessPlayer.Build.Tex();
				m.statsBtnPlusOV = HeadlessPlayer.Build.Tex();
				m.statsBtnMinusOV = HeadlessPlayer.Build.Tex();
				m.statsBtnPlusNorm = HeadlessPlayer.Build.Tex();
				m.statsBtnMinusNorm = HeadlessPlayer.Build.Tex();
				// Creates Game.maxUpgradeLevelPerStat + 1 dot textures, one for each level from 0
				// up to the maximum.
				m.statsDots = HeadlessPlayer.Build.Texes(Game.maxUpgradeLevelPerStat + 1, "statsDots");
				m.upgradePanels = new UpgradePanel[0];
			});
			photon.Add<phpLogin>(p => p.customSkin = HeadlessPlayer.Build.Skin("loginSkin"));
			photon.Add<mgChat>(c =>
			{
				c.customSkin = HeadlessPlayer.Build.Skin("chatSkin");
				c.bgImg = HeadlessPlayer.Build.Tex();
				// SplashBackend later renames this placeholder to mute.
				c.muteImg = HeadlessPlayer.Build.Tex();
			});
			photon.Add<ShowStatusWhenConnecting>(s => s.Skin = HeadlessPlayer.Build.Skin("statusSkin"));
			// CountryDetection and mgChat must already be on the Photon object when SplashBackend
			// runs, and MainMenu when SplashMenus runs, since both look these components up with
			// GetComponent.
			photon.AddComponent<CountryDetection>();
			IdnetSplash.Build(photon, session);
			SplashBackend.Build(photon);
			SplashMenus.Build(photon);
			SplashButtons.Build();
		}
	}
}
