/*
 * Drives the logo scene: Start initializes the shared DPCommon instance and loads player data, and
 * Update reveals and animates the logo after a 0.2 second delay. A click handler on
 * NextSceneFilter that calls GameStart is attached only when the player has already agreed.
 * GameStart reads the player loaded in Start, so it must run after Start. GameStart may reset
 * agreement when a forced terms update is newer than the saved agree date, then picks Home, Kiyaku
 * or Confirm. The Escape key shows a toast, and OnDestroy cleans up the DPCommon instance.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;


public class GarvetraLogoController : MonoBehaviour {

    private DPCommon dpcommon;
    private PlayerData player;
    private float time = 0;
    private bool firstFlag = true;

    void Awake () {
        Debug.Log ("awake GarvetraLogoController.");

        this.dpcommon = DPCommon.getInstance ();

    }

    // Use this for initialization
    void Start () {
        Debug.Log ("start GarvetraLogoController.");

        try {

            this.dpcommon.initialize (true);

            LoadData ();
            
            // Without prior agreement this code adds no click route, so NextSceneFilter does
            // nothing here.
            if (player.agreeFlag) {
                EventTrigger eventTrigger = GameObject.Find ("NextSceneFilter").GetComponent<EventTrigger> ();
                EventTrigger.Entry entry = new EventTrigger.Entry ();
                entry.eventID = EventTriggerType.PointerClick;
                entry.callback.AddListener((eventData) => GameStart((PointerEventData)eventData) );
                eventTrigger.triggers.Add (entry);
            }

            
        } catch (System.Exception e) {
            // The handler is enabled before the exception is rethrown, so Start still fails.
            this.dpcommon.EnableExceptionHandler ();
            throw e;
        }
    }


    private void LoadData () {
        this.player = DataManager.getPlayerData (true);
    }

    void Update() {
        // firstFlag makes the reveal run once, because time adds up frame deltas until it reaches
        // 0.2 seconds (about 12 frames at 60 fps).
        if (firstFlag) {
            time += Time.deltaTime;
            if (time >= 0.2f) {
            	  firstFlag = false;
            	  Transform bgTra = this.transform.Find("UI.GarvetraLogo/bg/garvetra");
                GameObject bgGameObj = bgTra.gameObject;
            	  Animator garvetraAnim = bgGameObj.GetComponent<Animator>();
                bgGameObj.SetActive(true);
                garvetraAnim.SetInteger("state", 1);
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape) == true) {
            string text = MultiTextManager.GetText("cmnkey93");
            this.dpcommon.ShowToast(text);
        }
    }

    public void GameStart (PointerEventData eventData = null) {

        NewsInfo newsInfo = DPCommon.GetNewsInfo();
        if (null != newsInfo && this.player.agreeFlag && newsInfo.IsKiyakuForceUpdate()) {
            DateTime kiyakuForceUpdateDate = newsInfo.GetKiyakuUpdateDate();
            DateTime agreeDate = this.player.GetAgreeDate();
            // 更新日時＞同意日時を比較して、前回同意したユーザーから同意をやり直す対象かを判定
            if(kiyakuForceUpdateDate > agreeDate) {
                // Both flags are cleared and saved, so the check below no longer routes this
                // player to Home.
                this.player.agreeFlag = false;
                this.player.privacyAgreeFlag = false;
                DataManager.SaveData<PlayerData>(this.player);
                DPCommon.showReagreePopupFlg = true;
            }
        }

        if (this.player.agreeFlag && this.player.privacyAgreeFlag) {
            SingletonMonoBehaviour<SceneNavigator>.Instance.Change("Home", 1.0f);
        } else {
            // A Japan or other region goes straight to Kiyaku, and any other region value goes to
            // Confirm first.
            if ((ConfirmController.REGION_JAPAN == this.player.countryRegion) || (ConfirmController.REGION_OTHER == this.player.countryRegion)) {

                SingletonMonoBehaviour<SceneNavigator>.Instance.Change("Kiyaku", 1.0f);
            } else {

                SingletonMonoBehaviour<SceneNavigator>.Instance.Change("Confirm", 1.0f);
            }
        }
    }

    // Destroy
    void OnDestroy () {
        Debug.Log ("Destroy Controller.");
        this.dpcommon.CleanUp ();
    }
}
