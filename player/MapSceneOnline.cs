// The map entered online (Game.isSinglePlayer false): MapScene's world without the scene's own car; the
// Game object also holds phpLogin, the in-room chat on a PhotonView, CarManager with pickup cars at
// SpawnCar1..2, and mgNetGame with the networked car prefab "NetCar" (Player, mgNetPlayer, PhotonView,
// HackOff) that PhotonNetwork.Instantiate loads by name.
using UnityEngine;
using B = HeadlessPlayer.Build;

namespace HeadlessPlayer
{
	static class MapSceneOnline
	{
		public static void Build(Session session)
		{
			var game = MapScene.BuildWorld();
			game.AddComponent<PhotonView>();
			game.Add<phpLogin>(p => p.customSkin = B.Skin("loginSkin"));
			game.Add<mgChat>(c => { c.customSkin = B.Skin(); c.bgImg = B.Tex(); c.muteImg = B.Tex(); });

			var pickup = MapScene.Car("PickupCar");
			pickup.GetComponent<mgCar>().isPickUp = true;
			Object.DestroyImmediate(pickup.transform.Find("gun").gameObject);   // an empty car's gun would aim with no one in it
			game.Add<CarManager>(m => m.carPrefabs = new[] { B.Prefab(pickup) });
			for (int i = 1; i <= 2; i++)
			{
				var spawn = B.Obj("SpawnCar" + i, new Vector3(i == 1 ? -40f : 40f, 0.5f, -20f), null, typeof(TypeTag));
				spawn.tag = "SpawnCar";
			}

			var car = MapScene.Car("NetCar");
			car.AddComponent<PhotonView>();
			car.AddComponent<Player>();
			car.AddComponent<mgNetPlayer>();
			car.AddComponent<HackOff>();
			Resources.Register(car.name, B.Prefab(car));
			game.Add<mgNetGame>(n => n.playerPrefab = car);
		}
	}
}
