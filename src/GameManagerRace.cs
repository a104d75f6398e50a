/*
 * Race-mode game manager that adds nothing to GameManager beyond calling its base constructor.
 */
using UnityEngine;
using Photon;
using UnityEngine.UI;

public class GameManagerRace : GameManager {

	public GameManagerRace () : base () {
	}
}
