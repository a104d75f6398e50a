using UnityEngine;
using System.Globalization;

/// <summary>
/// Records the player's two-letter country code in PlayerPrefs "CountryCode" (phpLogin sends it
/// after sign-in) and hands out flag textures by code for the leader list.
/// No outside lookup is made: the code is countryCode when the scene sets one, else the code
/// recorded before, else the machine's region setting.
/// </summary>
public class CountryDetection : MonoBehaviour {
	public string countryCode = string.Empty;
	// Each flag texture is named by its country code, e.g. "US"; "XX" is the unknown flag.
	public Texture2D[] flags;

	void Awake() {
		string code = validCode(countryCode);
		if (code.Length == 0) code = validCode(PlayerPrefs.GetString("CountryCode", string.Empty));
		if (code.Length == 0) code = regionCode();
		if (code.Length == 2) {
			PlayerPrefs.SetString("CountryCode", code);
		}
		print("CountryCode=" + code);
	}

	/// <summary>
	/// The code in upper case when it is two letters, else "".
	/// </summary>
	static string validCode(string code) {
		if (code == null) return string.Empty;
		code = code.Trim().ToUpperInvariant();
		if (code.Length != 2 || !char.IsLetter(code[0]) || !char.IsLetter(code[1])) return string.Empty;
		return code;
	}

	/// <summary>
	/// The region of the current culture, or "" when it has none ("IV" is the invariant region).
	/// </summary>
	static string regionCode() {
		string code;
		try {
			code = validCode(RegionInfo.CurrentRegion.TwoLetterISORegionName);
		} catch (System.Exception) {
			return string.Empty;
		}
		return (code == "IV") ? string.Empty : code;
	}

	/// <summary>
	/// The flag named by code (any case), or null when there is none.
	/// </summary>
	public Texture2D LoadFlag(string code) {
		code = validCode(code);
		if (code.Length == 0 || flags == null) return null;
		foreach (Texture2D flag in flags) {
			if (flag != null && flag.name.ToUpperInvariant() == code) {
				return flag;
			}
		}
		return null;
	}
}
