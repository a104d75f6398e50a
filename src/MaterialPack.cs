/*
 * Only holds a public materials array; it has no behaviour of its own.
 */
using UnityEngine;

public class MaterialPack : MonoBehaviour {
	public Material[] materials;
}
