using UnityEngine;

/// <summary>
/// The finish line trigger: when the local player's car enters it, that car's NetCar runs rankWon
/// (once), which hands out the finishing rank.
/// </summary>
public class FinishBox : MonoBehaviour {
	private Game g;
	private bool crossed;

	void Start() {
		g = FindObjectOfType(typeof(Game)) as Game;
		if (g != null && g.finishBox == null) {
			g.finishBox = this;
		}
	}

	void OnTriggerEnter(Collider col) {
		if (crossed || g == null || g.player == null) return;

		mgCar car = col.transform.root.GetComponent<mgCar>();
		if (car == null || car != g.player.drivingCar || car.netcar == null) return;

		crossed = true;
		print("FinishBox: " + car.name + " crossed the finish line");
		car.netcar.SendMessage("rankWon");
	}
}
