using UnityEngine;
using System.Globalization;

/// <summary>
/// Records the player's two-letter country code in PlayerPrefs "CountryCode" (phpLogin sends it
/// after sign-in) and hands out flag textures by code for the leader list.
/// The code comes from the machine's region setting; no outside lookup is made. Without a usable
/// region the code saved before is kept.
/// </summary>
public class CountryDetection : MonoBehaviour {
	// Each flag texture is named by its country code, e.g. "US"; "XX" is the unknown flag.
	public Texture2D[] flags;

	void Awake() {
		string code = regionCode();
		if (code.Length == 2) {
			PlayerPrefs.SetString("CountryCode", code);
		}
		print("CountryCode=" + PlayerPrefs.GetString("CountryCode", string.Empty));
	}

	/// <summary>
	/// The region of the current culture, or "" when it has none ("IV" is the invariant region).
	/// </summary>
	string regionCode() {
		string code = string.Empty;
		try {
			code = RegionInfo.CurrentRegion.TwoLetterISORegionName.ToUpperInvariant();
		} catch (System.Exception) {
			return string.Empty;
		}
		if (code.Length != 2 || code == "IV" || !char.IsLetter(code[0]) || !char.IsLetter(code[1])) {
			return string.Empty;
		}
		return code;
	}

	/// <summary>
	/// The flag named by code (any case), or null when there is none.
	/// </summary>
	public Texture2D LoadFlag(string code) {
		if (code == null || flags == null) return null;
		code = code.Trim().ToUpperInvariant();
		if (code.Length != 2) return null;
		foreach (Texture2D flag in flags) {
			if (flag != null && flag.name.ToUpperInvariant() == code) {
				return flag;
			}
		}
		return null;
	}
}
