// Stand-in for the game's web backend (the *.php endpoints the scripts call through WWW, not here):
// an HTTP server on 127.0.0.1 keeping accounts, news, lobby chat and reports in memory, seeded from
// a data file of lines `account|LOGIN|PASSWORD|XP|COUNTRY|STATUS`, `news|TEXT`, `chat|LINE`,
// `report|FIELDS` (`#` starts a comment). Status 1 is chat-banned, 2 banned.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace GameServer
{
	public class Server
	{
		class Account { public string Login, Password, Country = ""; public int Xp, Status; }

		readonly List<Account> accounts = new List<Account>();
		readonly List<string> chat = new List<string>(), reports = new List<string>(), news = new List<string>();
		HttpListener listener;
		public string Url { get; private set; }
		/// <summary>The reports stored (seeded and sent to reportPlayer.php), one form body each.</summary>
		public IReadOnlyList<string> Reports { get { return reports; } }

		/// <summary>Loads the data file (if any) and listens on a free loopback port.</summary>
		public static Server Start(string dataFile)
		{
			var s = new Server();
			if (dataFile != null) foreach (var line in File.ReadAllLines(dataFile)) s.load(line);
			for (int tries = 0; ; tries++)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				s.Url = "http://127.0.0.1:" + port + "/";
				s.listener = new HttpListener();
				s.listener.Prefixes.Add(s.Url);
				try { s.listener.Start(); break; }
				catch (HttpListenerException) { if (tries > 5) throw; }
			}
			Task.Run(s.serve);
			return s;
		}

		public void Stop() { listener.Close(); }

		void load(string line)
		{
			if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) return;
			var p = line.Split('|');
			switch (p[0].Trim())
			{
				case "account": accounts.Add(new Account { Login = p[1], Password = p[2], Xp = int.Parse(p[3]), Country = p.Length > 4 ? p[4] : "", Status = p.Length > 5 ? int.Parse(p[5]) : 0 }); break;
				case "news": news.Add(line.Substring(line.IndexOf('|') + 1)); break;
				case "chat": chat.Add(line.Substring(line.IndexOf('|') + 1)); break;
				case "report": reports.Add(line.Substring(line.IndexOf('|') + 1)); break;
				default: throw new FormatException("bad data line: " + line);
			}
		}

		async Task serve()
		{
			while (true)
			{
				HttpListenerContext c;
				try { c = await listener.GetContextAsync(); }
				catch (Exception) { return; }
				string body = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
				string answer = this.answer(c.Request.Url.AbsolutePath.TrimStart('/'), HttpUtility.ParseQueryString(body), body, c.Request.RemoteEndPoint.Address.ToString());
				c.Response.StatusCode = answer == null ? 404 : 200;
				var bytes = Encoding.UTF8.GetBytes(answer ?? "not found");
				c.Response.ContentType = "text/plain; charset=utf-8";
				c.Response.OutputStream.Write(bytes, 0, bytes.Length);
				c.Response.Close();
			}
		}

		Account find(string login) { return accounts.FirstOrDefault(a => string.Equals(a.Login, login, StringComparison.OrdinalIgnoreCase)); }

		static string line(Account a) { return a.Login + "~" + a.Xp + "~" + a.Status; }

		string answer(string page, NameValueCollection f, string body, string address)
		{
			string login = f["formLogin"] ?? "", pass = f["formPassword"] ?? "";
			Account a;
			switch (page)
			{
				case "playerLogin2.php":
					if (login == "Guest" && pass == "Guest")
					{
						a = find(address);
						if (a == null) { accounts.Add(new Account { Login = address, Password = address }); return "createdIPAccount"; }
						return a.Status == 2 ? "banned" : line(a);
					}
					if (login.Length == 0 || pass.Length == 0) return "missingLoginOrPass";
					a = find(login);
					if (f["guiMode"] == "newAccount")
					{
						if (a != null) return "accountAlreadyExists";
						accounts.Add(new Account { Login = login, Password = pass });
						return "createdAccount";
					}
					if (a == null) return "noAccount";
					if (a.Password != pass) return "wrongPassword";
					return a.Status == 2 ? "banned" : line(a);
				case "getRank.php":
					a = find(f["loginName"]);
					int xp = a == null ? 0 : a.Xp;
					return (1 + accounts.Count(o => o.Xp > xp)).ToString();
				case "getLeaders2.php":
					return string.Join("~", accounts.OrderByDescending(o => o.Xp).Select(o => o.Login + "," + o.Xp + "," + o.Country));
				case "playerSetCountryCode.php":
					a = find(f["login"]);
					if (a == null) return "noAccount";
					a.Country = f["countryCode"] ?? "";
					return "success";
				case "playerUpdate.php":
					a = find(f["login"]);
					if (a == null) return "noAccount";
					a.Xp += int.Parse(f["xpEarned"] ?? "0");
					return "success";
				case "reportPlayer.php":
					reports.Add(body);
					return "success";
				case "callback2.php":
					switch (f["callback"])
					{
						case "getNews": return string.Join("\n", news);
						case "getLobbyChat": return string.Join("~", chat);
						case "sendLobbyChat":
							chat.AddRange((f["myMessagesTxt"] ?? "").Split('~').Where(l => l.Length > 0));
							return "success";
					}
					return null;
			}
			return null;
		}
	}
}
