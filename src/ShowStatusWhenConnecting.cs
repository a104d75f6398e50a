using UnityEngine;

public class ShowStatusWhenConnecting : MonoBehaviour
{
    public GUISkin Skin;

    void OnGUI()
    {
        if (Game.dbNetOff) return;
        if (Skin != null)
        {
            GUI.skin = Skin;
        }
        float width = 400;
        float height = 100;

        Rect rect = new Rect((Screen.width-width)/2, (Screen.height-height)/2, width, height);
        GUILayout.BeginArea(rect, GUI.skin.box);
        // The skin in use needs at least one custom style for index 0.
        GUILayout.Label("Connecting"+GetConnectingDots(),GUI.skin.customStyles[0]);
        GUILayout.Label("Status: "+ PhotonNetwork.connectionStateDetailed);
        GUILayout.EndArea();
        // Once joined, the component disables itself and stops drawing the box. Nothing here turns
        // it back on.
        if (PhotonNetwork.connectionStateDetailed == PeerState.Joined) {//wykrywa czy gracz jest polaczony z serwerem, jak tak to nie pokazuje skryptu
            enabled = false;
        }
    }

    private string GetConnectingDots()
    {
        string a = string.Empty;
        // The value runs from 0 to 3 and steps every third of a second. At 1.0 s it is 3 dots, and
        // at 1.5 s it is 0.
        int t = Mathf.FloorToInt(Time.timeSinceLevelLoad*3%4);
        for (int i=0; i<t; i++)
        {
            a += " .";//to je metoda dla plus rowne, ktora mowi ze wartosc A powinna byc rowna sobie plus nowemu napisowi
        }
        return a;
    }
}
