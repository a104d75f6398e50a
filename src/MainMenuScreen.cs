/*
 * Holds one static visibility flag, false by default, that BtnFullscreen reads.
 */
using UnityEngine;

class MainMenuScreen : MonoBehaviour
{

	static public bool isVisible = false;

}
