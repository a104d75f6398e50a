/*
 * Makes the start button pick the SoccerCow map, have the main menu load it, then hide this splash
 * screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class SplashCanvas : MonoBehaviour {
    MainMenu mainMenu;
    public Button startBtn;

    void Start () {
		mainMenu = FindObjectOfType (typeof(MainMenu)) as MainMenu;

        startBtn.onClick.AddListener(() => {
            Game.chosenMapName = "SoccerCow";
            mainMenu.loadChosenMap();//laduje mapke
            this.gameObject.SetActive(false);
        });
	}
	

}
