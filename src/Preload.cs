/*
 * Plays a logo intro when the active scene is named "Preload", then streams a target level, shows
 * its download percentage in a GUI text and loads it once it can be loaded. Awake caches
 * references, hides the background and logo in that scene and sets showingLogoIntro. Start
 * launches the StartAnim coroutine, which runs the intro and clears showingLogoIntro when it ends.
 * Update does nothing until that flag is false. After that it picks the level by name when
 * preloadLevelName is non-empty, otherwise by preloadLevelNum plus Game.offsetLevelNum.
 */
using UnityEngine;
using System.Collections;

class Preload : MonoBehaviour {
    public int preloadLevelNum;
    public string preloadLevelName = "";
    public bool runAutomatically;
    public GameObject bgImg, logoIntro;
    /// <summary>
    /// Gates Update: while true, no progress is shown and no level is loaded.
    /// </summary>
    bool showingLogoIntro;
    float percLoaded;
    /// <summary>
    /// Static, and switched off in Awake when Game.gameVersion is "test".
    /// </summary>
    private static bool sitelockEnabled = false;
    public static string sponsor = Game.sponsor;
    Game g;
    [HideInInspector]
    public GUIText progText;
    [HideInInspector]
    public bool readyToRun;

    void Awake() {
        g = (Game)FindObjectOfType(typeof(Game));

        if (Game.gameVersion == "test") {
            sitelockEnabled = false;
        }

        // webplayer file URL lock
        if (sitelockEnabled) {
            // Only web player builds are checked: if the page URL starts with neither allowed
            // prefix, another page is opened and the application quits.
            if ((Application.isWebPlayer == true) &&
                (Application.absoluteURL.Substring(0, 23) != "http://quadaria.com") &&
                (Application.absoluteURL.Substring(0, 20) != "http://203.0.113.126")
                ) {

                Application.OpenURL("http://quadaria.com");
                Application.Quit();
            }
        }

        // progText stays null when no object is named progText, yet Update writes to it whenever
        // runAutomatically is set.
        if (GameObject.Find("progText")) {
            progText = GameObject.Find("progText").GetComponent<GUIText>();
        }

        // In the Preload scene the background and logo stay hidden until the intro finishes; other
        // scenes skip the intro entirely.
        if (Application.loadedLevelName == "Preload") {
            showingLogoIntro = true;
            if (bgImg) bgImg.GetComponent<Renderer>().enabled = false;
            if (logoIntro) logoIntro.active = false;
        }
        else {
            showingLogoIntro = false;
        }
    }

    void Start() {
        StartCoroutine(StartAnim());
    }

    IEnumerator StartAnim() {
        // Outside the Preload scene the coroutine ends at once and showingLogoIntro was already
        // false.
        if (Application.loadedLevelName == "Preload") {
            if (Camera.main.transform.FindChild("prelogo")) {
                (Camera.main.gameObject.GetComponent("GlowEffect") as Behaviour).enabled = false;
                (Camera.main.gameObject.GetComponent("NoiseEffect") as Behaviour).enabled = false;
                // WaitForSeconds counts scaled time, so at timeScale 0.01 the 0.03 s wait lasts
                // about 3 real seconds with the sunlight off.
                Time.timeScale = 0.01f;
                GameObject.Find("Sunlight").GetComponent<Light>().enabled = false;
                yield return new WaitForSeconds(0.03f);
                GameObject.Find("Sunlight").GetComponent<Light>().enabled = true;
                Camera.main.transform.FindChild("prelogo").gameObject.active = false;
            }
            (Camera.main.gameObject.GetComponent("GlowEffect") as Behaviour).enabled = true;
            (Camera.main.gameObject.GetComponent("NoiseEffect") as Behaviour).enabled = true;
            // At timeScale 2 every later wait runs twice as fast; the 6 s logo wait lasts about 3
            // real seconds.
            Time.timeScale = 2;

            // Polls every 0.1 scaled seconds (0.05 s real) until the mgMarsCamOrbit on this object
            // reports readyForLogo, so that component must exist here.
            while (!GetComponent<mgMarsCamOrbit>().readyForLogo) {
                yield return new WaitForSeconds(0.1f);
            }

            logoIntro.active = true;
            // For two specific sponsor values the logo's collider is turned off.
            if (sponsor == "obrarex.com" || sponsor == "solvovex.com") {
                logoIntro.GetComponent<Collider>().enabled = false;
            }

            yield return new WaitForSeconds(6);
            Time.timeScale = 1;
            (GetComponent("GlowEffect") as Behaviour).enabled = false;
            (GetComponent("NoiseEffect") as Behaviour).enabled = false;
            GetComponent<mgMarsCamOrbit>().flare.active = false;
            // Clearing the flag lets Update start reporting progress and loading.
            showingLogoIntro = false;
            if (bgImg) bgImg.GetComponent<Renderer>().enabled = true;
        }
    }

    void Update() {
        if (showingLogoIntro) return;


        if (preloadLevelName.Length > 0) {
            if (runAutomatically) {
                // Stream progress runs from 0 to 1: 0.437 becomes 43.7 and is shown as "43%";
                // exactly 1 shows "100%".
                if (Application.GetStreamProgressForLevel(preloadLevelName) != 1) {
                    percLoaded = Application.GetStreamProgressForLevel(preloadLevelName) * 100;
                    progText.text = (Mathf.Floor(percLoaded)) + "%";
                }
                else {
                    progText.text = "100%";
                }
            }

            if (Application.CanStreamedLevelBeLoaded(preloadLevelName)) {
                readyToRun = true;
                print(preloadLevelName + " is readyToRun");
                if (runAutomatically) {
                    Application.LoadLevel(preloadLevelName);
                }
            }
        }
        else {
            if (runAutomatically) {
                // The level index is offset, e.g. preloadLevelNum 2 with Game.offsetLevelNum 1
                // streams build index 3.
                if (Application.GetStreamProgressForLevel(preloadLevelNum + Game.offsetLevelNum) != 1) {
                    percLoaded = Application.GetStreamProgressForLevel(preloadLevelNum + Game.offsetLevelNum) * 100;
                    progText.text = (Mathf.Floor(percLoaded)) + "%";
                }
                else {
                    progText.text = "100%";
                }
            }

            // Check if the level has been streamed in and is ready to load
            if (Application.CanStreamedLevelBeLoaded(preloadLevelNum + Game.offsetLevelNum)) {
                readyToRun = true;

                if (runAutomatically) {
                    Application.LoadLevel(preloadLevelNum + Game.offsetLevelNum);
                }
            }
        }
    }
}
