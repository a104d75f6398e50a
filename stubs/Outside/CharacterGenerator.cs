// Stand-in for the CharacterGenerator library (character customization; its asset bundles are not here): avatars built in code from "gender|element|material|..." configs.
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Holds a config (a gender and one material per element) and builds a plain character object
/// from it: an Animation with the clips the avatar plays, a SkinnedMeshRenderer, and one child
/// per element whose renderer's material is named after the chosen material. Nothing is
/// downloaded, so it is ready at once.
/// </summary>
public class CharacterGenerator {
	private static readonly string[] genders = { "female", "male" };
	private static readonly string[] elements = { "eyes", "face", "hair", "pants", "shoes", "top" };
	private static readonly string[] clips = { "idle1", "drive", "walkin", "item_shirt", "item_pants", "item_boots" };

	/// <summary>
	/// Choices per gender, in element order.
	/// </summary>
	private static readonly Dictionary<string, string[][]> choices = new Dictionary<string, string[][]> {
		{ "female", new string[][] {
			new string[] { "female_eyes_brown", "female_eyes_green" },
			new string[] { "female_face-1", "female_face-2" },
			new string[] { "female_hair-1_brown", "female_hair-1_red", "female_hair-2_cyan" },
			new string[] { "female_pants-1_dark", "female_pants-1_green", "female_pants-2_black", "female_pants-2_orange" },
			new string[] { "female_shoes-1_blue", "female_shoes-1_yellow", "female_shoes-2_blue", "female_shoes-2_yellow" },
			new string[] { "female_top-1_blue", "female_top-1_pink", "female_top-2_green", "female_top-2_orange" }
		} },
		{ "male", new string[][] {
			new string[] { "male_eyes_blue", "male_eyes_brown", "male_eyes_green" },
			new string[] { "male_face-1", "male_face-2" },
			new string[] { "male_hair-1_blond", "male_hair-1_orange", "male_hair-2_blond" },
			new string[] { "male_pants-1_blue", "male_pants-1_green", "male_pants-2_blue", "male_pants-2_purple" },
			new string[] { "male_shoes-1_black", "male_shoes-2_red" },
			new string[] { "male_top-1_blue", "male_top-1_pink", "male_top-2_gray", "male_top-2_orange" }
		} }
	};

	private string gender;
	// Element -> material, in config order.
	private readonly List<KeyValuePair<string, string>> config = new List<KeyValuePair<string, string>>();
	private Transform parent;
	private GameObject lastCharacter;

	private CharacterGenerator() {
	}

	/// <summary>
	/// The element database is built in, so generators can be made at once.
	/// </summary>
	public static bool ReadyToUse {
		get { return true; }
	}

	/// <summary>
	/// From "gender|element|material|element|material...". Elements the config leaves out get
	/// their first choice.
	/// </summary>
	public static CharacterGenerator CreateWithConfig(string config) {
		CharacterGenerator generator = new CharacterGenerator();
		string[] cfg = (config ?? string.Empty).Split('|');
		generator.SetGender(cfg[0]);
		for (int i = 1; i + 1 < cfg.Length; i += 2) {
			generator.Set(cfg[i], cfg[i + 1]);
		}
		generator.FillMissing();
		return generator;
	}

	/// <summary>
	/// A random material for each element of the gender ("Female" or "Male").
	/// </summary>
	public static CharacterGenerator CreateWithRandomConfig(string gender) {
		CharacterGenerator generator = new CharacterGenerator();
		generator.SetGender(gender);
		string[][] options = choices[generator.gender];
		for (int i = 0; i < elements.Length; i++) {
			generator.Set(elements[i], options[i][Random.Range(0, options[i].Length)]);
		}
		return generator;
	}

	public bool ConfigReady {
		get { return true; }
	}

	/// <summary>
	/// Download progress of the config's parts, 1 when all are there (always here).
	/// </summary>
	public float CurrentConfigProgress {
		get { return 1f; }
	}

