/*
 * Menu panel that wires its back button to return to the main panel. It also gives each save-slot
 * button a click handler that carries that slot's position in saveSlots.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadPanel : MenuPanelBase
{
    public MainMenuControler mainRef;
    public Button backBtn;
    
    public Button[] saveSlots;

    // Use this for initialization
    void Start()
    {
        backBtn.onClick.AddListener(doBackClick);

        for (int i = 0; i < saveSlots.Length; i += 1)
        {
            Button b = saveSlots[i];
            // A per-iteration copy: a C# for loop shares one variable across iterations. Capturing
            // i directly would make every handler see saveSlots.Length.
            int tempI = i;
            b.onClick.AddListener(() => { slotClicked(tempI); });
        }
    }

    public void slotClicked(int index)
    {
        Button button = saveSlots[index];

        // Reads the text of the child named raceField and returns early unless it equals the fixed
        // string.
        if (button.transform.FindChild("raceField").GetComponent<Text>().text != "Gol")
        {
            return;
        }
    }

    

    public override void Init()
    {
        Debug.Log("LoadPanel>Init()");
    }

    void doBackClick()
    {
        mainRef.setCPanel(mainRef.mainPanel);
    }
}
