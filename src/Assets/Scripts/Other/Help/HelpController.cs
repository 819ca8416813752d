/*
 * Drives the help screen: Awake gives the two ad listeners help-specific names and shows the ad
 * panel, and Start then loads player data, initializes the shared DPCommon and wires four menu
 * buttons with localized labels. Most button handlers play a sound and change scene through
 * SceneNavigator with a 0.3 second transition. The review button instead sets the player's
 * reviewFlag, saves it and requests a review. Start and most handlers enable DPCommon's exception
 * handler before rethrowing, and OnDestroy calls CleanUp to pair with the initialize call in
 * Start.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// ヘルプ画面 Controller
/// </summary>
public class HelpController : MonoBehaviour
{
    DPCommon dpcommon;
    ReviewPopupController review;

    /// <summary>
    /// Set by LoadData in Start before any button is wired, so PushReviewAction always has a player
    /// to write reviewFlag to.
    /// </summary>
    PlayerData player;

    /// <summary>
    /// 初期化する前に呼ばれる処理（1度のみ）
    /// </summary>
    void Awake()
    {
        Debug.Log("awake HelpController.");

        //DPCommon参照
        dpcommon = DPCommon.getInstance();

        // Both listeners are reached by child path under this object, so Ichioshi, UI.AD and
        // panel.Bg must exist in the scene hierarchy; a missing child makes Find return null and
        // the .gameObject access throws here.
        UnityApplilinkListener listener = transform.Find ("Ichioshi").gameObject.GetComponent<UnityApplilinkListener> ();
        listener.adName = "ichioshi_help";

        UnityApplilinkListener listener2 = transform.Find ("UI.AD").Find ("panel.Bg").gameObject.GetComponent<UnityApplilinkListener> ();
        listener2.adName = "banner_help";
        // The panel is activated only after its listener has been given its adName.
        transform.Find ("UI.AD").gameObject.SetActive (true);

    }


    /// <summary>
    /// 1回目のUpdateが呼ばれる前に実行される処理
    /// </summary>
    void Start()
    {
        Debug.Log("start HelpController.");

        try{

            // Runs first so that player is set before InitUI attaches PushReviewAction, which
            // writes to it.
            LoadData();

            //初期化処理
            dpcommon.initialize(true);

            //UIコントロール
            InitUI();

        }catch(Exception e){

            //例外発生時のアプリの画面制御(アプリを遷移不可能にする)
            dpcommon.EnableExceptionHandler();
            // throw e rethrows the same exception object but resets its stack trace to this line.
            throw e;

        }
    }

    /// <summary>
    /// Load Data
    /// </summary>
    void LoadData(){
        player = DataManager.getPlayerData(true);
    }


    /// <summary>
    /// Update
    /// </summary>
    void Update(){
        // Escape, which Unity also reports for the Android back key, loads Home directly with
        // SceneManager and skips the 0.3 second SceneNavigator transition that the back button
        // uses.
        if(Input.GetKeyDown(KeyCode.Escape)){
            soundManager.instance.Play("SE_CANCEL");
            SceneManager.LoadScene("Home");

        }
    }

    /// <summary>
    /// UIコントロール
    /// </summary>
    void InitUI(){

        //戻るボタンの押下イベント
        Button button1 = GameObject.Find ("button.back").GetComponent<Button> ();
        button1.onClick.AddListener (PushBackButton);

        //Flame表示用タイトル
        Text title_text = GameObject.Find("tittle").transform.Find("Text").gameObject.GetComponent<Text>();
        title_text.text=MultiTextManager.GetText("hpkey01");

        //ボタンイベント
        Button button2 = GameObject.Find ("button.howtoplay").GetComponent<Button> ();
        button2.onClick.AddListener (GoToHowtoplayButton);
        Text text2 = button2.transform.Find ("howtoplay").gameObject.GetComponent<Text> ();
        text2.text = MultiTextManager.GetText("hpkey21");
        // For English, each button label is set to font size 40; other languages keep the size set
        // in the scene.
        if(dpcommon.dpcLanguage.Equals("English")){
            text2.fontSize = 40;
        }

        //tutorialボタンイベント
        Button button3 = GameObject.Find ("button.tutorial").GetComponent<Button> ();
        button3.onClick.AddListener (StartTutorial);
        Text text3 = button3.transform.Find ("tutorial").gameObject.GetComponent<Text> ();
        text3.text=MultiTextManager.GetText("hpkey22");
        if(dpcommon.dpcLanguage.Equals("English")){
            text3.fontSize = 40;
        }

        //法律関連の表記イベント
        Button button4 = GameObject.Find ("button.leagal").GetComponent<Button> ();
        button4.onClick.AddListener (GoToOtherButton);
        Text text4 = button4.transform.Find ("leagal").gameObject.GetComponent<Text> ();
        text4.text=MultiTextManager.GetText("hpkey23");
        if(dpcommon.dpcLanguage.Equals("English")){
            text4.fontSize = 40;
        }

        //レビュー依頼イベント
        Button button5 = GameObject.Find ("button.reviews").GetComponent<Button> ();
        button5.onClick.AddListener (PushReviewAction);
        Text text5 = button5.transform.Find ("reviews").gameObject.GetComponent<Text> ();
        text5.text = MultiTextManager.GetText("hpkey24");
        if(dpcommon.dpcLanguage.Equals("English")){
            text5.fontSize = 40;
        }


        //レビュー依頼ポップアップ
        review = GameObject.Find("ReviewManager").GetComponent<ReviewPopupController>();
        //オススメ画像差し替え対応
        if (dpcommon.dpcLanguage.Equals("English")){
            // Resources.Load returns null when the sprite path is missing, which would leave the
            // image with no sprite.
            GameObject.Find("UI.Common").transform.Find("button.osusume").Find("image").gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("Home/Texture/osusume03_en");
        }

	}
    /// <summary>
    /// 戻るボタン押下時イベント処理
    /// </summary>
    void PushBackButton(){

        // Scene-change handlers share one pattern: play a sound, change scene with a 0.3 second
        // transition, and on failure enable DPCommon's exception handler and then rethrow.
        try{

            soundManager.instance.Play("SE_CANCEL");
            //遷移
            SceneNavigator.Instance.Change("Home", 0.3f);        

        }catch(Exception e){

            //例外発生時のアプリの画面制御(アプリを遷移不可能にする)
            dpcommon.EnableExceptionHandler();
            throw e;

        }

    }


    void GoToHowtoplayButton(){

        try{

            soundManager.instance.Play("SE_TAP");
            //遷移
            SceneNavigator.Instance.Change("Howtoplay", 0.3f);        

        }catch(Exception e){

            //例外発生時のアプリの画面制御(アプリを遷移不可能にする)
            dpcommon.EnableExceptionHandler();
            throw e;

        }

    }

    void GoToOtherButton(){

        try{

            soundManager.instance.Play("SE_TAP");
            //遷移
            SceneNavigator.Instance.Change("Other", 0.3f);        

        }catch(Exception e){

            //例外発生時のアプリの画面制御(アプリを遷移不可能にする)
            dpcommon.EnableExceptionHandler();
            throw e;

        }

    }

    /// <summary>
    /// Not wrapped in the try/catch pattern, so an exception here reaches Unity without enabling
    /// DPCommon's exception handler.
    /// </summary>
    void StartTutorial(){
        //BGM停止
        soundManager.instance.Stop("BG_MENU_01", -1);

        PuzzleData tutorial = DataManager.getPuzzleData(true);
        // ResetFlag runs before the tutorial fields are assigned, so it cannot clear them.
        tutorial.ResetFlag();
        tutorial.puzzleId = "twi_05_01";
        tutorial.slotNo = SlotType.MainSlot;

        tutorial.tutorialFlag = true;
        // The tutorial setup is saved before the PlayGame change is requested.
        DataManager.SaveData(tutorial);

        soundManager.instance.Play("SE_TAP");

        SceneNavigator.Instance.Change("PlayGame", 0.3f);
    }
    
    void PushReviewAction(){  

        try{

            Debug.Log("PushReviewAction!!");

            soundManager.instance.Play("SE_TAP");
            // The flag is saved before RequestReview, so it stays stored even if the request
            // throws.
            player.reviewFlag = true;
            DataManager.SaveData(player);
            ReviewManager.Instance.RequestReview();
                      

        }catch(Exception e){

            //例外発生時のアプリの画面制御(アプリを遷移不可能にする)
            dpcommon.EnableExceptionHandler();
            throw e;

        }

    }



    /// <summary>
    /// Destroy処理
    /// </summary>
	void OnDestroy(){

        // Runs when the scene unloads and releases what dpcommon.initialize set up in Start.
        Debug.Log("Destroy Controller.");

        //DPCommon廃棄
        dpcommon.CleanUp();  

	}

}
