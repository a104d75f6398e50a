/*
 * UI block for one upgradeable stat. The level property clamps the value, lights the level pips
 * and sets whether the plus button works, and price mirrors the price label.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradePanel : MonoBehaviour
{
	public Text nameText;
	public Text priceText;

	public Image[] upgradeLevels;

	public Button plusButton;

	public int ID;

	private int _level;

	public string panelName
	{
		set { nameText.text = value; }
  get { return nameText.text; }

	}

	public int level
	{
		get { return _level; }
		// Clamps to 0..Game.maxUpgradeLevelPerStat; with the max of 8, setting 9 stores 8.
		set
		{
			if (value < 0)
			{
				value = 0;
			}
			else if (value >  Game.maxUpgradeLevelPerStat)
			{
				value =  Game.maxUpgradeLevelPerStat;
			}

			_level = value;

			if (_level >=  Game.maxUpgradeLevelPerStat)
			{
				plusButton.interactable = false;
			}
			else
			{
				plusButton.interactable = true;
			}

			// All pips are cleared, then the first _level are made opaque; level 3 lights indexes
			// 0 to 2, so upgradeLevels needs at least Game.maxUpgradeLevelPerStat entries.
			foreach (Image image in upgradeLevels)
			{
				image.color = new Color(255, 255, 255, 0);
			}
			for (int i = 0; i <= _level - 1; i++)
			{
				upgradeLevels[i].color = new Color(255, 255, 255, 255);
			}
		}
	}

	public int price
	{
    get
    {
      if (priceText.text == string.Empty)
      {
        return 0;
      }
      return int.Parse(priceText.text);
    }
		set
		{
			// This reads _level, so level must be set before price; at the cap the label is
			// blanked, which the getter reads back as 0.
			if (_level >=  Game.maxUpgradeLevelPerStat)
			{
				priceText.text = string.Empty;
			}
			else
			{
				priceText.text = value.ToString();
			}
		}
	}

}
