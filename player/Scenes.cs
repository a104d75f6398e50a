// The scenes of this build, registered by name and build index: Preload 0, Splash 1, Garage 2, and
// the map named by Game.levelNames at 3 (Application.loadedLevel - Game.offsetLevelNum is the map number).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HeadlessPlayer
{
	public static class Scenes
	{
		static readonly Dictionary<string, Func<string, bool>> verbs = new Dictionary<string, Func<string, bool>>();

		public static void RegisterAll(Session session)
		{
			verbs.Clear();
			Runtime.RegisterScene("Preload", 0, () => PreloadScene.Build(session));
			Rooms.Register();
			Runtime.RegisterScene("Splash", 1, () => SplashScene.Build(session));
			Runtime.RegisterScene("Garage", 2, () => GarageScene.Build(session));
			Runtime.RegisterScene("Profile", 4, () => ProfileScene.Build(session));
			Runtime.RegisterScene("SoccerCow", 3, () => MapScene.Build(session));
		}

		/// <summary>A scene's own input-script verb (e.g. seeding rooms); false when none takes it.</summary>
		public static void AddVerb(string verb, Func<string, bool> apply) { verbs[verb] = apply; }

		public static bool ApplyVerb(string verb, string args)
		{
			Func<string, bool> apply;
			return verbs.TryGetValue(verb, out apply) && apply(args);
		}
	}
}
