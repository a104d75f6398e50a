/*
 * Builds a character avatar in one of two modes. In editor mode an IMGUI panel lets the user step
 * through characters and clothing, and each change is saved to PlayerPrefs under prefName. In game
 * mode the avatar is built on a car: bots get a random config, and other cars wait for the
 * networked config. With isDataLocal set, a prefab pack is instantiated and its children are
 * switched on. Otherwise a CharacterGenerator builds the character asynchronously. Update then
 * turns the generator's ready config into a character object, gated by usingLatestConfig and
 * newCharacterRequested.
 */
using UnityEngine;
using System.Collections;

public class MTAvatar : MonoBehaviour {

	public bool isEditor = true;
	/// <summary>
	/// When true, Update destroys the current character and generates a new one instead of updating
	/// it in place.
	/// </summary>
	private bool newCharacterRequested = true;
	private bool firstCharacter = true;
	private const float fadeLength = 0.6f;
	private const int typeWidth = 80;
	private const int buttonWidth = 20;
	public bool isDataLocal;

	private CharacterGenerator generator;
	private GameObject character;
	/// <summary>
	/// True once the generator's current config has been applied; change methods clear it so Update
	/// regenerates.
	/// </summary>
	private bool usingLatestConfig;
	
	public static string prefName = "MotorToonsAvatar";
	
	public GameObject allFabs;
	private GameObject allFabsObj;
	private Material[] _materials;
	public Texture bgPanel;
	
	/// <summary>
	/// Animation queued by ChangeElement, played once the updated character exists.
	/// </summary>
	private string nonLoopingAnimationToPlay;
	
	private mgCar car;
	private NetCar netCar;

	IEnumerator Start () {
	
		if(!isEditor)
		{
			car = transform.root.GetComponent<mgCar>();
			netCar = transform.root.GetComponent<NetCar>();
			
			if(car!=null && car.player.isBot)
			{
				if(isDataLocal) createCharacterLocal(NetCar.getRndAvatarConfig());
				else 			startCreateCharacter(NetCar.getRndAvatarConfig());
			}
			else if(netCar!=null)
			{
				// Polls until the car's avatar config has arrived over the network.
				while(netCar.avatarConfig.Length==0)
				{
					yield return new WaitForSeconds(0.3f);
				}
				
				if(isDataLocal) createCharacterLocal(netCar.avatarConfig);
				else startCreateCharacter(netCar.avatarConfig);
			}
		}
		else
		{
			while (!CharacterGenerator.ReadyToUse){yield return 0;}
			
			if (PlayerPrefs.HasKey(prefName))
			{
				generator = CharacterGenerator.CreateWithConfig(PlayerPrefs.GetString(prefName));
			}
			else
			{
				generator = CharacterGenerator.CreateWithRandomConfig("Female");
			}	
		}
	}
	
	public void createCharacterLocal(string config) {
		// Only the local player's config is persisted.
		if(netCar.car.player.isPlayer) PlayerPrefs.SetString(prefName, config);
		allFabsObj = (GameObject)Instantiate(allFabs);
		allFabsObj.transform.parent = transform;
		allFabsObj.transform.localPosition = Vector3.zero;
		allFabsObj.transform.localRotation = Quaternion.identity;
		allFabsObj.transform.localScale =  new Vector3(1,1,1);
		_materials = allFabsObj.GetComponent<MaterialPack>().materials;
		
		// Config is a gender followed by pairs of element and material name, e.g.
		// "Male|top|red_shirt" activates child "Male", then its child "shirt" with material
		// "red_shirt".
		string[] cfg = config.Split('|');
		
		string gender = cfg[0];
		GameObject outfit = allFabsObj.transform.FindChild(gender).gameObject;
		outfit.SetActive(true);
		
		for (int i=1; i<cfg.Length; ++i)
		{
			// Advances i a second time so each pass consumes one element/material pair.
			string element = cfg[i++];
			string matname = cfg[i];
			string[] matParts = matname.Split('_');
			string tops = matParts[0];
			
			GameObject elem = outfit.transform.FindChild(matParts[1]).gameObject;
			elem.SetActive(true);

			elem.GetComponent<Renderer>().material = getMaterialNamed(matname);
		}
	}
	
	/// <summary>
	/// Linear search by exact name; returns null when no material matches.
	/// </summary>
	private Material getMaterialNamed (string matName) {
		foreach(Material material in _materials) {
			if(material.name == matName) return material;
		}
		return null;
	}
	
	public void startCreateCharacter(string config) {
		print("startCreateCharacter:"+config);
		StartCoroutine(createCharacter(config));
	}

	IEnumerator createCharacter(string config)
	{	
		while (!CharacterGenerator.ReadyToUse)
		{
			yield return new WaitForSeconds(0.5f);
		}
		
		// A config of one character or fewer means random, with a 50/50 chance of male or female.
		if(config.Length>1)
		{
			generator = CharacterGenerator.CreateWithConfig(config);
			generator.assignParent(transform.parent);
		}
		else
		{
			string gender = "Female";
			if(Random.value>0.5f) gender = "Male";
			generator = CharacterGenerator.CreateWithRandomConfig(gender);
			generator.assignParent(transform.parent);
		}
	}
	
