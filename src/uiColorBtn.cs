/*
 * Applies the chosen car colour to the scene's car and saves it per login and car type.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiColorBtn : MonoBehaviour {
	public int colorID;
	Button btn;
	bool inited = false;

	// Use this for initialization
	void Start () {
		btn = GetComponent<Button>();
		btn.onClick.AddListener(()=>clicked() );
	}
	void Update(){
		if(!inited)init();
	}
	void init(){
	}

	void clicked(){
		// colorID is 1-based, so ID 1 picks index 0.
		MainMenu.carColorChoice = MainMenu.carColorChoices[colorID-1];
		mgCar car = FindObjectOfType(typeof(mgCar)) as mgCar;
		car.assignColor( MainMenu.carColorChoice );
		print("car.carTypeNum="+car.carTypeNum);
		// The key joins the login, "-carColor" and the car type number.
		PlayerPrefs.SetInt(phpLogin.formLogin+"-carColor"+car.carTypeNum,colorID);
		print("SetInt:"+phpLogin.formLogin+"-carColor"+car.carTypeNum+" = "+colorID);
	}
}
