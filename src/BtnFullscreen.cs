/*
 * Texture-swapping button that switches the game to fullscreen at the desktop's current resolution
 * and hides itself whenever the screen is already fullscreen. Start caches the Game object and
 * sets the idle texture. The mouse events swap textures, and Update works out the button's
 * visibility again every frame.
 */
using UnityEngine;

class BtnFullscreen : MonoBehaviour
{
    Game g;

    public Texture btnTexture;
    public Texture btnTextureOV;

    public bool isFPS;

    void Start()
    {
        GetComponent<Renderer>().material.mainTexture = btnTexture;
        g = FindObjectOfType(typeof(Game)) as Game;
    }

    void OnMouseEnter()
    {
        GetComponent<Renderer>().material.mainTexture = btnTextureOV;
    }

    void OnMouseExit()
    {
        GetComponent<Renderer>().material.mainTexture = btnTexture;
    }

    void Update()
    {
        // With isFPS set, the button appears only while the main menu is visible and the game is
        // windowed.
        if (isFPS)
        {
            if (MainMenuScreen.isVisible)
            {
                gameObject.GetComponent<Renderer>().enabled = (!Screen.fullScreen);
            }
            else
            {
                gameObject.GetComponent<Renderer>().enabled = false;
            }
        }
        else
        {
            gameObject.GetComponent<Renderer>().enabled = (!Screen.fullScreen);
        }

    }

    void OnMouseUp()
    {
        GetComponent<Renderer>().material.mainTexture = btnTexture;
        print("Set Resolution  " +
            Screen.currentResolution.width + ":" + 
             Screen.currentResolution.height);
        Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
    }
}
