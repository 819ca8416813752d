/*
 * Shows the license screen. InitUI loads two text assets from Resources into two Text elements in
 * one scroll view and wires the back button, and UITranslation then sets the localized title. The
 * back button and Escape both run PushBackButton, which changes to the Other scene with a 0.3
 * second transition. Setup errors in Start enable DPCommon's exception handler before they are
 * rethrown, and OnDestroy cleans up DPCommon.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// ライセンス画面 Controller
/// </summary>
public class LicenseController : MonoBehaviour
{
    DPCommon dpcommon;
    WebViewObject webViewObject;

    /// <summary>
    /// 初期化する前に呼ばれる処理（1度のみ）
    /// </summary>
    void Awake()
    {
        Debug.Log("awake LicenseController.");

        //DPCommon参照
        dpcommon = DPCommon.getInstance();

        UnityApplilinkListener listener = transform.Find ("Ichioshi").gameObject.GetComponent<UnityApplilinkListener> ();
        listener.adName = "ichioshi_license";

        UnityApplilinkListener listener2 = transform.Find ("UI.AD").Find ("panel.Bg").gameObject.GetComponent<UnityApplilinkListener> ();
        listener2.adName = "banner_license";
        transform.Find ("UI.AD").gameObject.SetActive (true);
    }


    /// <summary>
    /// 1回目のUpdateが呼ばれる前に実行される処理
    /// </summary>
    void Start()
    {
        Debug.Log("start LicenseController.");

        try{

            //初期化処理
            dpcommon.initialize(true);

            //UIコントロール
            InitUI();
            UITranslation();

        }catch(Exception e){

        	//例外発生時のアプリの画面制御(アプリを遷移不可能にする)
            dpcommon.EnableExceptionHandler();
            throw e;

        }
    }


    /// <summary>
    /// ULの設定
    /// </summary>
    void InitUI(){

        TextAsset text = new TextAsset();
        // The as cast gives null if Text/license is missing or is not a TextAsset, and
        // text.ToString() then throws, which sends Start into its exception handler.
        text = Resources.Load("Text/license",typeof(TextAsset)) as TextAsset;
        // Both license texts sit under the same Content object, as Text and Text2.
        Text licenseText = GameObject.Find ("UI.LicenseContent").transform.Find ("Scroll View").Find ("Viewport").Find ("Content").Find ("Text").gameObject.GetComponent<Text> ();
        // TextAsset.ToString returns the asset's text contents.
        licenseText.text = text.ToString();

        text = Resources.Load("Text/license2",typeof(TextAsset)) as TextAsset;
        Text license2Text = GameObject.Find ("UI.LicenseContent").transform.Find ("Scroll View").Find ("Viewport").Find ("Content").Find ("Text2").gameObject.GetComponent<Text> ();
        license2Text.text = text.ToString();

        Button button = GameObject.Find ("button.back").GetComponent<Button> ();
        button.onClick.AddListener (PushBackButton);

        //オススメ画像差し替え対応
        if (dpcommon.dpcLanguage.Equals("English")){
            GameObject.Find("UI.Common").transform.Find("button.osusume").Find("image").gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("Home/Texture/osusume03_en");
        }

    }

    /// <summary>
    /// UI translation
    /// </summary>
    void UITranslation()
    {
        Text title_text = GameObject.Find ("UI.Common").transform.Find ("tittle").Find ("Text").gameObject.GetComponent<Text> ();
        title_text.text=MultiTextManager.GetText("lckey01");
        //少し長いので調整
        if(dpcommon.dpcLanguage.Equals("English")){
            title_text.fontSize = 26;
        }
        
    }

    /// <summary>
    /// 戻るボタン押下時イベント処理
    /// </summary>
    void PushBackButton(){

        try{

            soundManager.instance.Play("SE_CANCEL");
            //遷移
            SceneNavigator.Instance.Change("Other", 0.3f);        

        }catch(Exception e){

            //例外発生時のアプリの画面制御(アプリを遷移不可能にする)
            dpcommon.EnableExceptionHandler();
            throw e;

        }

    }

    /// <summary>
    /// Update
    /// </summary>
    void Update(){
        if(Input.GetKeyDown(KeyCode.Escape)){
            
            // Escape reuses PushBackButton, so it gets the same sound, transition and exception
            // handling as the on-screen button.
            PushBackButton();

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
