// The map (Game.levelNames: "SoccerCow", build index 3): a walled field with the goal at +z, the ball,
// two cows (the first carries a bug), a heart, the Game object with its UI, and the local car at
// spawnPos_. Sizes and masses suit the plain box physics: cars and cows slide on their boxes.
using System;
using UnityEngine;
using UnityEngine.UI;
using B = HeadlessPlayer.Build;

namespace HeadlessPlayer
{
	/// <summary>
	/// Builds the map scene. BuildWorld lays out the camera, the canvas UI, the Game object with
	/// its managers, a 200 by 200 ground fenced by four walls, the ball and goal, two cows, the bug
	/// and the heart. Build then adds the local car at Spawn and tags it "Player", unless the map
	/// is entered online. Car is shared with MapSceneOnline, which adds the pickup and networked
	/// cars through it. Bullets, name texts and effects become prefabs through Build.Prefab, and
	/// the small helpers at the end add positioned children, sized box colliders and rigidbodies
	/// with mass and drag.
	/// </summary>
	public static class MapScene
	{
		/// <summary>
		/// The ground's top face is at y 0, so a spawn at y 0.5 puts the car's 1-high box resting
		/// on it, 60 units toward the -z wall.
		/// </summary>
		public static readonly Vector3 Spawn = new Vector3(0f, 0.5f, -60f);

		public static void Build(Session session)
		{
			// Entered online (not the run's first scene): the networked variant.
			if (!Game.isSinglePlayer && Runtime.Frame > 0) { MapSceneOnline.Build(session); return; }
			// The world comes first, so the Game object and field exist before the local car is
			// added and tagged.
			BuildWorld();
			var car = Car("PlayerCar");
			car.transform.position = Spawn;
			car.tag = "Player";
		}

