/*
 * Builds the news screen: one list row per news item, a detail popup, and a per-player record of
 * which items have been read. DisplayNewsContentList creates an info prefab row for each sorted
 * NewsData under News.Content. It hands the item and this controller to the NewsButtonEvent on the
 * row's waku child, which calls DisplayNewsDetailPopup on click. The popup fills in the title and
 * message and rebinds its close triggers, and the first time an item is opened it clears that
 * row's new mark and saves the id. The state field tracks whether the popup is open, so Escape
 * closes the popup first and leaves for Home only when it is closed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// ボタンイベント
/// </summary>
public class NewsButtonEvent : MonoBehaviour, IPointerUpHandler,  IPointerDownHandler, IPointerClickHandler 
{
    /// <summary>
    /// Filled in per row by DisplayNewsContentList; controller must be set before a click, or
    /// OnPointerClick throws.
    /// </summary>
    public NewsController controller;
    public NewsData newsData;
    /// <summary>
    /// The row's waku object, passed back so the popup can hide its newmark child.
    /// </summary>
    public GameObject target;
    #region イベント関数
 
    /// <summary>
    /// Up and down only log; the popup opens on click, which Unity's event system sends when the
    /// press and the release land on the same object.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        Debug.Log("OnPointerUp");
    }
 
    public void OnPointerDown(PointerEventData eventData)
    {
        Debug.Log("OnPointerDown");
    }
 
    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("OnPointerClick");
        controller.DisplayNewsDetailPopup(newsData, target);
    }
    #endregion
 
}

/// <summary>
/// お知らせ画面 Controller
/// </summary>
public class NewsController : MonoBehaviour
{
    DPCommon dpcommon;
    PlayerData player;
    /// <summary>
    /// Parent that new rows are attached to; assigned in InitUI before the list is built.
    /// </summary>
    GameObject newsContentList;
    GameObject newsDetailPopup;
    /// <summary>
    /// 0 while the list is shown and 1 while the detail popup is open; Update's Escape handling
    /// switches on it, and any other value does nothing.
    /// </summary>
    int state;

    /// <summary>
    /// 初期化する前に呼ばれる処理（1度のみ）
    /// </summary>
    void Awake()
    {
        Debug.Log("awake NewsController.");

        //DPCommon参照
        dpcommon = DPCommon.getInstance();

        UnityApplilinkListener listener = transform.Find ("Ichioshi").gameObject.GetComponent<UnityApplilinkListener> ();
        listener.adName = "ichioshi_info";

        UnityApplilinkListener listener2 = transform.Find ("UI.AD").Find ("panel.Bg").gameObject.GetComponent<UnityApplilinkListener> ();
        listener2.adName = "banner_info";
        transform.Find ("UI.AD").gameObject.SetActive (true);

    }


    /// <summary>
    /// 1回目のUpdateが呼ばれる前に実行される処理
    /// </summary>
    void Start()
    {
        Debug.Log("start NewsController.");

        // LoadData must run before InitUI, because building the list reads player.countryRegion
        // and player.checkedNewsList.
        try{

            //初期化処理
            dpcommon.initialize(true);
            //データロード
            LoadData();
            //UIコントロール
            InitUI();

        }catch(Exception e){

            //例外発生時のアプリの画面制御(アプリを遷移不可能にする)
            dpcommon.EnableExceptionHandler();
            throw e;

        }
    }


    /// <summary>
    /// データロード
    /// </summary>
    void LoadData(){
        //player情報ロード
        player = DataManager.getPlayerData(true);
    }

    /// <summary>
    /// 画面UI表示
    /// </summary>
    void InitUI()
    {
        //タイトル翻訳
        Text tittle = transform.Find("UI.Common").Find("tittle").Find("Text").gameObject.GetComponent<Text>();
        tittle.text = MultiTextManager.GetText("nwkey02");

        newsContentList = GameObject.Find("News.Content");
        DisplayNewsContentList();
        // Assigned after the list is built; rows only reach the popup through a click.
        newsDetailPopup = transform.Find("UI.CommonInfo").gameObject;
        Button button = GameObject.Find ("button.back").GetComponent<Button> ();
        button.onClick.AddListener (ClickBackButtonAction);

        //オススメ画像差し替え対応
        if (dpcommon.dpcLanguage.Equals("English")){
            GameObject.Find("UI.Common").transform.Find("button.osusume").Find("image").gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("Home/Texture/osusume03_en");
        }
	}

    /// <summary>
    /// 戻るボタンクリック時処理
    /// </summary>
    void ClickBackButtonAction()
    {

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

    /// <summary>
    /// お知らせ情報リスト表示
    /// </summary>
    void DisplayNewsContentList()
    {
        // Rows are created in the order of this list.
        List<NewsData> newsDataList = DPCommon.GetSortedNewsList(false);
        GameObject prefab = Resources.Load<GameObject>("Common/Prefab/info");

        foreach (NewsData newsData in newsDataList)
        {
            GameObject newContent = Instantiate(prefab);

            // SetParent keeps the world transform by default, so localScale is set back to 1
            // afterwards to undo any scale change from the parent.
            newContent.transform.SetParent(newsContentList.transform);
            RectTransform rect = newContent.GetComponent<RectTransform>();
            rect.localScale = new Vector3(1, 1, 1);
            GameObject obj = newContent.transform.Find("waku").gameObject;
            NewsButtonEvent button = obj.GetComponent<NewsButtonEvent>();
            button.controller = this;
            button.newsData = newsData;
            button.target = obj;

            DateTime openDate;
            // For players in the Japan region the open date goes through DateUtil.TransUtcToJST;
            // for all others the value from GetOpenDate is shown as it is.
            if(player.countryRegion==ConfirmController.REGION_JAPAN)
                openDate = DateUtil.TransUtcToJST(newsData.GetOpenDate());
            else
                openDate = newsData.GetOpenDate();

            string tittle = newsData.title + "\n";
            // Japanese uses year/month/day and 24-hour time; other languages use the abbreviated
            // month name, day and year, where MMM follows the current culture.
            if(dpcommon.dpcLanguage.Equals("Japanese")){
                tittle += openDate.ToString("yyyy/MM/dd HH:mm");
            }else{
                tittle += openDate.ToString("MMM dd, yyyy HH:mm");
            }   
            obj.transform.Find("tittle").gameObject.GetComponent<Text>().text = tittle;

            // The important label gets localized text only when shown; otherwise it is hidden.
            if (newsData.IsImportant())
            {
                GameObject kaihatu = obj.transform.Find("important").gameObject;
                kaihatu.GetComponent<Text>().text = MultiTextManager.GetText("nwkey01");
                kaihatu.SetActive(true);
            }
            else
            {
                obj.transform.Find("important").gameObject.SetActive(false);
            }

            List<string> checkedNewsList = player.checkedNewsList;
            // A row shows its new mark until its id is in the player's checkedNewsList.
            if (checkedNewsList.Contains(newsData.id))
            {
                obj.transform.Find("newmark").gameObject.SetActive(false);
            }
            else
            {
                obj.transform.Find("newmark").gameObject.SetActive(true);
            }
        }
        // The info_empty prefab is added after the rows only when there is at least one item; with
        // no news, the list stays empty.
        if (newsDataList.Count > 0)
        {
            GameObject emptyprefab = Resources.Load<GameObject>("Common/Prefab/info_empty");
            GameObject newecontent = Instantiate(emptyprefab);
            newecontent.transform.SetParent(newsContentList.transform);
        }
    }



    /// <summary>
    /// お知らせ情報押下時処理
    /// </summary>
    public void NewsContentClickDownAction(PointerEventData data, NewsData newsData, GameObject target)
    {

        try{

            DisplayNewsDetailPopup(newsData, target);   

        }catch(Exception e){

            //例外発生時のアプリの画面制御(アプリを遷移不可能にする)
            dpcommon.EnableExceptionHandler();
            throw e;

        }

    }
    public void DisplayNewsDetailPopup(NewsData newsData, GameObject target){
        soundManager.instance.Play("SE_SELECT");
        newsDetailPopup.transform.Find ("waku").Find ("tittle").gameObject.GetComponent<Text> ().text = newsData.title;
        newsDetailPopup.transform.Find ("waku").Find ("Message.Scroll.VIew").Find ("Viewport").Find ("InfoContent").gameObject.GetComponent<Text> ().text = newsData.message;

        //OKボタン
        GameObject okButton = newsDetailPopup.transform.Find ("waku").Find ("batsu").gameObject;
        // One entry is shared by the close button and the background panel, so clicking either one
        // closes the popup.
        EventTrigger.Entry entry = new EventTrigger.Entry ();
        entry.eventID = EventTriggerType.PointerClick;
        entry.callback.AddListener ((eventData) => { CloseNewsDetailPopup((PointerEventData)eventData); });
        // Triggers are cleared before the entry is added, so repeated opens do not stack close
        // callbacks that would each play the cancel sound.
        okButton.GetComponent<EventTrigger> ().triggers.Clear ();
        okButton.GetComponent<EventTrigger> ().triggers.Add (entry);

        GameObject panel = newsDetailPopup.transform.Find ("Panel").gameObject;
        panel.GetComponent<EventTrigger> ().triggers.Clear ();
        panel.GetComponent<EventTrigger> ().triggers.Add (entry);


        List<string> checkedNewsList = player.checkedNewsList;
        // Only the first opening of an item hides the row's mark, records its id and saves;
        // opening an item already read skips the save.
        if (!checkedNewsList.Contains(newsData.id))
        {
            target.transform.Find("newmark").gameObject.SetActive(false);
            player.checkedNewsList.Add(newsData.id);
            DataManager.SaveData(player);
        }
        newsDetailPopup.SetActive (true);
        // With state at 1, Escape closes the popup instead of leaving the screen.
        state = 1;
    }
    /// <summary>
    /// Called by both close triggers; resetting state to 0 makes the next Escape leave for Home.
    /// </summary>
    public void CloseNewsDetailPopup(PointerEventData data){   
        try{
            soundManager.instance.Play("SE_CANCEL");
            newsDetailPopup.SetActive(false);

            state = 0;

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
            switch(state){
            case 0:
                soundManager.instance.Play("SE_CANCEL");
                // With no popup open, Escape loads Home directly, without the 0.3 second
                // transition that the back button uses.
                SceneManager.LoadScene("Home");
                break;
            case 1:
                // Does the same steps as CloseNewsDetailPopup, but without its exception handling.
                soundManager.instance.Play("SE_CANCEL");
                newsDetailPopup.SetActive(false);
                state = 0;
                break;
            default:
                break;

            }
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
