// Test harness: each game run gets its own load context, so the scripts' static fields start fresh.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public static class Isolated
	{
		static readonly string[] game = { "Assembly-CSharp", "UnityEngine", "player", "tests", "GameServer" };

		/// <summary>Runs the named static method of the test class in a fresh load context.</summary>
		public static void Run(Type testClass, string method)
		{
			string dir = Path.GetDirectoryName(typeof(Isolated).Assembly.Location);
			var context = new GameContext(dir);
			var type = context.LoadFromAssemblyPath(typeof(Isolated).Assembly.Location).GetType(testClass.FullName);
			var body = type.GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			try { body.Invoke(null, null); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}

		class GameContext : AssemblyLoadContext
		{
			readonly string dir;
			public GameContext(string dir) : base("game") { this.dir = dir; }
			protected override Assembly Load(AssemblyName name)
			{
				return Array.IndexOf(game, name.Name) >= 0 ? LoadFromAssemblyPath(Path.Combine(dir, name.Name + ".dll")) : null;
			}
		}
	}
}
