/*
 * Shared game helper: a lazily created singleton that runs startup work, shows two reusable
 * popups, fetches and caches news, and offers small utilities such as OS-version and
 * version-string comparison. getInstance reads the first-launch flag and the language from
 * PlayerPrefs. initialize then loads the text manager, prepares save data on first launch, creates
 * SceneNavigator and SDK objects while initFlag is unset, and requests news when online and stale.
 * News flows from GetNewsInfoFromWeb through HttpCommon to OnNewsInfoRequestDone, which keeps the
 * parsed NewsInfo in a static field and the raw JSON in PlayerPrefs for GetNewsInfo and
 * GetSortedNewsList. Each popup is instantiated once from Resources, kept in a static field, and
 * gets its button listeners replaced on every show.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SmartBeat;
using System.Collections.Generic;
using com.adjust.sdk;

//
// Draggable Puzzleにおける、汎用系の関数を置くクラス
//
public class DPCommon: MonoBehaviour
{
    // デリゲート
    public delegate void onClosePopupYes();
    public delegate void onYesPopupYesNo();
    public delegate void onNoPopupYesNo();


    /// <summary>
    /// CleanUp clears only this reference. The next getInstance builds a new object and re-reads
    /// the language and first-launch flag, while the static popups, the news cache and initFlag
    /// keep their values.
    /// </summary>
    private static DPCommon _instance = null;
    private static bool initFlag = false; // 起動時の処理を実行済みかどうか
    private static bool gameInitFlag = false; // ゲーム初回起動の処理を実行済みかどうか
    private DPCommon()
    {
    }
    // インスタンス取得
    public static DPCommon getInstance()
    {
        // The object cast forces a plain reference check, so Unity's overloaded == for
        // UnityEngine.Object is not used here.
        if (null == (object)_instance)
        {
            _instance = new DPCommon();
            // ゲーム初回起動判定用のステータス取得
            int status = UnityEngine.PlayerPrefs.GetInt("key.game.init.flag", 0);
            // A stored 1 means the first-launch block in initialize has already run; a missing key
            // reads as 0, so a fresh install runs it.
            if (status == 1)
            {
                gameInitFlag = true;
            }
            else
            {
                gameInitFlag = false;
            }
            // When no language was saved this falls back to "Japanese"; GetNewsInfoFromWeb
            // requests JA only for that exact string and EN for any other value.
            if (UnityEngine.PlayerPrefs.HasKey("key.dpc.language"))
            {
                _instance.dpcLanguage = UnityEngine.PlayerPrefs.GetString("key.dpc.language");
            }
            else
            {
                _instance.dpcLanguage = "Japanese";
            }
        }
        return _instance;
    }
    // 最初に一度だけ実行する初期化処理
    public void initialize(bool useInitFlag = true)
    {
        // Passing false skips everything below, including the text manager, save-data setup and
        // the news check.
        if (!useInitFlag)
        {
            return;
        }

        // 言語初期化
        GameObject textManager = Resources.Load<GameObject>("Common/Prefab/TextManager");
        GameObject textManagerObj = Instantiate(textManager) as GameObject;
        var sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        MultiTextManager.Init(sceneName, true);

        // Runs when the persisted flag was not 1: an existing save is loaded, otherwise a default
        // PlayerData is saved, and puzzle data is rebuilt and saved in both cases.
        if (!gameInitFlag)
        {
            Debug.Log(string.Format("Initialized Game."));
            // データ初期化
            if (DataDescriptor.instance.ExistPersistentData())
            {
                // セーブデータが存在する場合、読み込む
                DataDescriptor.instance.LoadData();
            }
            else
            {
                // セーブデータが存在しない場合、初期化して、セーブする。
                PlayerData pd = DataManager.getPlayerData(false);
                DataManager.SaveData(pd);
            }
            // パズルデータは初期化して保存する。
            PuzzleData d = DataManager.getPuzzleData(false);
            DataManager.SaveData(d);

            // ゲーム初回起動判定用ステータス保存
            gameInitFlag = true;
            // gameInitFlag was set just above, so this always stores 1, and later getInstance
            // calls skip this block.
            int oneGameInitFlag = 0;
            if (gameInitFlag)
            {
                oneGameInitFlag = 1;
            }
            UnityEngine.PlayerPrefs.SetInt("key.game.init.flag", oneGameInitFlag);
        }

        // initFlag is static and is only ever set to true, so SceneNavigator, the launch event and
        // the SmartBeat object are created at most once per run, even across CleanUp.
        if (!initFlag)
        {
            Debug.Log(string.Format("Initialized Process."));
            // SceneNavigatorのインスタンスを生成しておく。
            GameObject sceneNavigator = new GameObject();
            sceneNavigator.AddComponent<SceneNavigator>();

            // ゲーム開始時のフェードインを開始させる。
            UnityEngine.PlayerPrefs.SetInt("home-scene-appearance", 0);

            // Adjust用の処理
            AdjustEvent initEvent = new AdjustEvent("YOUR_ADJUST_EVENT_TOKEN");
            Adjust.trackEvent(initEvent);

            // 起動に伴った処理はこちら
            initFlag = true;

            // SmartBeat用
            GameObject beatObj = new GameObject("smartbeat");
            beatObj.AddComponent<SmartBeatBehaviour>();
        }

        // News情報が取得できていなかったら、または前回取得から5分以上経っていたら、News情報取得を試行する。
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // The span is 300 seconds. With newsGetFlag true, a call 299 s after the last success
            // does nothing, while a call at 301 s clears the flag and tries a fetch.
            TimeSpan updateSapn = new TimeSpan(0, 0, 300);
            if (!newsGetFlag || DateUtil.GetCurrentDateTime() > (newsUpdateDate + updateSapn))
            {
                Debug.Log("======NEWS GET 00000=======");
                // Clearing the flag first means a failed or throttled request leaves it false, so
                // every later initialize tries again, still limited by the 10-second and
                // retry-count checks in GetNewsInfoFromWeb.
                newsGetFlag = false;
                GetNewsInfoFromWeb();
            }
        }

        string className = this.GetType().Name;
        SmartBeat.SmartBeat.leaveBreadcrumb(className);
    }


    // 例外ハンドラの設定
    public void EnableExceptionHandler()
    {
        // Each call adds another subscription to the Unity event; pair it with
        // DisableExceptionHandler, which removes one.
        Application.logMessageReceived += this.HandleException;
    }

    // 例外ハンドラのキャンセル
    public void DisableExceptionHandler()
    {
        Application.logMessageReceived -= this.HandleException;
    }

    public void HandleException(string logString, string stackTrace, LogType type)
    {
        // Only LogType.Exception messages react; errors, warnings and asserts are ignored. The
        // popup's OK button quits the application, and because the popup is shared, this replaces
        // any text and callback it was showing.
        if (type == LogType.Exception)
        {
            Debug.Log("DPC Error: ######Message: " + logString + " #####Stack Trace: " + stackTrace);
            string popText = MultiTextManager.GetText("cmnkey91") + " " + 999;
            ShowPopupYes(popText, true, this.QuitApplication);
        }
    }

    /// <summary>
    /// アプリケーションを終了する
    /// </summary>
    public void QuitApplication()
    {
        Application.Quit();
    }

    /// <summary>
    /// OSのメジャーバージョンを取得
    /// </summary>
    public static int GetOSMajorVersion()
    {
        // -1 means not yet computed. The first run of digits in SystemInfo.operatingSystem is
        // taken, so "iOS 11.2" gives 11. No digits, or a run too long for Int32, caches 0, and
        // later calls return it without parsing.
        if (sm_majorVersion != -1) { return sm_majorVersion; }

        string osString = SystemInfo.operatingSystem;
        System.Text.RegularExpressions.Regex regexObj = new System.Text.RegularExpressions.Regex("[0-9]+");
        System.Text.RegularExpressions.Match matchObj = regexObj.Match(osString);
        if (!matchObj.Success)
        {
            sm_majorVersion = 0;
            return 0;
        }
        if (!Int32.TryParse(matchObj.Value, out sm_majorVersion))
        {
            sm_majorVersion = 0;
            return 0;
        }
        return sm_majorVersion;
    }


    // ポップアップ表示位置
    public static Vector2 POPUP_POSITION_UPPER = new Vector2(0f, 250f);
    public static Vector2 POPUP_POSITION_CENTER = new Vector2(0f, 182);
    public static Vector2 POPUP_POSITION_LOWER = new Vector2(0f, -243f);

    // ポップアップの揃え
    // ポップアップの内部の揃え方を、左寄せにする場合は、POPUP_ALIGN_LEFT
    // 内部の揃え方を中央寄せにする場合は、POPUP_ALIGN_CENTERを指定する。
    // 揃えの指定は、ShowPopupYes()の１つの引数で指定。
    public static int POPUP_ALIGN_LEFT = 0;
    public static int POPUP_ALIGN_CENTER = 1;



    // YESボタン付きポップアップ
    private static GameObject popupYes = null;
    /// <summary>
    /// The popup is created on first use and reused afterwards. null == popupYes uses Unity's
    /// overloaded ==, so a popup object that has been destroyed counts as null and is instantiated
    /// again. A second call while one is visible replaces its text, position and callback.
    /// </summary>
    public void ShowPopupYes(string textValue, bool autoFormat = true, onClosePopupYes onCloseCallback = null, bool hideFilterFlag = false,
        Vector2 popupPosition = default(Vector2), int popupAlign = 0)
    {
        GameObject popup = null;
        if (null == popupYes) {

            var prefab = Resources.Load<GameObject>("Common/Prefab/Ui.CommnYes");
            popup = Instantiate(prefab) as GameObject;
            popupYes = popup;
        } else {
            popup = popupYes;
        }

        Button popupButton = popup.transform.Find("waku").Find("Button.Yes").GetComponent<Button>();
        // Without clearing, the reused button would keep every earlier callback and run them all
        // on the next tap.
        popupButton.onClick.RemoveAllListeners();
        popupButton.onClick.AddListener(() => { this.ClosePopupYes(popup, onCloseCallback); });

        // Both branches set the background because the reused popup otherwise keeps the state from
        // its previous show.
        if (hideFilterFlag)
        {
            popup.transform.Find("bg").gameObject.SetActive(false);
        }
        else
        {
            popup.transform.Find("bg").gameObject.SetActive(true);
        }

        // テキスト位置変更
        if (popupPosition.y == 0)
        {
            // default(Vector2) has y 0, so an omitted position, or any position with y 0 such as
            // (100, 0), uses POPUP_POSITION_CENTER; x is honored only when y is not 0.
            popup.transform.Find("waku").gameObject.GetComponent<RectTransform>().anchoredPosition = POPUP_POSITION_CENTER;
        }
        else
        {
            popup.transform.Find("waku").gameObject.GetComponent<RectTransform>().anchoredPosition = popupPosition;
        }

        string val = textValue;
        if (autoFormat)
        {
            val = StringUtil.Kinsoku(textValue, 20); // 文字組み
        }
        Text _text = popup.transform.Find("waku").Find("maintext").gameObject.GetComponent<Text>();
        // ポップアップテキストの内部の揃え方を設定する。
        if (popupAlign == POPUP_ALIGN_LEFT)
        {
            _text.alignment = TextAnchor.MiddleLeft;
        }
        else if (popupAlign == POPUP_ALIGN_CENTER)
        {
            _text.alignment = TextAnchor.MiddleCenter;
        }
        // An align value other than 0 or 1 leaves whatever alignment the shared Text had from its
        // previous show.
        _text.text = val;

        Canvas canvas = popup.GetComponent<Canvas>();
        // Sorting order 99 draws the popup above canvases that have a lower order.
        canvas.sortingOrder = 99;

        popup.SetActive(true);

        //========以下演出処理 ======================
        Animator anim = popup.transform.Find("waku").GetComponent<Animator>();
        anim.Play("common_popup");
    }

    // 表示しているポップアップがあればここで非表示にする。
    public void CloseCurrentPopupYes()
    {
        if (popupYes != null)
        {
            // Hides the popup without invoking its close callback.
            popupYes.SetActive(false);
        }
    }

    // トップ画面に飛ぶ時のみ、この参照を使って、非表示ポップアップのテキストの表示を入れる。
    public void ActivatePopupYesText(GameObject popupText)
    {
        // Needs ShowPopupYes to have run first, since popupYes is only assigned there.
        popupYes.transform.Find("waku").Find("maintext").gameObject.SetActive(true);
    }

    //ポップアップのOKボタンを押した時の共通挙動
    void ClosePopupYes(GameObject popup, onClosePopupYes callback)
    {
        // The callback runs after the popup is hidden, so it may show the same shared popup again
        // and it stays visible.
        soundManager.instance.Play("SE_TAP");
        popup.SetActive(false);
        if (callback != null)
        {
            callback();
        }

    }

    // YES NOボタン付きポップアップ
    private static GameObject popupYesNo = null;
    public void ShowPopupYesNo(string textValue, bool autoFormat = true, onYesPopupYesNo onYesCallback = null, onNoPopupYesNo onNoCallback = null)
    {
        GameObject popup = null;
        if (null == popupYesNo) {
            var prefab = Resources.Load<GameObject>("Common/Prefab/Ui.CommnYesNo");
            popup = Instantiate(prefab) as GameObject;
            popupYesNo = popup;
        } else {
            popup = popupYesNo;
        }

        // 「YES」のテキストを表示させる。
        popup.transform.Find("waku").Find("Button.Yes").Find("Yes").gameObject.SetActive(true);

        // The Yes label is re-enabled above because ChangeYesIconToIine may have hidden it on this
        // shared popup; both button texts are reloaded from MultiTextManager on every show.
        Button popupButtonYes = popup.transform.Find("waku").Find("Button.Yes").GetComponent<Button>();
        popupButtonYes.transform.Find("Yes").gameObject.GetComponent<Text>().text = MultiTextManager.GetText("cmnkey02");
        popupButtonYes.onClick.RemoveAllListeners();
        popupButtonYes.onClick.AddListener(() => { this.OnYesAction(popup, onYesCallback); });

        Button popupButtonNo = popup.transform.Find("waku").Find("Button.No").GetComponent<Button>();
        popupButtonNo.transform.Find("No").gameObject.GetComponent<Text>().text = MultiTextManager.GetText("cmnkey03");
        popupButtonNo.onClick.RemoveAllListeners();
        popupButtonNo.onClick.AddListener(() => { this.OnNoAction(popup, onNoCallback); });

        // テキスト位置変更
        popup.transform.Find("waku").gameObject.GetComponent<RectTransform>().anchoredPosition = POPUP_POSITION_CENTER;

        string val = textValue;
        if (autoFormat)
        {
            val = StringUtil.Kinsoku(textValue, 20); // 文字組み
        }
        Text _text = popup.transform.Find("waku").Find("maintext").gameObject.GetComponent<Text>();
        _text.text = val;

        Canvas canvas = popup.GetComponent<Canvas>();
        canvas.sortingOrder = 99;

        popup.SetActive(true);

        //========以下演出処理 ======================
        Animator anim = popup.transform.Find("waku").GetComponent<Animator>();
        anim.Play("common_popup");
    }

    // 表示しているポップアップがあればここで非表示にする。
    public void CloseCurrentPopupYesNo()
    {
        if (popupYesNo != null)
        {
            popupYesNo.SetActive(false);
        }
    }

    //[YES]ボタンのテキストを非表示にする
    public void ChangeYesIconToIine()
    {
        if (popupYesNo != null)
        {
            // This lasts only until the next ShowPopupYesNo, which turns the label back on, so
            // call it after showing the popup.
            popupYesNo.transform.Find("waku").Find("Button.Yes").Find("Yes").gameObject.SetActive(false);
        }
    }

    //ポップアップのYESボタンを押した時の共通挙動
    void OnYesAction(GameObject popup, onYesPopupYesNo callback)
    {
        soundManager.instance.Play("SE_TAP");
        popup.SetActive(false);
        if (callback != null)
        {
            callback();
        }
    }

    //ポップアップのNOボタンを押した時の共通挙動
    void OnNoAction(GameObject popup, onNoPopupYesNo callback)
    {
        // Same order as OnYesAction (sound, hide, callback), but with the cancel sound.
        soundManager.instance.Play("SE_CANCEL");
        popup.SetActive(false);
        if (callback != null)
        {
            callback();
        }
    }

    private static NewsInfo newsInfo = null;
    private static bool newsGetFlag = false; // ニュース情報取得フラグ（一度ニュース情報を取得完了していたら、この値はtrue）
    private static bool newsInfoRequestFlg = false;

    // NEW画像表示を確認したニュースIDを保持するリスト
    public static List<string> checkedNewsListForUpdate = new List<string>();

    // 同意ポップアップ再表示フラグ（利用規約が更新されていたら表示する）
    public static bool showReagreePopupFlg = false;

    // OSのメジャーバージョン（未取得の場合は-1）
    private static int sm_majorVersion = -1;


    /// <summary>
    /// Read by initialize for the 5-minute refresh; it is set on success and when retries are
    /// abandoned.
    /// </summary>
    private static DateTime newsUpdateDate; // ニュースの取得を完了した日時を保持しています。
    /// <summary>
    /// Starts as DateTime.MinValue, so the first 10-second check in GetNewsInfoFromWeb passes.
    /// </summary>
    private static DateTime retrySapnDate; // ニュースの取得を最後に試行した日時を保持しています。
    public string dpcLanguage; // 言語設定を保持しています。
    private bool debugFlag = true;

    public void GetNewsInfoFromWeb()
    {
        // Counts attempts since the last success and persists across launches. Trace: attempts
        // raise it from 0 to 6. If none succeeds, the seventh call takes the branch below, stores
        // the saved JSON again, resets the count and marks news as fetched, so fetching resumes
        // after the 5-minute window in initialize.
        int newsRetryCount = PlayerPrefs.GetInt("key.news.retry.count");
        // もしリトライ回数が、5回を超えていたら、リトライ処理を試みない。
        if (newsRetryCount > 5)
        {
            Debug.Log("news retry:" + newsRetryCount);
            SetNewsGetSetting(PlayerPrefs.GetString("key.news.info", string.Empty));
            return;
        }

        // 10秒に一度だけ、リトライ処理を行う。(最後にNEWSを取得しようと試みたタイミングと現在日時を比較し、超えていたら、HTTP通信を行う。)
        TimeSpan updateSapn = new TimeSpan(0, 0, 10);
        // retrySapnDate advances only when an attempt is made, so calls within 10 s of the last
        // attempt return without counting.
        if (DateUtil.GetCurrentDateTime() > (retrySapnDate + updateSapn))
        {
            Debug.Log("try retry");
            PlayerPrefs.SetInt("key.news.retry.count", newsRetryCount + 1);
            retrySapnDate = DateUtil.GetCurrentDateTime();
        }
        else
        {
            // 規定のタイミングに入っていない場合は処理を終了する。
            Debug.Log("try skip");
            return;
        }

        newsInfoRequestFlg = true;
        if (dpcLanguage.Equals("Japanese"))
        {
            HttpCommon.instance.GetNewsInfo("JA", this.OnNewsInfoRequestDone, this.OnNewsInfoRequestError);
        }
        else
        {
            HttpCommon.instance.GetNewsInfo("EN", this.OnNewsInfoRequestDone, this.OnNewsInfoRequestError);
        }
    }


    // ニュース情報を取得するために取得した、利用規約、最新バージョン、Newsのリストを保存する。
    // 成功、失敗それぞれの処理に対応させるため、共通関数にする。
    // これを呼んで、成功時と同様の情報をセーブデータから取得できるようにする。
    private void SetNewsGetSetting(string value)
    {
        // Shared by success and by giving up. The retry counter goes back to 0, and newsUpdateDate
        // starts the 5-minute window checked in initialize.
        newsGetFlag = true; // 取得が完了した。
        PlayerPrefs.SetInt("key.news.retry.count", 0);
        newsUpdateDate = DateUtil.GetCurrentDateTime();
        PlayerPrefs.SetString("key.news.info", value);
    }

    // HTTP GETリクエスト完了時のコールバック関数(パラメタにレスポンスの本文が入ってきます)
    public void OnNewsInfoRequestDone(string value)
    {
        Debug.Log(value);

        // Parsing comes before SetNewsGetSetting, so if FromJson throws, the response is neither
        // stored nor marked as fetched.
        newsInfo = JsonUtility.FromJson<NewsInfo>(value);
        SetNewsGetSetting(value);
    }

    // HTTP GETリクエストエラーハンドリング関数(引数にはエラーメッセージが入ってきます)
    public void OnNewsInfoRequestError(string errorMessage)
    {
        // Nothing changes here: the retry count stays raised and newsGetFlag stays false, so the
        // next initialize retries after the 10-second gap.
        Debug.Log("Failed To Get News Info.");
        Debug.Log(errorMessage);
    }

    //Newsを取得する
    public static NewsInfo GetNewsInfo()
    {
        // Until a fetch succeeds, the stored JSON is parsed anew on every call and not cached; the
        // result is null when the stored text is absent or empty.
        if (newsInfo == null)
        {
            string newsInfoString = PlayerPrefs.GetString("key.news.info", string.Empty);
            if (!newsInfoString.Equals(string.Empty))
            {
                return JsonUtility.FromJson<NewsInfo>(newsInfoString);
            }
            else
            {
                return null;
            }
        }
        return newsInfo;
    }

    //Newsを公開日時の順で取得する
    public static List<NewsData> GetSortedNewsList(bool onlyImportant = false)
    {
        NewsInfo ni = GetNewsInfo();
        // Returns a new empty list rather than null when no news is available.
        if (ni == null)
        {
            return new List<NewsData>();
        }

        IComparer<NewsData> comparer = new OpenDateOrderComparerRule();

        List<NewsData> listImportant = new List<NewsData>(); //公開済みの重要なお知らせ
        List<NewsData> listNormal = new List<NewsData>(); //公開済みの重要じゃないお知らせ

        foreach (NewsData nd in ni.list)
        {
            // Items whose open date is still in the future are left out; DateTime.Parse throws
            // FormatException on an unparseable open_date.
            if (nd.GetOpenDate() > DateUtil.GetCurrentDateTime())
            {
                continue;
            }
            if (nd.IsImportant())
            {//重要なお知らせ
                listImportant.Add(nd);
                // Sorting after every Add gives the same final order as one sort at the end; the
                // order itself comes from OpenDateOrderComparerRule.
                listImportant.Sort(comparer);
            }
            else
            {
                listNormal.Add(nd);
                listNormal.Sort(comparer);
            }
        }
        if (onlyImportant)
        {
            return listImportant;
        }

        //重要なお知らせは先頭が良い
        listImportant.AddRange(listNormal);
        // Important items come first, each group in comparer order; onlyImportant returned just
        // the first group above.
        return listImportant;
    }

    // バージョンを比較し大小を返す
    // Arg1 > Arg2： 1
    // Arg1 < Arg2： -1
    // Arg1 == Arg2： 1
    public static int VersionCompare(string version1, string version2)
    {
        // Each dot-separated part is compared as a number, so "1.10" beats "1.9" at the second
        // part and returns 1.
        string[] vs1 = version1.Split('.');
        string[] vs2 = version2.Split('.');
        int v1_h = 0;
        // Missing parts count as 0, so "2" and "2.0.0" tie; a non-numeric or empty part makes
        // int.Parse throw FormatException.
        if (vs1.Length > 0) { v1_h = int.Parse(vs1[0]); }
        int v2_h = 0;
        if (vs2.Length > 0) { v2_h = int.Parse(vs2[0]); }

        if (v1_h > v2_h) { return 1; }
        else if (v1_h < v2_h) { return -1; }

        int v1_m = 0;
        if (vs1.Length > 1) { v1_m = int.Parse(vs1[1]); }
        int v2_m = 0;
        if (vs2.Length > 1) { v2_m = int.Parse(vs2[1]); }
        if (v1_m > v2_m) { return 1; }
        else if (v1_m < v2_m) { return -1; }

        int v1_l = 0;
        if (vs1.Length > 2) { v1_l = int.Parse(vs1[2]); }
        int v2_l = 0;
        if (vs2.Length > 2) { v2_l = int.Parse(vs2[2]); }

        if (v1_l > v2_l) { return 1; }
        else if (v1_l < v2_l) { return -1; }

        return 1;
    }

    public void ShowToast(string message)
    {
        // A new Java plugin object is made on every call; AndroidJavaObject works only in an
        // Android player.
        AndroidJavaObject toast = new AndroidJavaObject("jp.garvetra.mo.pvt.aww.plugin.android.ToastPlugin");
        toast.Call("Show", message);
    }

    // インスタンスを初期化する
    public void CleanUp()
    {
        _instance = null;
    }

}
