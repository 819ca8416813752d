/*
 * Shows the how-to-play page in an embedded WebView. Awake names the two ad listeners and shows
 * the ad panel. Start initializes DPCommon, then InitUI finds the WebView object and wires the
 * back button, UITranslation sets the localized title, and ShowWebView initializes the view, loads
 * a page chosen by language and makes it visible. Leaving through the back button or Escape first
 * hides the WebView and then goes to the Help scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HowtoplayController : MonoBehaviour
{
    DPCommon dpcommon;
    /// <summary>
    /// Assigned in InitUI and used by ShowWebView, Update and PushBackButton, so InitUI must run
    /// before any of them.
    /// </summary>
    WebViewObject webViewObject;

    /// <summary>
    /// 初期化する前に呼ばれる処理（1度のみ）
    /// </summary>
    void Awake()
    {
        Debug.Log("awake HowtoplayController.");

        //DPCommon参照
        dpcommon = DPCommon.getInstance();

        UnityApplilinkListener listener = transform.Find ("Ichioshi").gameObject.GetComponent<UnityApplilinkListener> ();
        listener.adName = "ichioshi_howto";

        UnityApplilinkListener listener2 = transform.Find ("UI.AD").Find ("panel.Bg").gameObject.GetComponent<UnityApplilinkListener> ();
        listener2.adName = "banner_howto";
        transform.Find ("UI.AD").gameObject.SetActive (true);
    }


    /// <summary>
    /// 1回目のUpdateが呼ばれる前に実行される処理
    /// </summary>
    void Start()
    {
        Debug.Log("start HowtoplayController.");

        // The order matters: InitUI fetches webViewObject, which ShowWebView then uses.
        try{

            //初期化処理
            dpcommon.initialize(true);

            //UIコントロール
            InitUI();

            //UIの翻訳
            UITranslation();

            //webviewの表示
            ShowWebView();


        }catch(Exception e){

            //例外発生時のアプリの画面制御(アプリを遷移不可能にする)
            dpcommon.EnableExceptionHandler();
            throw e;

        }
    }
    /// <summary>
    /// UI translation
    /// </summary>
    void UITranslation()
    {
        Text title_text = GameObject.Find ("UI.Common").transform.Find ("tittle").Find ("Text").gameObject.GetComponent<Text> ();
        title_text.text=MultiTextManager.GetText("htkey01");
        //少し長いので調整
        if(dpcommon.dpcLanguage.Equals("English")){
            title_text.fontSize = 26;
        }
        
    }

    /// <summary>
    /// Update
    /// </summary>
    void Update(){
        if(Input.GetKeyDown(KeyCode.Escape)){
            soundManager.instance.Play("SE_CANCEL");

            // Hidden before the Help scene loads, the same as in the back button handler.
            webViewObject.SetVisibility(false);
            SceneManager.LoadScene("Help");

        }


    }

    /// <summary>
    /// UIコントロール
    /// </summary>
    void InitUI(){

        //戻るボタンの押下イベント
        Button button1 = GameObject.Find ("button.back").GetComponent<Button> ();
        button1.onClick.AddListener (PushBackButton);

        //表示用WebViewオブジェクト
       webViewObject = GameObject.Find("WebView").gameObject.GetComponent<WebViewObject>();


        //オススメ画像差し替え対応
        if (dpcommon.dpcLanguage.Equals("English")){
            GameObject.Find("UI.Common").transform.Find("button.osusume").Find("image").gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("Home/Texture/osusume03_en");
        }

	}

    void ShowWebView()
    {
        // The error and success callbacks only write to the log; nothing else reacts to the load
        // result.
        webViewObject.Init (
            null,
            false,
            string.Empty,
            (msg) => {
                Debug.Log("error!!!!");
            },
            (msg) => {
                 Debug.Log("success!!!!");
            },
            false
            );

        string url;
        // Only Japanese gets the Japanese page; every other language gets the _en page.
        if(dpcommon.dpcLanguage.Equals("Japanese")){
            url = "https://game.example/web/how_to_play/how_to_play.html";
        }else{
            url = "https://game.example/web/how_to_play/how_to_play_en.html";
        }

        webViewObject.LoadURL(url);
        // Margins are given as left, top, right and bottom in pixels with integer division; a
        // 1080x1920 screen gives 63, 384, 63 and 480.
        webViewObject.SetMargins(Screen.width / 17, Screen.height/5, Screen.width / 17, Screen.height/4);
        webViewObject.SetVisibility(true);

    }

    /// <summary>
    /// 戻るボタン押下時イベント処理
    /// </summary>
    void PushBackButton(){

        // Unlike Escape in Update, this path uses the 0.3 second transition and enables the
        // exception handler on failure.
        try{
            soundManager.instance.Play("SE_CANCEL");
            webViewObject.SetVisibility(false);
            SceneNavigator.Instance.Change("Help", 0.3f);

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

        // Pairs with dpcommon.initialize in Start.
        Debug.Log("Destroy Controller.");

        //DPCommon廃棄
        dpcommon.CleanUp();  

	}



}
