using UnityEngine;

/// <summary>
/// First person motor; only held as the type of the weapon animations' motor field.
/// </summary>
public class FPScontroller : MonoBehaviour {
}
