/*
 * Base for menu panels; setCPanel calls the virtual Init whenever a panel is shown.
 */
using UnityEngine;

public class MenuPanelBase : MonoBehaviour {
	public virtual void Init () {
	}
}
