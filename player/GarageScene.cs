// The Garage scene: the "Photon" object (Game, MainMenu's upgrade station, phpLogin), "carpos", the 3D
// arrows with the two garage cars Game.Awake describes, "screen_Go", "screen_bg", "progText", and the
// canvas with GarageUIMain (seven upgrade panels, colour buttons, prev/next/start/buy/exit).
using UnityEngine;
using UnityEngine.UI;
using static HeadlessPlayer.Build;

namespace HeadlessPlayer
{
	/// <summary>
	/// Builds the Garage scene in one pass: a camera, the "Photon" object holding Game, MainMenu
	/// and phpLogin, two car prefabs shared by both arrow buttons, the Go button that holds those
	/// arrows, and a canvas whose GarageUIMain receives every upgrade panel and colour button made
	/// before it. Scripts that cannot be named from here are added by type name. Their fields are
	/// then set by reflection from a flat list of name and value pairs.
	/// </summary>
	static class GarageScene
	{
		public static void Build(Session session)
		{
			HeadlessPlayer.Build.Camera();
			Obj("progText", null, typeof(GUIText));
			Obj("carpos", new Vector3(0, 0, 8));
			var photon = Obj("Photon");
			photon.AddComponent<Game>();
			photon.Add<MainMenu>(m =>
			{
				m.customSkin = Skin("customSkin");
				m._carColorChoices = new[] { Color.red, Color.blue, Color.green, Color.yellow, Color.white, Color.black };
				m.statsBG = Tex("statsBG");
				m.statsBtnPlusNorm = m.statsBtnPlusOV = Tex("plus");
				m.statsBtnMinusNorm = m.statsBtnMinusOV = Tex("minus");
				// Texes makes maxUpgradeLevelPerStat + 1 textures, so indices 0 through the
				// maximum each have one. With a maximum of 5 that is six textures, named
				// statsDots0 to statsDots5.
				m.statsDots = Texes(Game.maxUpgradeLevelPerStat + 1, "statsDots");
				// MainMenu gets an empty panel array; the real panels go to GarageUIMain on the
				// canvas below.
				m.upgradePanels = new UpgradePanel[0];
			});
			photon.Add<phpLogin>(p => p.customSkin = Skin("loginSkin"));

			// Both arrows get this same array, and arrayOrder { 1, 2 } lines up with its two cars
			// of type 1 and 2.
			var cars = new[] { car(1), car(2) };
			GameObject[] arrows = { arrow("screen_ArrowL", -1, cars), arrow("screen_ArrowR", 1, cars) };
			// After the script name, the arguments alternate field name and value, e.g.
			// "leftArrow" then arrows[0].
			addScript(Obj("screen_Go", null, typeof(MeshRenderer), typeof(BoxCollider)), "btn_garage_Go", "btnTexture", Tex("go"),
				"btnTextureOV", Tex("goOV"), "btnTextureLocked", Tex("goLocked"), "leftArrow", arrows[0], "rightArrow", arrows[1], "customSkin", Skin("goSkin"));
			Obj("screen_bg", null, typeof(MeshRenderer));

			var canvas = Obj("Canvas", null, typeof(Canvas)).transform;
			var panels = new UpgradePanel[Game.totalUpgrades];
			// i runs from 1 to totalUpgrades, so the panel IDs start at 1 while the array slot is
			// i - 1.
			for (int i = 1; i <= panels.Length; i++)
			{
				var p = Obj("UpgradePanel" + i, canvas);
				var pips = new Image[Game.maxUpgradeLevelPerStat];
				for (int j = 0; j < pips.Length; j++) pips[j] = Obj("pip", p.transform, typeof(Image)).GetComponent<Image>();
				// The lambda captures the shared loop variable i, but Add runs it at once, so each
				// panel keeps the i of its own pass.
				panels[i - 1] = p.Add<UpgradePanel>(u =>
				{
					u.ID = i;
					u.nameText = UIText("upgradeName" + i, p.transform, "Upgrade " + i);
					u.priceText = UIText("upgradePrice" + i, p.transform, "");
					u.plusButton = UIButton("upgradePlus" + i, p.transform);
					u.upgradeLevels = pips;
				});
			}
			var colors = new Button[6];
			for (int i = 0; i < colors.Length; i++)
			{
				colors[i] = UIButton("color" + (i + 1), canvas);
				// As with the panels, Add runs the init at once, so the six buttons get colorID 1
				// to 6 in order.
				colors[i].gameObject.Add<uiColorBtn>(c => c.colorID = i + 1);
			}
			canvas.gameObject.Add<GarageUIMain>(g =>
			{
				g.upgradePanels = panels;
				g.colorButtons = colors;
				g.prevButton = UIButton("prevButton", canvas);
				g.nextButton = UIButton("nextButton", canvas);
				g.startButton = UIButton("startButton", canvas);
				g.buyButton = UIButton("buyButton", canvas);
				g.exitButton = UIButton("exitButton", canvas);
				g.moneyText = UIText("moneyText", canvas, "");
				g.carPriceText = UIText("carPriceText", canvas, "");
			});
		}

		/// <summary>A garage car prefab: kinematic body, a "Body" with a ColorMe material, four wheels.</summary>
		static GameObject car(int type)
		{
			// A kinematic body is not moved by the physics step, so the car stays where the garage
			// places it.
			var go = Obj("Car" + type, null, typeof(Rigidbody));
			go.GetComponent<Rigidbody>().isKinematic = true;
			// The body's material is named after the car type, e.g. "ColorMe2" for car 2.
			Obj("Body", go.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>().material = new Material { name = "ColorMe" + type };
			foreach (var w in new[] { "WheelFL", "WheelFR", "WheelBL", "WheelBR" }) Obj(w, go.transform, typeof(WheelCollider));
			go.Add<mgCar>(c => { c.carTypeNum = type; c.carName = "Car " + type; });
			// Prefab takes the finished hierarchy out of the scene, so only clones of it appear
			// there.
			return Prefab(go);
		}

		static GameObject arrow(string name, int dir, GameObject[] cars)
		{
			var go = Obj(name, null, typeof(MeshRenderer), typeof(BoxCollider));
			addScript(go, "btn_garage_Arrow2", "arrowDir", dir, "cars", cars, "arrayOrder", new[] { 1, 2 },
				"btnTexture", Tex("arrow"), "btnTextureOV", Tex("arrowOV"));
			return go;
		}

		/// <summary>Adds a script the player cannot name (internal to the scripts) and sets its inspector fields.</summary>
		static void addScript(GameObject go, string script, params object[] fields)
		{
			// The component is looked up by its type name, because the player cannot reference the
			// type directly.
			var c = go.AddComponent(script);
			// GetField with only a name finds public fields, and each value must match its field's
			// type or SetValue throws.
			for (int i = 0; i < fields.Length; i += 2) c.GetType().GetField((string)fields[i]).SetValue(c, fields[i + 1]);
		}

	}
}
