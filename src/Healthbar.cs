using UnityEngine;

/// <summary>
/// Sits on a car's HealthBar object; mgCar reads scaleCoef to grow the bar with camera distance.
/// </summary>
public class Healthbar : MonoBehaviour {
	public float scaleCoef = 1f;
}
