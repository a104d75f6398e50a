// With --idnet: the id.net sign-in (IdnetMG, IdnetGui) on the Splash "Photon" object, with placeholder skin, styles and textures.
using UnityEngine;

namespace HeadlessPlayer
{
	static class IdnetSplash
	{
		public static void Build(GameObject photon, Session session)
		{
			if (!session.Options.Idnet) return;
			photon.AddComponent<IdnetMG>();
			photon.Add<IdnetGui>(g =>
			{
				g.Skin = HeadlessPlayer.Build.Skin("idnetSkin");
				g.Font = new Font("idnetFont");
				g.CloseButtonTexture = HeadlessPlayer.Build.Tex("idnetClose");
				g.LoadingImage = HeadlessPlayer.Build.Tex("idnetLoading");
				g.ResponseImage = HeadlessPlayer.Build.Tex("idnetResponse");
				g.CompanyLogo = HeadlessPlayer.Build.Tex("idnetLogo");
				g.statusStyle = new GUIStyle();
				g.loginButStyle = new GUIStyle();
				g.linkStyle = new GUIStyle();
				g.responseStyle = new GUIStyle();
				g.leaderboardeStyle = new GUIStyle();
			});
		}
	}
}
