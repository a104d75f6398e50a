// The input-script verb `room NAME PLAYERS MAX key=value ...`: seeds a room other players hold in the Photon stand-in
// (a NAME may have spaces; a value runs to the next key=, and values that parse as integers are stored as int).
using System;
using ExitGames.Client.Photon;

namespace HeadlessPlayer
{
	static class Rooms
	{
		public static void Register() { Scenes.AddVerb("room", Seed); }

		static bool Seed(string args)
		{
			var t = args.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			int players = 0, max = 0, p = 1;
			while (p + 1 < t.Length && !(int.TryParse(t[p], out players) && int.TryParse(t[p + 1], out max) && (p + 2 == t.Length || t[p + 2].Contains("=")))) p++;
			if (p + 1 >= t.Length) { Console.WriteLine("room: needs NAME PLAYERS MAX [key=value ...]"); return true; }
			var props = new Hashtable();
			string key = null;
			for (int i = p + 2; i < t.Length; i++)
			{
				int eq = t[i].IndexOf('=');
				if (eq > 0) { key = t[i].Substring(0, eq); props[key] = t[i].Substring(eq + 1); }
				else props[key] = props[key] + " " + t[i];
			}
			foreach (var k in new System.Collections.Generic.List<object>(props.Keys))
			{
				int n;
				if (int.TryParse((string)props[k], out n)) props[k] = n;
			}
			PhotonNetwork.SeedRoom(string.Join(" ", t, 0, p), players, max, props);
			return true;
		}
	}
}
