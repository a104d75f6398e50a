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
			var c = UI("MenuCanvas", null, typeof(Canvas)).AddComponent<MainMenuControler>();
			// This must be set before the map panels are built, because the online map panel
			// writes its room texts into this MainMenu; SplashScene therefore adds MainMenu to the
			// Photon object first.
			c.mainMenu = photon.GetComponent<MainMenu>();
			// cPanel and mainPanel both point to the main panel, so it is the current panel at
			// start.
			c.cPanel = c.mainPanel = panel<MainPanel>(c, "mainPanel", (m, p) =>
			{
				m.mainRef = c;
				m.settingsButton = UIButton("settingsButton", p);
				m.loadButton = UIButton("loadButton", p);
				m.newGame = UIButton("newGame", p);
				m.continueButton = UIButton("continueButton", p);
				m.multiPlayerButton = UIButton("multiPlayerButton", p);
				m.exitButton = UIButton("exitButton", p);
			});
			c.mapPanel = map(c, "mapPanel", true);
			c.mapPanelMP = map(c, "mapPanelMP", false);
			c.msgPanel = panel<Text>(c, "msgPanel", (t, p) => { });
			c.loadingMsgPanel = panel<Text>(c, "loadingMsgPanel", (t, p) => t.text = "Loading...");
			c.settingsPanel = panel<SettingsPanel>(c, "settingsPanel", (s, p) =>
			{
				s.mainRef = c;
				s.okBtn = UIButton("okBtn", p);
				s.musicSlider = UI("musicSlider", p, typeof(Slider)).GetComponent<Slider>();
				s.sfxSlider = UI("sfxSlider", p, typeof(Slider)).GetComponent<Slider>();
				s.resolutionText = UIText("resolutionText", p);
				s.qualityText = UIText("qualityText", p);
				s.prevQuality = UIButton("prevQuality", p);
				s.nextQuality = UIButton("nextQuality", p);
				s.prevResolution = UIButton("prevResolution", p);
				s.nextResolution = UIButton("nextResolution", p);
			});
			c.loadPanel = panel<LoadPanel>(c, "loadPanel", (l, p) =>
			{
				l.mainRef = c;
				l.backBtn = UIButton("backBtn", p);
				l.saveSlots = new Button[3];
				// Creates three slots, saveSlot1 to saveSlot3, each with a raceField text child
				// reading Gol; the assignment inside the call stores each button before its
				// transform is used.
				for (int i = 0; i < 3; i++) UIText("raceField", (l.saveSlots[i] = UIButton("saveSlot" + (i + 1), p)).transform, "Gol");
			});
			c.namePanel = panel<NameInputPanel>(c, "namePanel", (n, p) =>
			{
				n.mainRef = c;
				n.nameField = UI("nameField", p, typeof(InputField)).GetComponent<InputField>();
				n.nickField = UI("nickField", p, typeof(InputField)).GetComponent<InputField>();
				n.okButton = UIButton("okButton", p);
				n.errorText = UIText("errorText", p, "Enter a name and a nickname");
			});
			// panel() adds its component to the returned transform's own GameObject, so
			// GetComponent finds the MapPanel there.
			var maps = new[] { c.mapPanel.GetComponent<MapPanel>(), c.mapPanelMP.GetComponent<MapPanel>() };
			// One map screen per Game.levelNames entry, which Game's Awake fills once the scene is built.
			Action<string> screens = null;
			screens = scene =>
			{
				// Unsubscribing first makes the handler run on the first scene load only; screens
				// is declared null beforehand so the lambda can refer to itself.
				Runtime.SceneLoaded -= screens;
				foreach (var m in maps)
				{
					m.mapScreens = new GameObject[Game.levelNames.Count];
					// Each screen is a child of its panel and is named by the panel's GameObject
					// name followed by the level name, so the single-player and online screens get
					// distinct names.
					for (int i = 0; i < m.mapScreens.Length; i++) m.mapScreens[i] = UI(m.name + Game.levelNames[i], m.transform);
				}
			};
			Runtime.SceneLoaded += screens;
			UI("SplashCanvas", null, typeof(Canvas)).Add<SplashCanvas>(s => s.startBtn = UIButton("startBtn", s.transform));
		}

		/// <summary>The single-player map panel has phase buttons; the online one has the lobby's room buttons.</summary>
		static RectTransform map(MainMenuControler c, string name, bool single)
		{
			return panel<MapPanel>(c, name, (m, p) =>
			{
				m.mainRef = c;
				// Every control is named from the panel name, for example mapPanelGo or
				// mapPanelMPBack, so the two map panels never share object names.
				m.newRoomBtn = UIButton(name + "Go", p);
				m.exitButton = UIButton(name + "Back", p);
				m.arrowL = UIButton(name + "ArrowL", p);
				m.arrowR = UIButton(name + "ArrowR", p);
				(m.lockTxt = UIText(name + "LockTxt", p, "Locked").gameObject).SetActive(false);
				(m.lockTxtPhase = UIText(name + "LockTxtPhase", p, "Phase locked").gameObject).SetActive(false);
				m.phaseDescriptionTxt = UIText(name + "PhaseDescription", p).gameObject;
				UI("lineBG", p);
				// The return below leaves only this init lambda; panel() still sizes the panel
				// afterwards, and the single-player panel gets no room buttons.
				if (single)
				{
					m.phaseBtns = new GameObject[4];
					for (int i = 0; i < 4; i++) UI("selectedBG", (m.phaseBtns[i] = UIButton("phaseBtn" + (i + 1), p).gameObject).transform);
					return;
				}
				m.roomBtns = new GameObject[5];
				var texts = new Text[5];
				for (int i = 0; i < 5; i++)
				{
					// Room buttons get the Button and uiJoinBtn components directly instead of
					// going through UIButton, and each gets a roomTxt child.
					m.roomBtns[i] = UI("roomBtn" + (i + 1), p, typeof(Button), typeof(uiJoinBtn));
					texts[i] = UIText("roomTxt" + (i + 1), m.roomBtns[i].transform);
				}
				// Replaces the empty roomTxts array that SplashScene gave MainMenu with these five
				// texts; only the online panel does this.
				c.mainMenu.roomTxts = texts;
			});
		}

		static RectTransform panel<T>(MainMenuControler c, string name, Action<T, Transform> init) where T : Component
		{
			var go = UI(name, c.transform);
			// The panel is deactivated before the component is added, so Unity holds back that
			// component's Awake and OnEnable until the panel is shown, by which time init has
			// filled its fields.
			go.SetActive(false);
			init(go.AddComponent<T>(), go.transform);
			var r = (RectTransform)go.transform;
			r.sizeDelta = new Vector2(800, 600);
			return r;
		}

	}
}
