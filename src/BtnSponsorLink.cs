/*
 * Hover-highlighted button that opens a sponsor site in the browser when clicked. Awake takes the
 * host from Preload.sponsor when one is set, and then removes the button outside the menu levels.
 * Start and the mouse handlers swap textures, or tint the material when no hover texture is
 * assigned.
 */
using UnityEngine;

class BtnSponsorLink : MonoBehaviour
{
    Game g;

    public Texture btnTexture;
    public Texture btnTextureOV;

    public string levelToLoad;

    public AudioClip soundhover;
    public AudioClip beep;

    public bool QuitButton;

    private string parentSiteURL = "portal.example";

    bool isEnabled = true;

		public float br = 0.5f;

    void Awake()
    {
        Screen.lockCursor = false;
        Cursor.visible = true;

        if (Preload.sponsor.Length > 0)
        {
            parentSiteURL = Preload.sponsor;

            // Levels with an index above Game.offsetLevelNum drop the button, but only when a
            // sponsor host was supplied.
            if (Application.loadedLevel > Game.offsetLevelNum)
            {
                Destroy(this.gameObject);
            }
        }
    }

    void Start()
    {
        if (btnTexture)
        {
            GetComponent<Renderer>().material.mainTexture = btnTexture;
        }

        g = FindObjectOfType(typeof(Game)) as Game;

        if (!btnTextureOV)
        {
            // Without a hover texture the idle state is a gray tint of br on each channel, 0.5 by
            // default, and hovering raises it to white.
            GetComponent<Renderer>().material.color = new Color(br, br, br);
        }
    }

    void OnMouseEnter()
    {
        if (!isEnabled)
        {
            return;
        }

        if (soundhover != null)
        {
            GetComponent<AudioSource>().PlayOneShot(soundhover);
        }

        if (btnTextureOV)
        {
            GetComponent<Renderer>().material.mainTexture = btnTextureOV;
        }
        else
        {
            GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f);
        }
    }

    void OnMouseExit()
    {
        if (btnTexture)
        {
            GetComponent<Renderer>().material.mainTexture = btnTexture;
        }

        if (!btnTextureOV)
        {
            GetComponent<Renderer>().material.color = new Color(br, br, br);
        }
    }

    void OnMouseUp()
    {
        if (!isEnabled)
        {
            return;
        }

        // Clicks are ignored while the game is in race mode.
        if (g != null && g.mode == "race")
        {
            return;
        }

        GetComponent<AudioSource>().PlayOneShot(beep);

        if (btnTexture)
        {
            GetComponent<Renderer>().material.mainTexture = btnTexture;
        }

        // Backslashes are doubled first and single quotes escaped after, so the host can sit
        // inside the single-quoted JavaScript literal below; in the other order the backslashes
        // added for quotes would be doubled too.
        string safeURL = parentSiteURL.Replace("\\", "\\\\").Replace("'", "\\'");
        Application.ExternalEval("window.open('http://" + safeURL + "', '_top');");
        Application.OpenURL("http://" + parentSiteURL);
    }
}
