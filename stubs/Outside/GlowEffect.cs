// Stand-in for the GlowEffect image effect (Unity standard assets, not here): a camera component that is only switched on and off.
using UnityEngine;

public class GlowEffect : MonoBehaviour {
}
