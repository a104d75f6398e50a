// The player: does Unity's part for the scripts in src/ (registers the scenes, loads the first one,
// runs the frame loop headless, plays an input script and prints what the game shows).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace HeadlessPlayer
{
	/// <summary>
	/// Parses the command line into Options. Session.Run then calls Start and steps frames until
	/// the frame limit or a quit, and a finally block runs the stop actions. Start resets the
	/// runtime, Photon and id.net state, points the backend, registers the scenes and loads the
	/// first one. Each Step applies the script lines due at the coming frame, but holds dump and
	/// quit until after the frame, so they see its result. ScriptLine turns "FRAME VERB ARGS" text
	/// into those lines.
	/// </summary>
	public class Options
	{
		public string Scene = "Splash";
		public int Frames = 600;
		public string Script;
		public string Prefs;
		public string Data;
		public string Server;
		public bool Idnet;
		public string Sponsor;
		public bool Realtime;

		public static Options Parse(string[] args)
		{
			var o = new Options();
			for (int i = 0; i < args.Length; i++)
			{
				// next advances i past the value it returns, and throws when the option is the
				// last argument. Program.Main catches that and exits with 2.
				string next() { if (i + 1 >= args.Length) throw new ArgumentException(args[i] + " needs a value"); return args[++i]; }
				switch (args[i])
				{
					case "--scene": o.Scene = next(); break;
					// A value that is not an integer makes int.Parse throw, and Main catches that
					// too.
					case "--frames": o.Frames = int.Parse(next()); break;
					case "--script": o.Script = next(); break;
					case "--prefs": o.Prefs = next(); break;
					case "--data": o.Data = next(); break;
					case "--server": o.Server = next(); break;
					case "--idnet": o.Idnet = true; break;
					case "--sponsor": o.Sponsor = next(); break;
					case "--realtime": o.Realtime = true; break;
					default: throw new ArgumentException("unknown option " + args[i]);
				}
			}
			return o;
		}
	}

	/// <summary>One run of the game: the scenes, the input script and the frame loop.</summary>
	public class Session
	{
		public static Session Current { get; private set; }
		public readonly Options Options;
		readonly List<ScriptLine> script = new List<ScriptLine>();
		public bool Quit { get; private set; }
		/// <summary>The web backend address the scripts were pointed at.</summary>
		public string ServerUrl { get; private set; }
		/// <summary>The web backend stand-in started here (null with --server).</summary>
		public GameServer.Server Server { get; internal set; }
		readonly List<Action> onStop = new List<Action>();
		/// <summary>
		/// Realtime pacing uses a wall clock started on the first paced frame, together with the
		/// game time at that moment.
		/// </summary>
		System.Diagnostics.Stopwatch clock;
		float clockFrom;

		public Session(Options options)
		{
			Options = options;
			// AddRange enumerates the lazy parser at once, so a bad script line throws while the
			// Session is being built.
			if (options.Script != null) script.AddRange(ScriptLine.ParseAll(File.ReadAllLines(options.Script)));
		}

		public void AddScript(params string[] lines) { script.AddRange(ScriptLine.ParseAll(lines)); }

		/// <summary>Registers the scenes and loads the first one.</summary>
		public void Start()
		{
			Current = this;
			Runtime.Reset();
			PhotonNetwork.Reset();
			Idnet.Reset();
			Runtime.BeforeUpdate += PhotonNetwork.Tick;
			PlayerPrefs.FilePath = Options.Prefs;
			if (Options.Sponsor != null) Game.sponsor = Options.Sponsor;
			// The backend is set before the scenes are registered and loaded, so the first scene's
			// scripts already see its paths.
			ServerUrl = Backend.Start(this);
			Scenes.RegisterAll(this);
			Runtime.SceneLoaded += name => Console.WriteLine("-- scene " + name + " --");
			Runtime.LoadScene(Options.Scene);
		}

		public void OnStop(Action a) { onStop.Add(a); }

		/// <summary>
		/// Each action runs once, and clearing the list makes a second Stop do nothing.
		/// </summary>
		public void Stop() { foreach (var a in onStop) a(); onStop.Clear(); }

		/// <summary>Runs one frame: the input verbs due at it, the frame, then dump and quit.</summary>
		public void Step()
		{
			// Script lines for the frame about to run are applied first. After 0 frames, lines
			// marked 1 take effect before frame 1.
			int frame = Runtime.Frame + 1;
			var after = new List<ScriptLine>();
			foreach (var line in script)
			{
				if (line.Frame != frame) continue;
				if (line.Verb == "dump" || line.Verb == "quit") after.Add(line);
				else Apply(line);
			}
			Runtime.Step();
			if (Options.Realtime)
			{
				// Paced to the wall clock from the first paced frame on (scripts that time by it, e.g. HackOff).
				if (clock == null) { clock = System.Diagnostics.Stopwatch.StartNew(); clockFrom = Time.time; }
				// This is how far game time has run ahead of the wall clock; if the game is 0.4 s
				// ahead, the thread sleeps 0.4 s.
				double ahead = Time.time - clockFrom - clock.Elapsed.TotalSeconds;
				if (ahead > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(ahead));
			}
			foreach (var line in after) Apply(line);
			if (Runtime.QuitRequested) Quit = true;
		}

		/// <summary>Runs until the frame count or a quit.</summary>
		public void Run()
		{
			Start();
			// With the default of 600 frames, the loop ends once Runtime.Frame reaches 600, unless
			// a quit comes first.
			try { while (!Quit && Runtime.Frame < Options.Frames) Step(); }
			finally { Stop(); }
		}

		void Apply(ScriptLine l)
		{
			string arg = l.Args;
			switch (l.Verb)
			{
				case "key": Input.Press(key(arg)); break;
				case "release": Input.Release(key(arg)); break;
				case "tap": Input.Tap(key(arg)); break;
				case "mouse":
				{
					var p = arg.Split(' ');
					// The arguments are "BUTTON down|up", and anything other than "down" counts as
					// a release.
					Input.Mouse(int.Parse(p[0]), p[1] == "down");
					break;
				}
				case "click":
				{
					int hash = arg.LastIndexOf('#');
					int n;
					// "OK#2" calls Click("OK", 2). Text after the last # that is not an integer is
					// passed whole, with 1.
					if (hash >= 0 && int.TryParse(arg.Substring(hash + 1), out n)) GUIRecorder.Click(arg.Substring(0, hash), n);
					else GUIRecorder.Click(arg, 1);
					break;
				}
				case "type":
				{
					int sp = arg.IndexOf(' ');
					// "3 hello" types "hello" into entry 3, and a bare number types an empty
					// string.
					GUIRecorder.Type(int.Parse(sp < 0 ? arg : arg.Substring(0, sp)), sp < 0 ? "" : arg.Substring(sp + 1));
					break;
				}
				case "press": UISim.Press(arg); break;
				case "set":
				{
					int sp = arg.IndexOf(' ');
					UISim.SetText(sp < 0 ? arg : arg.Substring(0, sp), sp < 0 ? "" : arg.Substring(sp + 1));
					break;
				}
				case "slide":
				{
					// The value follows the last space, so the name may contain spaces.
					int sp = arg.LastIndexOf(' ');
					UISim.Slide(arg.Substring(0, sp), float.Parse(arg.Substring(sp + 1), CultureInfo.InvariantCulture));
					break;
				}
				case "mouseup": Input.MouseMessage(arg, "OnMouseUp"); break;
				case "mouseenter": Input.MouseMessage(arg, "OnMouseEnter"); break;
				case "mouseexit": Input.MouseMessage(arg, "OnMouseExit"); break;
				case "move":
				{
					var p = arg.Split(' ');
					// The last three parts are x, y and z, and the rest is the name. "Car 1 0 2 3"
					// moves "Car 1" to (0, 2, 3).
					var go = GameObject.Find(string.Join(" ", p, 0, p.Length - 3));
					if (go == null) { Console.WriteLine("move: no active object named " + arg); break; }
					go.transform.position = new Vector3(f(p[p.Length - 3]), f(p[p.Length - 2]), f(p[p.Length - 1]));
					break;
				}
				case "dump": Dump(); break;
				case "quit": Quit = true; break;
				default:
					// Any other verb is offered to the scene verbs, such as "room".
					if (!Scenes.ApplyVerb(l.Verb, arg)) Console.WriteLine("unknown verb " + l.Verb);
					break;
			}
		}

		/// <summary>
		/// Invariant culture reads "." as the decimal point in any locale.
		/// </summary>
		static float f(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		static KeyCode key(string name)
		{
			KeyCode k;
			// The name matches KeyCode members regardless of case, so "space" gives KeyCode.Space.
			if (Enum.TryParse(name, true, out k)) return k;
			if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
			throw new ArgumentException("unknown key " + name);
		}

		/// <summary>Prints the last IMGUI pass and the texts of active uGUI Text objects.</summary>
		public void Dump()
		{
			Console.WriteLine("== frame " + Runtime.Frame + " scene " + Application.loadedLevelName + " ==");
			Console.WriteLine(GUIRecorder.Dump());
			Console.WriteLine(UISim.DumpTexts());
		}
	}

	public class ScriptLine
	{
		public int Frame;
		public string Verb;
		public string Args = "";

		public static IEnumerable<ScriptLine> ParseAll(IEnumerable<string> lines)
		{
			foreach (var raw in lines)
			{
				var line = raw.Trim();
				// Blank lines and lines starting with # are skipped.
				if (line.Length == 0 || line.StartsWith("#")) continue;
				// The split stops at three parts, so the arguments keep their spaces. "12 click
				// Start Game" gives frame 12, verb click and arguments "Start Game".
				var parts = line.Split(new[] { ' ' }, 3);
				if (parts.Length < 2) throw new FormatException("bad script line: " + line);
				yield return new ScriptLine { Frame = int.Parse(parts[0]), Verb = parts[1], Args = parts.Length > 2 ? parts[2] : "" };
			}
		}
	}
}