	/// <summary>
	/// Loops "idle1" in the editor and "drive" in game.
	/// </summary>
	private void playInitAnim () {
		string animName = "idle1";
		if(!isEditor) animName = "drive";
		character.GetComponent<Animation>().Play(animName);	
		character.GetComponent<Animation>()[animName].wrapMode = WrapMode.Loop;
		print("LOOP:"+animName);
	}
	
	void Update()
	{
		if (generator == null) {
			return;
		}
		
		if (usingLatestConfig)
		{
			return;
		}
		
		if(!generator.ConfigReady)
		{
			return;
		}
		
		usingLatestConfig = true;
		
		// A fresh character gets the looping animation; in the editor only the very first also
		// cross-fades "walkin" on layer 1.
		if (newCharacterRequested)
		{
			Destroy(character);
			character = generator.Generate();
			playInitAnim();
			newCharacterRequested = false;
			if(isEditor)
			{
				if(!firstCharacter) return;
				
				firstCharacter = false;
				if(character.GetComponent<Animation>()["walkin"]==null) return;
				character.GetComponent<Animation>()["walkin"].layer = 1;
				character.GetComponent<Animation>().CrossFade("walkin",fadeLength);
				character.GetComponent<Animation>()["walkin"].weight = 1f;
				character.GetComponent<SkinnedMeshRenderer>().updateWhenOffscreen = true;
			}
		}
		else
		{
			// Otherwise the generator updates the existing character and plays any queued
			// animation on layer 1.
			character = generator.Generate(character);
			if (nonLoopingAnimationToPlay!=null)
			{
				character.GetComponent<Animation>()[nonLoopingAnimationToPlay].layer = 1;
				character.GetComponent<Animation>().CrossFade(nonLoopingAnimationToPlay,fadeLength);
				nonLoopingAnimationToPlay = null;
			}
		}
	}
	
	void OnGUI()
	{
		if(!isEditor) return;
		if (generator == null) {
			return;
		}
		
		// Buttons are disabled while a config is still loading or "walkin" is playing.
		GUI.enabled = usingLatestConfig && !character.GetComponent<Animation>().IsPlaying("walkin");
		
		Rect area = new Rect(40, 60, 128, 500); 
		
		Rect bgRect = new Rect(0,0,bgPanel.width, bgPanel.height);
		GUI.Label(bgRect, bgPanel);
		
		GUILayout.BeginArea(area);
		
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("<", GUILayout.Width(buttonWidth)))
		{
			ChangeCharacter(false);
		}
		GUILayout.Box("Character", GUILayout.Width(typeWidth)); 
		if (GUILayout.Button(">", GUILayout.Width(buttonWidth)))
		{
			ChangeCharacter(true);
		}
		GUILayout.EndHorizontal();
		
		
		AddCategory("face","Head",null);
		AddCategory("eyes","Eyes",null);
		AddCategory("hair","Hair",null);
		AddCategory("top","Shirt","item_shirt");
		AddCategory("pants","Pants","item_pants");
		AddCategory("shoes","Shoes","item_boots");
		
		GUI.enabled = true;
		
		if (!usingLatestConfig)
		{
			float progress = generator.CurrentConfigProgress;
			string status = "Loading";
			if (progress != 1.0f)
			{
				// For example, a progress of 0.42 shows "Downloading 42%"; exactly 1.0 shows
				// "Loading".
				status = "Downloading " + ((int)(progress*100))+"%";
			}
			GUILayout.Box(status); 
		}
		
		GUILayout.EndArea();
	}
	
	private void AddCategory(string category, string displayName, string anim)
	{
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("<", GUILayout.Width(buttonWidth)))
		{
			ChangeElement(category, false,anim);
		}
		GUILayout.Box(displayName, GUILayout.Width(typeWidth)); 
		if (GUILayout.Button(">", GUILayout.Width(buttonWidth)))
		{
			ChangeElement(category, true,anim);
		}
		GUILayout.EndHorizontal();
	}

	private void ChangeCharacter(bool next)
	{
		generator.ChangeCharacter(next);
		PlayerPrefs.SetString(prefName, generator.GetConfig());
		print(PlayerPrefs.GetString(prefName));
		// Clearing usingLatestConfig makes Update regenerate once the generator is ready again.
		usingLatestConfig = false;
		newCharacterRequested = true;
	}
	
	private void ChangeElement(string catagory, bool next, string anim)
	{
		generator.ChangeElement(catagory,next);
		PlayerPrefs.SetString(prefName, generator.GetConfig());
		print(PlayerPrefs.GetString(prefName));
		usingLatestConfig = false;
		
		// Queues the category's animation unless it is already playing.
		if(!character.GetComponent<Animation>().IsPlaying(anim))
			nonLoopingAnimationToPlay = anim;
	}
}
