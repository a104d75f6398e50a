// The Splash scene's canvas menu: "MenuCanvas" with MainMenuControler and its panels (main, map, online
// map, message, loading message, settings, load, name), and "SplashCanvas" with the start button.
using System;
using UnityEngine;
using UnityEngine.UI;
using static HeadlessPlayer.Build;

namespace HeadlessPlayer
{
	static class SplashMenus
	{
		public static void Build(GameObject photon)
		{
			var c = ui("MenuCanvas", null, typeof(Canvas)).AddComponent<MainMenuControler>();
			c.mainMenu = photon.GetComponent<MainMenu>();
			c.cPanel = c.mainPanel = panel<MainPanel>(c, "mainPanel", (m, p) =>
			{
				m.mainRef = c;
				m.settingsButton = btn("settingsButton", p);
				m.loadButton = btn("loadButton", p);
				m.newGame = btn("newGame", p);
				m.continueButton = btn("continueButton", p);
				m.multiPlayerButton = btn("multiPlayerButton", p);
				m.exitButton = btn("exitButton", p);
			});
			c.mapPanel = map(c, "mapPanel", true);
			c.mapPanelMP = map(c, "mapPanelMP", false);
			c.msgPanel = panel<Text>(c, "msgPanel", (t, p) => { });
			c.loadingMsgPanel = panel<Text>(c, "loadingMsgPanel", (t, p) => t.text = "Loading...");
			c.settingsPanel = panel<SettingsPanel>(c, "settingsPanel", (s, p) =>
			{
				s.mainRef = c;
				s.okBtn = btn("okBtn", p);
				s.musicSlider = ui("musicSlider", p, typeof(Slider)).GetComponent<Slider>();
				s.sfxSlider = ui("sfxSlider", p, typeof(Slider)).GetComponent<Slider>();
				s.resolutionText = txt("resolutionText", p);
				s.qualityText = txt("qualityText", p);
				s.prevQuality = btn("prevQuality", p);
				s.nextQuality = btn("nextQuality", p);
				s.prevResolution = btn("prevResolution", p);
				s.nextResolution = btn("nextResolution", p);
			});
			c.loadPanel = panel<LoadPanel>(c, "loadPanel", (l, p) =>
			{
				l.mainRef = c;
				l.backBtn = btn("backBtn", p);
				l.saveSlots = new Button[3];
				for (int i = 0; i < 3; i++) txt("raceField", (l.saveSlots[i] = btn("saveSlot" + (i + 1), p)).transform, "Gol");
			});
			c.namePanel = panel<NameInputPanel>(c, "namePanel", (n, p) =>
			{
				n.mainRef = c;
				n.nameField = ui("nameField", p, typeof(InputField)).GetComponent<InputField>();
				n.nickField = ui("nickField", p, typeof(InputField)).GetComponent<InputField>();
				n.okButton = btn("okButton", p);
				n.errorText = txt("errorText", p, "Enter a name and a nickname");
			});
			var maps = new[] { c.mapPanel.GetComponent<MapPanel>(), c.mapPanelMP.GetComponent<MapPanel>() };
			// One map screen per Game.levelNames entry, which Game's Awake fills once the scene is built.
			Action<string> screens = null;
			screens = scene =>
			{
				Runtime.SceneLoaded -= screens;
				foreach (var m in maps)
				{
					m.mapScreens = new GameObject[Game.levelNames.Count];
					for (int i = 0; i < m.mapScreens.Length; i++) m.mapScreens[i] = ui(m.name + Game.levelNames[i], m.transform);
				}
			};
			Runtime.SceneLoaded += screens;
			ui("SplashCanvas", null, typeof(Canvas)).Add<SplashCanvas>(s => s.startBtn = btn("startBtn", s.transform));
		}

		/// <summary>The single-player map panel has phase buttons; the online one has the lobby's room buttons.</summary>
		static RectTransform map(MainMenuControler c, string name, bool single)
		{
			return panel<MapPanel>(c, name, (m, p) =>
			{
				m.mainRef = c;
				m.newRoomBtn = btn(name + "Go", p);
				m.exitButton = btn(name + "Back", p);
				m.arrowL = btn(name + "ArrowL", p);
				m.arrowR = btn(name + "ArrowR", p);
				(m.lockTxt = txt(name + "LockTxt", p, "Locked").gameObject).SetActive(false);
				(m.lockTxtPhase = txt(name + "LockTxtPhase", p, "Phase locked").gameObject).SetActive(false);
				m.phaseDescriptionTxt = txt(name + "PhaseDescription", p).gameObject;
				ui("lineBG", p);
				if (single)
				{
					m.phaseBtns = new GameObject[4];
					for (int i = 0; i < 4; i++) ui("selectedBG", (m.phaseBtns[i] = btn("phaseBtn" + (i + 1), p).gameObject).transform);
					return;
				}
				m.roomBtns = new GameObject[5];
				var texts = new Text[5];
				for (int i = 0; i < 5; i++)
				{
					m.roomBtns[i] = ui("roomBtn" + (i + 1), p, typeof(Button), typeof(uiJoinBtn));
					texts[i] = txt("roomTxt" + (i + 1), m.roomBtns[i].transform);
				}
				c.mainMenu.roomTxts = texts;
			});
		}

		static RectTransform panel<T>(MainMenuControler c, string name, Action<T, Transform> init) where T : Component
		{
			var go = ui(name, c.transform);
			go.SetActive(false);
			init(go.AddComponent<T>(), go.transform);
			var r = (RectTransform)go.transform;
			r.sizeDelta = new Vector2(800, 600);
			return r;
		}

		static GameObject ui(string name, Transform parent, params Type[] components)
		{
			var all = new Type[components.Length + 1];
			all[0] = typeof(RectTransform);
			components.CopyTo(all, 1);
			return Obj(name, parent, all);
		}

		static Button btn(string name, Transform parent) { return ui(name, parent, typeof(Button)).GetComponent<Button>(); }

		static Text txt(string name, Transform parent, string text = "")
		{
			var t = ui(name, parent, typeof(Text)).GetComponent<Text>();
			t.text = text;
			return t;
		}
	}
}
