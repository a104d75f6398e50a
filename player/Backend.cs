// Starts the web backend stand-in (GameServer) unless --server, and points the scripts' backend paths (phpLogin.phpPath, phpChatPath) at it.
using UnityEngine;

namespace HeadlessPlayer
{
	static class Backend
	{
		/// <summary>Returns the backend address the scripts use: --server, else the GameServer stand-in started here.</summary>
		public static string Start(Session session)
		{
			string url = session.Options.Server;
			if (url == null)
			{
				var server = GameServer.Server.Start(session.Options.Data);
				session.OnStop(server.Stop);
				session.Server = server;
				url = server.Url;
			}
			if (!url.EndsWith("/")) url += "/";
			point(url);
			// phpLogin.Awake may choose a sponsor's own host: this machine's setting wins before any other script sends.
			Runtime.Awoken += mb => { if (mb is phpLogin) point(url); };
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
