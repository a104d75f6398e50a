// Stand-in for the NoiseEffect image effect (Unity standard assets, not here): a camera component that is only switched on and off.
using UnityEngine;

public class NoiseEffect : MonoBehaviour {
}