		/// <summary>Everything but the local car; returns the Game object.</summary>
		public static GameObject BuildWorld()
		{
			var cam = B.Camera();
			// Ten units behind the spawn and one above it, which works out to (0, 1.5, -70).
			cam.transform.position = Spawn + new Vector3(0f, 1f, -10f);

			var canvas = B.Obj("Canvas", null, typeof(RectTransform), typeof(Canvas));
			// Each call makes a canvas child with a RectTransform plus the one given component
			// type.
			Func<string, Type, GameObject> ui = (n, t) => B.Obj(n, canvas.transform, typeof(RectTransform), t);
			ui("Text_You_Cows", typeof(Text)).GetComponent<Text>().text = "You:    0\nCows:  0";
			var win = ui("image_WIN", typeof(Image));
			var lose = ui("image_LOSE", typeof(Image));
			// Both result images start hidden.
			win.SetActive(false);
			lose.SetActive(false);
			var dash = ui("CarDash", typeof(CarDash));
			var speedo = B.Obj("Speedometer", dash.transform, typeof(RectTransform));
			B.Obj("CurSpeedTxt", speedo.transform, typeof(RectTransform), typeof(Text));
			B.Obj("RecordSpeedTxt", speedo.transform, typeof(RectTransform), typeof(Text));
			B.Obj("TurboBubbles", dash.transform, typeof(RectTransform), typeof(Image));

			var game = B.Obj("Game");
			game.Add<Game>(g => { g.canvasUI = canvas; g.image_WIN = win; g.image_LOSE = lose; });
			game.AddComponent<GameManager>();
			var chunk = B.Obj("SkidChunk", null, typeof(Rigidbody));
			// Like other prefabs, the skid chunk is taken out of the scene and kept only as
			// something to clone.
			game.Add<DebriManager>(d => d.skidChunkPrefab = B.Prefab(chunk));

			// Centred at y -5 with a height of 10, the ground box spans y -10 to 0.
			var ground = B.Obj("Ground", new Vector3(0f, -5f, 0f));
			box(ground, 200f, 10f, 200f);
			ground.tag = "Ground";
			ground.layer = LayerMask.NameToLayer("Ground");
			for (int i = 0; i < 4; i++)
			{
				// Walls 0 and 1 sit at z -101 and +101, walls 2 and 3 at x -101 and +101. For
				// example, i = 2 gives a 2 by 10 by 204 box at (-101, 5, 0), whose inner face is
				// at x -100, the ground's edge. The 204-long sides reach x ±102 and close the
				// corners.
				var w = B.Obj("Wall", new Vector3(i < 2 ? 0f : i == 2 ? -101f : 101f, 5f, i == 0 ? -101f : i == 1 ? 101f : 0f));
				box(w, i < 2 ? 204f : 2f, 10f, i < 2 ? 2f : 204f);
				// The walls carry the "Ground" tag too, so they take the ground's tag rather than
				// a wall tag.
				w.tag = "Ground";
			}
			B.Obj("spawnPos_", Spawn);
			var finish = B.Obj("FinishBox", new Vector3(-80f, 2f, -60f));
			// A trigger 80 units left of the spawn, on the same z line.
			box(finish, 10f, 4f, 10f).isTrigger = true;
			finish.AddComponent<FinishBox>();

			var ball = B.Obj("SoccerBall", new Vector3(0f, 1f, 0f), null, typeof(SphereCollider));
			ball.GetComponent<SphereCollider>().radius = 1f;
			// The ball has a radius of 1, a mass of 1 and a drag of 0.3, and its centre at y 1
			// rests it on the ground.
			body(ball, 1f, 0.3f);
			var goal = B.Obj("SoccerGoal", new Vector3(0f, 4f, 90f));
			// The goal trigger spans z 85 to 95 and is 24 wide, so it stays inside the +z wall at
			// 100.
			box(goal, 24f, 8f, 10f).isTrigger = true;
			var fireworks = B.Obj("Fireworks", goal.transform, typeof(ParticleSystem));
			fireworks.SetActive(false);
			goal.Add<SoccerGoalTrigger>(t =>
			{
				t.soccerBallObj = ball;
				t.fireworksObj = fireworks;
				// The reset point is the ball's own starting position.
				t.resetSoccerBallPos = B.Obj("BallReset", new Vector3(0f, 1f, 0f)).transform;
			});

			// One bullet prefab is shared by both cows, while each car builds its own through
			// Bullet().
			var bullet = Bullet();
			var nameText = B.Prefab(B.Obj("NameText", null, typeof(RectTransform), typeof(Text)));
			// The first cow's transform becomes the parent of the bug below.
			var bug = Cow(new Vector3(-10f, 1f, -20f), bullet, nameText).transform;
			Cow(new Vector3(10f, 1f, 40f), bullet, nameText);
			// The bug sits 1.5 units above the first cow's centre, as its child.
			var bm = obj("Bug", bug, 0f, 0f, 1.5f, typeof(MeshRenderer));
			box(bm, 1.5f, 1.5f, 1f);
			bm.tag = "bmBug";
			bm.Add<bmStatus>(s =>
			{
				// The bug object is both its own old body and its root body.
				s.Oldbody = s.RootBody = bm;
				s.Deadbody = Fx("BugDead");
				s.DeadbodyExplosion = Fx("BugExplosion");
			});

			var heart = B.Obj("Heart", new Vector3(20f, 6f, -30f));
			box(heart, 10f, 10f, 10f);
			// The heart weighs 1 with a drag of 5 and no gravity, so it floats at y 6 unless
			// pushed.
			body(heart, 1f, 5f).useGravity = false;
			// Heart is found by name in the assembly that defines Game, and its detonator field is
			// then set by reflection.
			var h = heart.AddComponent(typeof(Game).Assembly.GetType("Heart"));   // internal: its inspector value set by name
			h.GetType().GetField("detonator").SetValue(h, Fx("Detonator"));
			return game;
		}

