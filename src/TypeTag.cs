using UnityEngine;

/// <summary>
/// Kind of vehicle a spawn point holds; CarManager spawns its second prefab for "jet" and the first
/// for anything else.
/// </summary>
public class TypeTag : MonoBehaviour {
	public string ttag = "car";
}
