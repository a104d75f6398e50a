/*
 * Edits volume, resolution and quality settings. Init reads saved values from PlayerPrefs, falling
 * back to Game's volumes and the current screen size, checks them through SettingsRep and shows
 * them with render. The arrow buttons step indexes into the quality and resolution lists, and the
 * sliders push volume to Game at once. okButtonClick applies resolution and quality, while
 * settingsOkClick returns to the main panel. SettingsRep only checks and holds one set of values.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SettingsPanel : MenuPanelBase {

	public MainMenuControler mainRef;

	public Button okBtn;
	public Slider musicSlider,sfxSlider;
	public Text resolutionText, qualityText;
	public Button prevQuality, nextQuality, prevResolution, nextResolution;
	
	private List<string> qualityStrings;
	private int cQualityIndex;
	
	private List<string> resolutionList;
	private int cResolutionIndex;
	
	private float cMusic, cSfx;
	private int newXrez, newYrez;
	private Game g;

	
	/// <summary>
	/// Fills the lists that render, setResolution and setQuality index into, so Init has to run
	/// before them.
	/// </summary>
	public override void Init () {
		// g has to be found here, because the volume fallbacks below and both slider handlers use
		// it.
		g = FindObjectOfType(typeof(Game)) as Game;

		qualityStrings  = new List<string>();
		qualityStrings.Add("Fastest");
		qualityStrings.Add("Fast");
		qualityStrings.Add("Simple");
		qualityStrings.Add("Good");
		qualityStrings.Add("Beautiful");
		qualityStrings.Add("Fantastic");
		
		resolutionList = new List<string>();
		Resolution[] supportedResolutions= Screen.resolutions;
		foreach  (Resolution resolution in supportedResolutions) {
			// Resolutions narrower than 640 pixels are left out of the choices.
			if(resolution.width >= 640)
				resolutionList.Add(resolution.width+"x"+resolution.height);
		}

		// A missing key gives -1, and -1 / 100f is -0.01f, the value checked below to fall back to
		// Game's volume.
		cMusic = PlayerPrefs.GetInt(phpLogin.formLogin+"-musicVol",-1)/100f;
		cSfx = PlayerPrefs.GetInt(phpLogin.formLogin+"-sfxVol",-1)/100f;

		if(cMusic==-0.01f)
			cMusic = g.musicVol;

		if(cSfx == -0.01f)
			cSfx= g.sfxVol;

		// Missing or non-positive saved sizes fall back to the current screen size.
		int xRez = PlayerPrefs.GetInt(phpLogin.formLogin+"-xRez",0);
		int yRez = PlayerPrefs.GetInt(phpLogin.formLogin+"-yRez",0);
		if(xRez <= 0)
			xRez = Screen.width;
		if(yRez <= 0)
			yRez = Screen.height;

		// The quality key is shared by all logins. A stored index past the end of the list is
		// clamped to the last entry, and a missing one (-1) defaults to the last entry and is
		// saved.
		cQualityIndex = PlayerPrefs.GetInt("qualityLevel",-1);

		if (cQualityIndex > qualityStrings.Count-1)
			cQualityIndex = qualityStrings.Count-1;
		
		if (cQualityIndex < 0) 
		{
			cQualityIndex = qualityStrings.Count-1;
			PlayerPrefs.SetInt("qualityLevel",cQualityIndex);
			print ("Assigned default qualityLevel: "+cQualityIndex);
		} else {
			print ("Found saved qualityLevel == "+cQualityIndex);
		}

		// The constructor throws on a malformed resolution or on a volume outside 0 to 1, which
		// stops Init before render.
		SettingsRep cSettings = new SettingsRep(cSfx,cMusic,xRez+"x"+yRez,cQualityIndex);
		
		print ("SettingsRep> cSfx="+cSfx+": cMusic="+cMusic+": Rez="+xRez+"x"+yRez+": qualityPref="+cQualityIndex);
		// An unsupported saved resolution leaves cResolutionIndex as it was, which is 0 on first
		// use, and raises the invalid-resolution event.
		if(resolutionList.IndexOf(cSettings.resolution) == -1) {
			Debug.Log("Resolution is not supported(Unity detection)!");
			InteropEventDispatcher.getInstance().dispatchInvalidResolutionEvent(false);
		} else {
			cResolutionIndex = resolutionList.IndexOf(cSettings.resolution);
		}
		
		render ();

	}

	void Start () {
		newXrez = Screen.width;
		newYrez = Screen.height;
		
		sfxSlider.onValueChanged.AddListener(setSoundVol);
		
		
		
		musicSlider.onValueChanged.AddListener(setMusicVol);
		
		// okBtn gets two listeners: this one returns to the main panel, and the one added last
		// applies the settings.
		okBtn.onClick.AddListener(()=>settingsOkClick());
		

		prevQuality.onClick.AddListener(() => {setQuality(-1);});
		nextQuality.onClick.AddListener(() => {setQuality(1);});
		
		nextResolution.onClick.AddListener(() => {setResolution(1);});
		prevResolution.onClick.AddListener(() => {setResolution(-1);});
		
		InteropEventDispatcher.getInstance().ResolutionChangedEvent+=resolutionChanged;
		
		okBtn.onClick.AddListener(()=>okButtonClick());
	}
	
	void okButtonClick () {

		// The constructor checks the slider values against 0 to 1 and the chosen entry's format
		// before anything is applied.
		SettingsRep cSettings = new SettingsRep(sfxSlider.value,musicSlider.value,resolutionList[cResolutionIndex],cQualityIndex);
		
		print("APPLY NEW SETTINGS!");
		// With "1920x1080", the split gives 1920 and 1080.
		if(cSettings.resolution.IndexOf("x") != -1) {
			string[] strRez = cSettings.resolution.Split(new char[]{'x'});
			
			try
			{
				newXrez = int.Parse(strRez[0]);
				newYrez = int.Parse(strRez[1]);
			}
			catch
			{
				throw new System.FormatException ("Format for resolution shoudl be intxint for example 1024x768.");
			}
		}
		
		if(newYrez > 0 && newXrez > 0)
		{
			// The fullscreen resolution is changed only when the choice differs from the current
			// screen size.
			if(newYrez != Screen.height || newXrez != Screen.width){
				print ("SETTING new resolution: "+newXrez+"x"+newYrez);
				Screen.SetResolution(newXrez,newYrez,true);
			}
		}

		int newQualityLevel = cQualityIndex;
		
		
		PlayerPrefs.SetInt("qualityLevel",newQualityLevel);
		print ("SETTING newQualityLevel == "+newQualityLevel);
		QualitySettings.SetQualityLevel(newQualityLevel,true);

	}
	
	void resolutionChanged(Resolution resolution, bool initial, bool needsConfirmation) {
		print("resolutionChanged:"+resolution+":"+initial+":"+needsConfirmation);
	}
	
	void setResolution(int modifyer) {
		// Steps stop at either end of the list instead of wrapping.
		if((cResolutionIndex + modifyer >= 0) && (cResolutionIndex + modifyer <= resolutionList.Count - 1)) {
			cResolutionIndex += modifyer;
			render ();
		}
	}
	
	void setQuality(int modifyer) {
		if((cQualityIndex + modifyer >= 0) && (cQualityIndex + modifyer < qualityStrings.Count)) {
			cQualityIndex += modifyer;
			render ();
		}
	}
	
	/// <summary>
	/// Once Start has added the slider listeners, setting the values here raises onValueChanged
	/// whenever they change, which also pushes them to Game.
	/// </summary>
	void render () {
		resolutionText.text = resolutionList[cResolutionIndex];
		qualityText.text = qualityStrings[cQualityIndex];
		
		musicSlider.value = cMusic;
		sfxSlider.value = cSfx;
	}
	void settingsOkClick () {
		mainRef.setCPanel(mainRef.mainPanel);
	}

	void setSoundVol(float newVol)
	{
		cSfx = newVol;
		g.setSfxVol(cSfx);
		print("NEW cSfx Vol="+cSfx);
	}

	void setMusicVol(float newVol)
	{
		cMusic = newVol;
		g.setMusicVol(cMusic);
		print("NEW cMusic Vol="+cMusic);
	}

	
	
}

/// <summary>
/// Checks a resolution string and two volumes when constructed and keeps them together with a
/// quality index, which it does not check.
/// </summary>
public class SettingsRep {
	
	public string resolution;
	public float sfxVolume, musicVolume;
	public int quality;
	
	
	public SettingsRep(float sfxVolume, float musicVolume, string resolution, int quality) {
		// The parameter shadows the field, so it is lowercased here and stored below; "1024X768"
		// becomes "1024x768".
		resolution = resolution.ToLower();
		
		if(resolution.IndexOf("x") != -1) {
			// Parts after the second are ignored, so "1024x768x2" passes the check.
			string[] strRez = resolution.Split(new char[]{'x'});
			
			try
			{
				int.Parse(strRez[0]);
				int.Parse (strRez[1]);
			
			}
			catch
			{
				throw new System.FormatException ("Format for resolution shoudl be intxint for example 1024x768.");
			}
			
		} else {
			throw new System.FormatException ("Format for resolution shoudl be intxint for example 1024x768.");
			
		}
		
		if(musicVolume < 0 || musicVolume > 1f) {
			throw new System.ArgumentException("Valid values for volume are between 0f and 1f");
		}
		if(sfxVolume < 0 || sfxVolume > 1f) {
			throw new System.ArgumentException("Valid values for volume are between 0f and 1f");
		}
		
		this.resolution =resolution;
		this.sfxVolume = sfxVolume;
		this.musicVolume= musicVolume;
		this.quality = quality;
	}
}