		/// <summary>A car (not tagged: the scene or a networked prefab decides whose it is) with what mgCar.init and its helpers find.</summary>
		public static GameObject Car(string name)
		{
			var car = B.Obj(name);
			// A 3 by 1 by 3 box with a mass of 100 and no drag, so the car slides on its box.
			box(car, 3f, 1f, 3f);
			body(car, 100f, 0f);
			// isVehicle is left unset here; cows and projectile cows set it to false.
			car.Add<mgCar>(c => { c.throttleCoef = 0.2f; c.turboThrottleCoef = 0.2f; c.jumpForce = 3f; c.fx_explode = Fx("CarExplosion"); });
			car.AddComponent<NetCar>();
			car.Add<CarCam>(c => { c.dist = 10f; c.height = 1f; c.lookUp = 1f; c.lookAhead = 10f; });
			car.Add<CarSound>(s => s.engineReg = new[] { B.Clip("idle"), B.Clip("low"), B.Clip("high") });
			var t = car.transform;

			var bodyT = obj("Body", t, 0f, 0f, 0f, typeof(MeshRenderer)).transform;
			var lights = obj("Lights", bodyT, 0f, 0f, -1.5f).transform;
			obj("TailLightL", lights, -1f, 0f, 0f, typeof(Light));
			obj("TailLightR", lights, 1f, 0f, 0f, typeof(Light));
			obj("TurboFX", bodyT, 0f, 0f, -1.6f, typeof(ParticleSystem)).SetActive(false);
			foreach (var w in new[] { "FL", "FR", "BL", "BR" })
			{
				// The second letter picks the side and the first picks front or back. "FL" gives
				// (-1.2, -0.1, 1.2), and "BR" gives (1.2, -0.1, -1.2).
				var wheel = obj("Wheel" + w, t, w[1] == 'L' ? -1.2f : 1.2f, -0.1f, w[0] == 'F' ? 1.2f : -1.2f);
				wheel.Add<WheelCollider>(c => c.radius = 0.4f);
				wheel.AddComponent<Skidmarks>();
				wheel.AddComponent<SuperWheel>();
				obj("Tire", wheel.transform, 0f, 0f, 0f, typeof(MeshRenderer));
			}

			var gun = obj("gun", t, 0f, 0.8f, 0f);
			var turret = obj("turret", gun.transform, 0f, 0f, 0f, typeof(MeshRenderer));
			var fire = obj("firePoint", turret.transform, 0f, 0f, 2f).transform;
			// Each car gets its own bullet prefab, unlike the cows, which share one.
			var launcher = gun.Add<WeaponLauncher>(l => l.projectile = Bullet());
			gun.Add<mgGun>(g => { g.rotateObj = turret; g.firePoint = fire; g.weapons = new[] { launcher }; });

			healthBar(t, 2f);
			// cockpitCamPos is a child of cockpit, so it ends up 0.9 above the car's origin.
			obj("cockpitCamPos", obj("cockpit", t, 0f, 0.6f, 0f, typeof(MeshRenderer)).transform, 0f, 0.3f, 0f);
			var zone = obj("DmgZone", t, 0f, 0f, 0f);
			// The damage zone is slightly larger than the car's 3 by 1 by 3 box and only detects
			// overlaps, since it is a trigger.
			box(zone, 3.4f, 1.2f, 3.4f).isTrigger = true;
			zone.AddComponent(typeof(Game).Assembly.GetType("CarDmgZone"));

			var cat = obj("catapult", t, 0f, 0.5f, -1f);
			var anim = cat.AddComponent<Animation>();
			anim.clip = new AnimationClip { name = "launch", length = 3.5f };
			// The same 3.5-second clip is the default clip and is also registered under "launch".
			anim.AddClip(anim.clip, "launch");
			cat.Add<Catapult>(c =>
			{
				c.anim = anim;
				// Each car builds its own projectile cow prefab.
				c.projectileObj = ProjectileCow();
				c.launchPos = obj("launchPos", cat.transform, 0f, 2f, 0f).transform;
				c.launchForce = 800f;
				c.launchForceDirect = Vector3.up;
			});
			return car;
		}

