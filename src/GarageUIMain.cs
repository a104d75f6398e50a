/*
 * Drives the garage screen: buying cars, buying per-stat upgrades with the stored bucks balance,
 * and forwarding arrow and start clicks to the scene's existing buttons. Ownership of a car is a
 * PlayerPrefs entry keyed by login and car number that holds that car's price, and upgrade levels
 * are keyed by login, car and panel ID. Start loads the balance, auto-buys a free car and wires
 * the listeners. updateCar refreshes ownership and the buy and start controls, and updatePanels
 * reloads levels and prices.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;


using System.Collections.Generic;

public class GarageUIMain : MonoBehaviour
{

  public Button exitButton;
	public UpgradePanel[] upgradePanels;
	public Button[] colorButtons;
	public Button prevButton;
	public Button nextButton;
	public Text moneyText;
	public Button startButton;
	public Button buyButton;
  public Text carPriceText;

  [HideInInspector]
  public bool curCarOwned = false;
  [HideInInspector]
  public int curCarPrice;
  [HideInInspector]
  public int curCarNum = 1;

	public void Start()
	{
    phpLogin.curBeldatroBucks = PlayerPrefs.GetInt(phpLogin.formLogin + "-bucks", 0);
    
    curCarNum = btn_garage_Arrow2.curChosenNum;
    
    // A car counts as owned only when its stored value equals its current price; the default of -1
    // never matches.
    if ( PlayerPrefs.GetInt(phpLogin.formLogin + "-purchased-car" + curCarNum, -1) != Game.reqPriceCars[curCarNum - 1]) 
     //doesnt have car
   	{
      if (Game.reqPriceCars[curCarNum - 1] == 0)
      { //free car, buy automatically
        print("Auto-Purchasing Free carNum:" + curCarNum);
        curCarOwned = true;
        // curCarPrice has not been set yet and is 0, the same as this car's price, so the purchase
        // spends nothing and just writes the ownership record.
        buyCurCar();
      }
    }
    

    
    updateCar(curCarNum);

		//Add Button Handlers

		prevButton.onClick.AddListener(() =>
		{
      // SendMessage runs the arrow's handler right away, so btn_garage_Arrow2.curChosenNum already
      // holds the new car when updateCar reads it.
      GameObject.Find("screen_ArrowL").SendMessage("OnMouseUp");
      updateCar (btn_garage_Arrow2.curChosenNum);
		});

		nextButton.onClick.AddListener(() =>
		{
      GameObject.Find("screen_ArrowR").SendMessage("OnMouseUp");
      updateCar (btn_garage_Arrow2.curChosenNum);
		});

		startButton.onClick.AddListener(() =>
		{
      GameObject.Find("screen_Go").SendMessage("OnMouseUp");
		});

		InteropEventDispatcher.getInstance().UpgradeLevelChangeEvent += renderUpgradeChange;
		foreach (UpgradePanel panel in upgradePanels)
		{
		 // A per-iteration copy, so each listener keeps its own panel.
		 var tempPanel = panel;
			panel.plusButton.onClick.AddListener(() =>
			{
				plusClick(tempPanel);
			 
			});
		}
		updatePanels();

		buyButton.onClick.AddListener(buyClick);
    exitButton.onClick.AddListener(exitButtonClicked);

		moneyText.text = string.Empty + phpLogin.curBeldatroBucks;
	}

	private void updatePanels()
	{
		foreach (UpgradePanel panel in upgradePanels)
		{
      if (!Game.isSinglePlayer)
      { //single player only
        panel.gameObject.SetActive(false);
      }
      else
      {
        panel.gameObject.SetActive(true);

        string key = phpLogin.formLogin + "." + Game.chosenCarNum + "." + panel.ID;
 				int level = PlayerPrefs.GetInt(key, 0);
        panel.level = level;

        // Assigned after level, so this overrides the interactable state the level setter chose;
        // unowned cars can't be upgraded.
        panel.plusButton.interactable = curCarOwned;

        //disable if maxed out
        if (level + 1 > Game.maxUpgradeLevelPerStat)
        {
          panel.price = 0;
        }
        else
        {
          // Price grows by 50 per level: from level 0 the next step costs 100, from level 2 it
          // costs 200.
          panel.price = 50 + 50 * (level + 1);
        }
        
      }
		}
	}

  private void updateCar(int newCarNum)
   {
     curCarNum = newCarNum;
     curCarPrice = Game.reqPriceCars[curCarNum - 1];
    
     if ( PlayerPrefs.GetInt(phpLogin.formLogin + "-purchased-car" + curCarNum, -1) == Game.reqPriceCars[curCarNum - 1])
     { //loaded Purchased car from PlayerPrefs
      curCarOwned = true;
     }else{
      curCarOwned = false;
     }
     
     if(curCarOwned){ //player owns the current chosen car
       buyButton.gameObject.SetActive(false);
       startButton.gameObject.SetActive(true);
       carPriceText.gameObject.SetActive(false);
     }else{  //player doesnt own car yet
       buyButton.gameObject.SetActive(true);
       startButton.gameObject.SetActive(false);
       carPriceText.gameObject.SetActive(true);
       carPriceText.text = curCarPrice + "$";
     }
     
		updatePanels();
	 }

  private void exitButtonClicked()
  {
    print("GarageUIMain > exitButtonClicked()");
    Application.LoadLevel("Splash");
  }

	private void buyClick()
	{
    if (curCarPrice <= phpLogin.curBeldatroBucks)
    {
      buyCurCar();
    }
		else
		{
			// Coroutines started by name can be stopped by name, so a repeated failure restarts
			// the flash instead of running two at once.
			StopCoroutine("moneyRedFlash");
			StartCoroutine("moneyRedFlash");
		}
	}

  private void buyCurCar(){
    spendBucks(curCarPrice);
    updateCar(curCarNum);
  }

  private void spendBucks(int amount)
  {
    phpLogin.curBeldatroBucks -= amount;
    PlayerPrefs.SetInt(phpLogin.formLogin + "-bucks", phpLogin.curBeldatroBucks);
    moneyText.text = string.Empty + phpLogin.curBeldatroBucks;
    PlayerPrefs.SetInt(phpLogin.formLogin + "-purchased-car" + curCarNum, Game.reqPriceCars[curCarNum - 1]);

  }

	private void plusClick(UpgradePanel panel)
  {
    
    // This first test uses the displayed price, which reads as 0 on a maxed panel; the real price
    // and the level cap are checked again below.
    if ((phpLogin.curBeldatroBucks - panel.price) >= 0)
    {//player has money

      string key = phpLogin.formLogin + "." + Game.chosenCarNum + "." + panel.ID;
      int level = PlayerPrefs.GetInt(key) + 1;
      // Example: stored level 2 gives level 3 at 200; with 250 bucks it is saved, 50 remain, and
      // the panel shows 250 for the next step unless 4 exceeds the cap.
      int price = 50 + 50 * level;

      if((phpLogin.curBeldatroBucks >= price) && (level <= Game.maxUpgradeLevelPerStat)  ){
        PlayerPrefs.SetInt(key, level);
        spendBucks(price);
        panel.level = level;

        if(level + 1 > Game.maxUpgradeLevelPerStat){
          panel.price = 0;
        }else{
          panel.price = 50 + 50 * (level+1);
        }
      }

    }
    else
    {//player doesnt have money
      
      StopCoroutine("moneyRedFlash");
      StartCoroutine("moneyRedFlash");
    }
  }

  /// <summary>
  /// Alternates the balance text between red and white three times, 0.1 seconds apart, ending on
  /// white.
  /// </summary>
  IEnumerator moneyRedFlash()
  {
    moneyText.color = new Color(255, 0, 0, 255);
    yield return new WaitForSeconds(.1f);
    moneyText.color = new Color(255, 255, 255, 255);
    yield return new WaitForSeconds(.1f);
    moneyText.color = new Color(255, 0, 0, 255);
    yield return new WaitForSeconds(.1f);
    moneyText.color = new Color(255, 255, 255, 255);
    yield return new WaitForSeconds(.1f);
    moneyText.color = new Color(255, 0, 0, 255);
    yield return new WaitForSeconds(.1f);
    moneyText.color = new Color(255, 255, 255, 255);
  }

	private void renderUpgradeChange(int[] levels, int[] prices)
	{
		// levels and prices are read by panel index, so each must have at least as many entries as
		// upgradePanels.
		for (int i = 0; i < upgradePanels.Length; i++)
		{
			upgradePanels[i].level = levels[i];
			upgradePanels[i].price = prices[i];
		}
	}

}
