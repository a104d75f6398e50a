using UnityEngine;

/// <summary>
/// Marks a planet map: its presence turns off gravity (Game), the camera's ground height (CarCam)
/// and the cars' upright assist (mgCar).
/// </summary>
public class mgPlanet : MonoBehaviour {
}
