/*
 * Runs the startup step: Start initializes DPCommon and launches a coroutine that stores a
 * language preference from the system language and then checks the OS major version. If the
 * version is below 5, a warning popup is shown and GarvetraLogo is reached only through its
 * callback. Otherwise the scene loads at once. showWarnPopup carries the result of the check to
 * that choice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PrepareController : MonoBehaviour {
    private DPCommon dpcommon;

    private bool showWarnPopup = false;

    void Awake () {

        Debug.Log ("awake PrepareController.");

        Application.targetFrameRate = 60;
        this.dpcommon = DPCommon.getInstance ();
    }

    // Use this for initialization
    void Start () {
        Debug.Log ("start PrepareController.");
        try {
            this.dpcommon.initialize (true);
            StartCoroutine (this.PrepareProcess ());
        } catch (System.Exception exception) {
            this.dpcommon.EnableExceptionHandler ();
            throw exception;
        }

    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape) == true) {
            string text = MultiTextManager.GetText("cmnkey93");
            this.dpcommon.ShowToast(text);
        }
    }

    private void CheckOsVersion()
    {
        int osVersion = DPCommon.GetOSMajorVersion();
        Debug.Log("OS MajorVersion - BBBB: " + osVersion);
        // A reported major version of 4 shows the warning, while 5 or higher does not.
        if (osVersion < 5) {
            DisplayWarnPopup();
        }
    }

    private void DisplayWarnPopup()
    {
        showWarnPopup = true;
        string kanji = "<color=#ff0000>" + MultiTextManager.GetText("cmnkey12") + "</color>";
        string msg = MultiTextManager.GetText("ppkey01");
        // Passing callback means the scene changes only after the popup is answered.
        this.dpcommon.ShowPopupYes(kanji + "\n" + msg, false, this.callback);
    }

    public void callback() {
        SingletonMonoBehaviour<SceneNavigator>.Instance.Change("GarvetraLogo", 0.5f);
    }

    public IEnumerator PrepareProcess () {
        Debug.Log ("PrepareProcess start");

        // Only a Japanese system language is stored as Japanese, and every other language is
        // stored as English.
        if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            PlayerPrefs.SetString("key.dpc.language", "Japanese");
        }
        else
        {
            PlayerPrefs.SetString("key.dpc.language", "English");
        }

        // This waits one frame before the version check and scene load.
        yield return null;

        CheckOsVersion();
        if (!showWarnPopup) {
            SceneManager.LoadScene ("GarvetraLogo");
        }
        
        Debug.Log ("PrepareProcess end");

    }

    // Destroy
    void OnDestroy () {
        Debug.Log ("Destroy Controller.");
        this.dpcommon.CleanUp ();
    }
}
