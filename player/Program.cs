// The start: `dotnet run --project player -- [--scene NAME] [--frames N] [--script FILE] [--prefs FILE]
// [--data FILE] [--server URL] [--idnet] [--sponsor NAME] [--realtime]`.
using System;

namespace HeadlessPlayer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Options options;
			try { options = Options.Parse(args); }
			catch (Exception e) { Console.Error.WriteLine(e.Message); return 2; }
			new Session(options).Run();
			return 0;
		}
	}
}
