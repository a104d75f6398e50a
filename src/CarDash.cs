/*
 * Drives the dashboard UI for the local player's car: current speed, record speed and a turbo
 * gauge. The turbo gauge is drawn by sliding the TurboBubbles rect vertically from its starting
 * offsets. Start finds the child UI elements by name. Update binds to a car as soon as the local
 * player drives one.
 */
using UnityEngine;
using UnityEngine.UI;
public class CarDash : MonoBehaviour
{
    Game g;
    mgCar car;
    bool inited;
    Text curSpeedTxt;
    Text recordSpeedTxt;
    RectTransform turboBubblesRT;
    Vector2 offsetMin;
    Vector2 offsetMax;
    void Start()
    {
        g = FindObjectOfType(typeof(Game)) as Game;
        curSpeedTxt = transform.FindChild("Speedometer").FindChild("CurSpeedTxt").GetComponent<Text>();
        recordSpeedTxt = transform.FindChild("Speedometer").FindChild("RecordSpeedTxt").GetComponent<Text>();
        turboBubblesRT = transform.FindChild("TurboBubbles").GetComponent<RectTransform>();
        offsetMin = turboBubblesRT.offsetMin;
        offsetMax = turboBubblesRT.offsetMax;
    }
    void Update()
    {
        // temporary kludge in using CarDash with Barge Turrets
        if(!inited) {
            // Nothing is drawn until the local player is driving a car.
            if(g.player != null && g.player.drivingCar != null) {
                car = g.player.drivingCar;
                // The binding is made once, so a later change of car is not picked up.
                inited = true;
            } else {
                return;
            }
        }
        curSpeedTxt.text = ""+Mathf.FloorToInt(car.curSpeed);
        recordSpeedTxt.text = ""+Mathf.FloorToInt(car.recordSpeed);
        // Both offsets shift by the same amount, so the rect moves without resizing: juice 100
        // leaves it in place, and juice 0 drops it by 200.
        turboBubblesRT.offsetMin =
            new Vector2(offsetMin.x, offsetMin.y + ((car.turboJuice * 2) - 200));
        turboBubblesRT.offsetMax =
            new Vector2(offsetMax.x, offsetMax.y + ((car.turboJuice * 2) - 200));
    }
}