	/// <summary>
	/// The config as "gender|element|material|...".
	/// </summary>
	public string GetConfig() {
		string result = gender;
		foreach (KeyValuePair<string, string> entry in config) {
			result += "|" + entry.Key + "|" + entry.Value;
		}
		return result;
	}

	/// <summary>
	/// Next or previous gender, with the first choice for each element.
	/// </summary>
	public void ChangeCharacter(bool next) {
		int index = Array.IndexOf(genders, gender);
		index = Step(index, genders.Length, next);
		gender = genders[index];
		config.Clear();
		FillMissing();
	}

	/// <summary>
	/// Next or previous material of one element ("face", "eyes", "hair", "top", "pants", "shoes").
	/// </summary>
	public void ChangeElement(string element, bool next) {
		int e = Array.IndexOf(elements, element);
		if (e < 0) return;
		string[] options = choices[gender][e];
		int index = Array.IndexOf(options, Get(element));
		Set(element, options[Step(index, options.Length, next)]);
	}

	/// <summary>
	/// Generated characters are placed under this transform.
	/// </summary>
	public void assignParent(Transform parentTransform) {
		parent = parentTransform;
		if (lastCharacter != null) Place(lastCharacter);
	}

	/// <summary>
	/// A new character object for the config.
	/// </summary>
	public GameObject Generate() {
		GameObject character = new GameObject(gender);
		Animation animation = character.AddComponent<Animation>();
		foreach (string clipName in clips) {
			AnimationClip clip = new AnimationClip();
			clip.name = clipName;
			animation.AddClip(clip, clipName);
		}
		animation.clip = animation.GetClip(clips[0]);
		character.AddComponent<SkinnedMeshRenderer>();
		Dress(character);
		Place(character);
		lastCharacter = character;
		return character;
	}

	/// <summary>
	/// Updates an existing character to the config (its elements' materials), or makes a new one
	/// when there is none.
	/// </summary>
	public GameObject Generate(GameObject root) {
		if (root == null) return Generate();
		root.name = gender;
		Dress(root);
		lastCharacter = root;
		return root;
	}

	private void Dress(GameObject character) {
		foreach (KeyValuePair<string, string> entry in config) {
			Transform part = character.transform.Find(entry.Key);
			if (part == null) {
				GameObject partObject = new GameObject(entry.Key);
				partObject.AddComponent<SkinnedMeshRenderer>();
				part = partObject.transform;
				part.parent = character.transform;
				part.localPosition = Vector3.zero;
				part.localRotation = Quaternion.identity;
			}
			part.GetComponent<Renderer>().material.name = entry.Value;
		}
	}

	private void Place(GameObject character) {
		if (parent == null) return;
		character.transform.parent = parent;
		character.transform.localPosition = Vector3.zero;
		character.transform.localRotation = Quaternion.identity;
	}

	private void SetGender(string name) {
		string lower = (name ?? string.Empty).ToLowerInvariant();
		gender = choices.ContainsKey(lower) ? lower : genders[0];
	}

	private string Get(string element) {
		foreach (KeyValuePair<string, string> entry in config) {
			if (entry.Key == element) return entry.Value;
		}
		return null;
	}

	private void Set(string element, string material) {
		for (int i = 0; i < config.Count; i++) {
			if (config[i].Key == element) {
				config[i] = new KeyValuePair<string, string>(element, material);
				return;
			}
		}
		config.Add(new KeyValuePair<string, string>(element, material));
	}

	private void FillMissing() {
		string[][] options = choices[gender];
		for (int i = 0; i < elements.Length; i++) {
			if (Get(elements[i]) == null) Set(elements[i], options[i][0]);
		}
	}

	private static int Step(int index, int count, bool next) {
		if (next) return (index + 1) % count;
		return index <= 0 ? count - 1 : index - 1;
	}
}
