// Points the scripts' web backend paths (phpLogin.phpPath, phpChatPath) at this machine.
using UnityEngine;

namespace HeadlessPlayer
{
	static class Backend
	{
		/// <summary>Returns the backend address the scripts use: --server, else a closed loopback port.</summary>
		public static string Start(Session session)
		{
			string url = session.Options.Server ?? "http://127.0.0.1:9/";
			if (!url.EndsWith("/")) url += "/";
			point(url);
			// phpLogin.Awake may choose a sponsor's own host: this machine's setting wins.
			Runtime.SceneLoaded += name => point(url);
			return url;
		}

		static void point(string url)
		{
			phpLogin.phpPath = url;
			phpLogin.phpChatPath = url;
			phpLogin.URL_reportPlayer = url + "reportPlayer.php";
			phpLogin.URL_playerUpdate = url + "playerUpdate.php";
			phpLogin.URL_getLeaders = url + "getLeaders2.php";
			phpLogin.URL_getRank = url + "getRank.php";
			phpLogin.URL_playerSetCountryCode = url + "playerSetCountryCode.php";
		}
	}
}