		static GameObject Cow(Vector3 at, GameObject bullet, GameObject nameText)
		{
			var cow = B.Obj("SoccerCow", at);
			box(cow, 2f, 2f, 2f);
			body(cow, 50f, 1f);
			// Cows reuse mgCar with isVehicle false and their own explosion effect.
			cow.Add<mgCar>(c => { c.isVehicle = false; c.fx_explode = Fx("CowExplosion"); });
			cow.AddComponent<Player>();
			cow.AddComponent<SoccerCow>();
			cow.Add<Nametag>(n => n.nameTextPrefab = nameText);
			obj("Body", cow.transform, 0f, 0f, 0f, typeof(MeshRenderer));
			var gun = obj("gun", cow.transform, 0f, 1.5f, 0f);
			var fire = obj("firePoint", gun.transform, 0f, 0f, 1.5f).transform;
			var launcher = gun.Add<WeaponLauncher>(l => l.projectile = bullet);
			// Unlike the car, where a turret child rotates, the cow turns the gun object itself.
			gun.Add<mgGunCow>(g => { g.rotateObj = gun; g.firePoint = fire; g.weapons = new[] { launcher }; });
			healthBar(cow.transform, 3f);
			return cow;
		}

		static GameObject Bullet()
		{
			var b = B.Obj("Bullet");
			box(b, 0.3f, 0.3f, 0.3f);
			b.tag = "projectile";
			b.layer = LayerMask.NameToLayer("Projectile");
			var blue = obj("blueFX", b.transform, 0f, 0f, 0f, typeof(ParticleSystem));
			var red = obj("redFX", b.transform, 0f, 0f, 0f, typeof(ParticleSystem));
			b.Add<mgProjectile>(p =>
			{
				p.blueFX = blue;
				p.redFX = red;
				p.hitBlastFX = Fx("HitBlast");
				p.damageBlast = Fx("DamageBlast");
				p.damageBlastBIG = Fx("DamageBlastBIG");
			});
			// The impact list holds effect prefabs named "Ground" and "bmBug", the same names as
			// the tags set in this file.
			b.Add<Bullet>(u => { u.impactObjects.Add(Fx("Ground")); u.impactObjects.Add(Fx("bmBug")); });
			return B.Prefab(b);
		}

		static GameObject ProjectileCow()
		{
			var p = B.Obj("ProjectileCow", null, typeof(AudioSource));
			box(p, 1.5f, 1.5f, 1.5f);
			body(p, 20f, 1f);
			p.Add<mgCar>(c => c.isVehicle = false);
			p.AddComponent<Player>();
			// The projectile cow is 1.5 wide and weighs 20, with an explode distance threshold of
			// 8.
			p.Add<mgProjectile>(m => m.explodeDistThresh = 8f);
			var cowBody = obj("Body", p.transform, 0f, 0f, 0f, typeof(MeshRenderer));
			var boom = B.Obj("CowBlast");
			boom.AddComponent<Explosion>();
			// When it explodes, only the cow's body is listed to hide.
			p.Add<ProjectileCow>(c => { c.explosionObj = B.Prefab(boom); c.hideOnExplodeObjs = new[] { cowBody }; });
			return B.Prefab(p);
		}

		static void healthBar(Transform parent, float y)
		{
			var bar = obj("HealthBar", parent, 0f, y, 0f, typeof(Healthbar));
			obj("HealthGreen", bar.transform, 0f, 0f, 0f, typeof(MeshRenderer));
		}

		/// <summary>A placeholder effect prefab.</summary>
		static GameObject Fx(string name) { return B.Prefab(B.Obj(name, null, typeof(ParticleSystem))); }

		static GameObject obj(string name, Transform parent, float x, float y, float z, params Type[] components)
		{
			var go = B.Obj(name, parent, components);
			// The position is local, so x, y and z are measured from the parent's origin.
			go.transform.localPosition = new Vector3(x, y, z);
			return go;
		}

		static BoxCollider box(GameObject go, float x, float y, float z)
		{
			var b = go.AddComponent<BoxCollider>();
			b.size = new Vector3(x, y, z);
			return b;
		}

		static Rigidbody body(GameObject go, float mass, float drag)
		{
			var rb = go.AddComponent<Rigidbody>();
			rb.mass = mass;
			rb.drag = drag;
			return rb;
		}
	}
}
