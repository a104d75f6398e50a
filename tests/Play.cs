// Test helper: runs the player as the start does, with an input script, and keeps what it printed.
using System;
using System.IO;
using HeadlessPlayer;
using UnityEngine;

namespace Tests
{
	public class Play
	{
		public Session Session;
		readonly StringWriter output = new StringWriter();
		public string Output { get { return output.ToString(); } }

		/// <summary>Starts a run of the given options and script (not yet stepped).</summary>
		public static Play Start(Options options, params string[] script)
		{
			var p = new Play { Session = new Session(options) };
			p.Session.AddScript(script);
			Console.SetOut(p.output);
			p.Session.Start();
			return p;
		}

		/// <summary>Runs a whole session: frames until the count or a quit.</summary>
		public static Play Run(Options options, params string[] script)
		{
			var p = Start(options, script);
			p.Until(options.Frames);
			return p;
		}

		/// <summary>Steps to the given frame (or a quit).</summary>
		public Play Until(int frame)
		{
			Console.SetOut(output);
			try { while (!Session.Quit && Runtime.Frame < frame) Session.Step(); }
			finally { Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true }); }
			return this;
		}

		public void Stop() { Session.Stop(); }
	}
}
