/*
 * Runs the first-launch screen: the player taps to start, agrees to the terms and confirms a
 * privacy screen before the game changes to the "Home" scene. Start loads the saved player data,
 * then wires button listeners and EventTrigger entries onto child objects found by path, and fills
 * their texts from MultiTextManager. The player's countryRegion decides which tap panel and which
 * optional buttons appear. A single integer, state, records which layer is on top; the open and
 * close handlers update it so that Escape in Update can close that layer, or ask to quit when
 * nothing is open. The terms and privacy pages share one WebViewObject, which is set up again each
 * time a page opens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class KiyakuController : MonoBehaviour
{
    private DPCommon dpcommon;              // DPCommonの
    private GameObject countrySelect;       // 国選択ダイアログ
    private GameObject agreePopup;          // 同意ダイアログ
    private GameObject privacyConfirm;      // 個人情報の取り扱いに関する確認画面
    private GameObject termWindow;          // 規約参照時の確認画面
    private GameObject webViewFrame;        // 利用規約表示Frame
    private WebViewObject webViewObject;    // 利用規約表示WebView領域
    private Animator bigviper = null;       // ビックバイパー演出用
    private PlayerData player;              // プレイヤー情報

    private string selectedCountry = String.Empty;    // 選択された国を格納

    /// <summary>
    /// Names the layer on top for the Escape handling in Update: 0 nothing open, 1 country select,
    /// 2 agree dialog, 3 privacy confirm, 4 terms web view opened from the agree dialog, 5 privacy
    /// web view opened from privacy confirm, 11 quit popup, 12 re-agree popup. Open and close
    /// handlers set it so Escape closes the right layer.
    /// </summary>
    private int state = 0;

    //2重打ち防止用
    private bool forbbidenTapToStartFlag = false;
    /// <summary>
    /// Both tap coroutines set this time along with the flag. Update clears the flag on the first
    /// frame where more than allowTime (two seconds) has passed since then.
    /// </summary>
    private DateTime reloadTapToStartTime;
    private TimeSpan allowTime = new TimeSpan(0, 0, 2);// これ以上経過でアニメーション再生可
    private TimeSpan pastTime;

    private bool firstFlag = false;

    /// <summary>
    /// クラスの初期化処理
    ///
    /// 画面で利用する画面モジュールやユーティリティモジュールの初期化はここで行う
    /// </summary>
    private void Awake()
    {
        Debug.Log("awake KiyakuController.");
        // Fetched in Awake so that Start, Update and OnDestroy all use the same DPCommon instance.
        dpcommon = DPCommon.getInstance();
    }


    // Update is called once per frame
    /// <summary>
    /// 描画直前の更新
    ///
    /// 画面移行処理をここで行う
    /// </summary>
    void Update()
    {
        //2重タップ防止
        if (forbbidenTapToStartFlag == true)
        {
            // While the flag is set, both tap coroutines skip their body, so taps in this window
            // do nothing. Example: a tap at 10.0 s blocks taps until a frame after 12.0 s sees a
            // pastTime of, say, 2.02 s and clears the flag.
            pastTime = DateTime.Now - reloadTapToStartTime;
            if (pastTime > allowTime)
            {
                forbbidenTapToStartFlag = false;
            }
        }
        // Unity also reports the Android back button as Escape. Each case closes the layer named
        // by state and moves state to the layer beneath it.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            switch (state)
            {
                case 0:
                    {
                        // With nothing open, Escape asks whether to quit. Yes calls
                        // FinishAppCallback; No calls NoCallback, which puts state back to 0.
                        string message = MultiTextManager.GetText("cmnkey01");
                        dpcommon.ShowPopupYesNo(message, false, FinishAppCallback, NoCallback);
                        state = 11;
                        break;
                    }
                case 1:
                    {
                        soundManager.instance.Play("SE_CANCEL");
                        // The country dialog stays active. Lowering its canvas sorting order to 0
                        // is how this screen closes it, the same way CloseCountrySelect does.
                        countrySelect.gameObject.GetComponent<Canvas>().sortingOrder = 0;
                        state = 0;
                        break;
                    }
                case 2:
                    {
                        soundManager.instance.Play("SE_CANCEL");
                        agreePopup.SetActive(false);
                        state = 0;
                        break;
                    }
                case 3:
                    {
                        // ClosePrivacyConfirm does not change state, so state is reset here.
                        ClosePrivacyConfirm();
                        state = 0;
                        break;
                    }
                case 4:
                    {
                        soundManager.instance.Play("SE_CANCEL");
                        CloseWebView();
                        // The terms page is opened from the agree dialog, so closing it returns to
                        // state 2 rather than 0.
                        state = 2;
                        break;
                    }
                case 5:
                    {
                        soundManager.instance.Play("SE_CANCEL");
                        CloseWebView();
                        // The privacy pages are opened from the privacy confirm screen, so closing
                        // them returns to state 3.
                        state = 3;
                        break;
                    }
                case 11:
                    {
                        soundManager.instance.Play("SE_CANCEL");
                        dpcommon.CloseCurrentPopupYesNo();
                        state = 0;
                        break;
                    }
                case 12:
                    {
                        soundManager.instance.Play("SE_CANCEL");
                        dpcommon.CloseCurrentPopupYes();
                        state = 0;
                        break;
                    }
                default:
                    break;

            }
        }
    }
    /// <summary>
    /// 画面の初期化処理
    ///
    /// 表示前に行いたい処理をここに記述する
    /// </summary>
    void Start()
    {
        Debug.Log("start KiyakuController.");
        try
        {
            dpcommon.initialize(true);
            // The order matters. LoadData must fill player before InitUI reads countryRegion, and
            // InitUI must assign countrySelect and agreePopup before UITranslation writes their
            // texts.
            LoadData();
            InitUI();
            UITranslation();
        }
        catch (Exception e)
        {
            // Any failure during setup turns on the common exception handler, and the exception is
            // rethrown so it still propagates.
            dpcommon.EnableExceptionHandler();
            throw e;
        }
    }
    /// <summary>
    /// プレイヤー情報を取得
    /// </summary>
    private void LoadData()
    {
        // The returned player object is kept for the life of the screen. The agree and privacy
        // handlers change it and write it back through DataManager.SaveData.
        player = DataManager.getPlayerData(true);
    }
    /// <summary>
    /// 画面のUIの初期化
    /// </summary>
    private void InitUI()
    {
        // TapToStartから遷移
        GameObject tap = null;
        // A countryRegion equal to ConfirmController.REGION_JAPAN selects the jpn tap panel, and
        // any other value selects english. The panel that is not chosen is deactivated.
        if (player.countryRegion == ConfirmController.REGION_JAPAN)
        {
            tap = transform.Find("UI.FirstOpen").Find("jpn").gameObject;
            transform.Find("UI.FirstOpen").Find("english").gameObject.SetActive(false);
        }
        else
        {
            tap = transform.Find("UI.FirstOpen").Find("english").gameObject;
            transform.Find("UI.FirstOpen").Find("jpn").gameObject.SetActive(false);
        }
        tap.SetActive(true);
        GameObject tapToStart = GameObject.Find("UI.FirstOpen");
        // 国選択ダイアログのセットアップ
        // tap
        Button clickTapToStart = tap.transform.Find("button.TapToStart").gameObject.GetComponent<Button>();
        // Whatever the region, the chosen panel's tap button goes through OpenAgreePopupForJP.
        // That leads to the agree dialog, or straight to privacy confirm if the player has already
        // agreed.
        clickTapToStart.onClick.AddListener(OpenAgreePopupForJP);
        // アプリのVersion表示を行う
        GameObject.Find("text.Version").GetComponent<Text>().text = "Version " + Application.version;

        countrySelect = transform.Find("UI.Country").gameObject;

        Button yes = countrySelect.transform.Find("Viewport").Find("Button.Yes").gameObject.GetComponent<Button>();
        // Yes starts disabled because the dropdown starts on the "---" placeholder at index 0.
        // ChangeCountryValue enables it once a real country is picked.
        yes.interactable = false;
        countrySelect.transform.Find("Viewport").Find("Button.Yes").gameObject.GetComponent<Button>().onClick.AddListener(OpenAgreePopup);
        countrySelect.transform.Find("Viewport").Find("Button.No").gameObject.GetComponent<Button>().onClick.AddListener(CloseCountrySelect);
        Dropdown selectCountryDropdown = countrySelect.transform.Find("Viewport").Find("Dropdown").gameObject.GetComponent<Dropdown>();
        // The delegate ignores the new index that is passed in and hands over the dropdown itself,
        // whose value ChangeCountryValue reads.
        selectCountryDropdown.onValueChanged.AddListener(delegate {
            ChangeCountryValue(selectCountryDropdown);
        });
        //agreepopup
        agreePopup = transform.Find("UI.TermsYesNo").gameObject;
        Button term = agreePopup.transform.Find("button_term").gameObject.GetComponent<Button>();
        term.onClick.AddListener(OpenKiyakuPopup);
        Button adidTerm = agreePopup.transform.Find("button_Android").gameObject.GetComponent<Button>();
        // The ad ID button is shown and given a listener only when countryRegion equals
        // REGION_OTHER. For every other region it is hidden and has no listener.
        if (player.countryRegion == ConfirmController.REGION_OTHER)
        {
            adidTerm.gameObject.SetActive(true);
            adidTerm.onClick.AddListener(OpenAndroidAdidUsageTerm);
        }
        else
        {
            adidTerm.gameObject.SetActive(false);
        }


        Button agreeYes = agreePopup.transform.Find("Button.Yes").gameObject.GetComponent<Button>();
        agreeYes.onClick.AddListener(PushAgreeAction);
        Button agreeNo = agreePopup.transform.Find("Button.No").gameObject.GetComponent<Button>();
        agreeNo.onClick.AddListener(CloseAgreePopup);
        // A click on the bg_grid backdrop behind the agree dialog is caught by an EventTrigger
        // entry added at runtime. Unlike Button.No, which saves and changes to the Confirm scene,
        // this only hides the dialog and resets state to 0.
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerClick;
        entry.callback.AddListener((eventData) => { PushCloseAgreePopupAction((PointerEventData)eventData); });
        agreePopup.transform.Find("bg_grid").gameObject.GetComponent<EventTrigger>().triggers.Add(entry);

        //KiyakuWebview
        termWindow = transform.Find("UI.Terms").gameObject;
        webViewFrame = termWindow.transform.Find("WebViewFrame").gameObject;
        // One WebViewObject serves the terms, privacy policy and privacy notice pages. Each Show
        // method calls Init on it again before loading its page.
        webViewObject = webViewFrame.transform.Find("WebView").gameObject.GetComponent<WebViewObject>();

        privacyConfirm = transform.Find("UI.PrivacyConfirm").gameObject;
        Button pcConfirm = privacyConfirm.transform.Find("Viewport").Find("Button.Confim").gameObject.GetComponent<Button>();
        pcConfirm.onClick.AddListener(PushPrivacyConfirmButtonAction);

        // Backdrop clicks on the privacy confirm screen close it through ClosePrivacyConfirm.
        EventTrigger.Entry entryClosePrivacyConfirm = new EventTrigger.Entry();
        entryClosePrivacyConfirm.eventID = EventTriggerType.PointerClick;
        entryClosePrivacyConfirm.callback.AddListener((eventData) => { PushClosePrivacyConfirmAction((PointerEventData)eventData); });
        privacyConfirm.transform.Find("bg_grid").gameObject.GetComponent<EventTrigger>().triggers.Add(entryClosePrivacyConfirm);

        // The static flag is cleared as soon as it is read, so the re-agree notice shows once each
        // time the flag is set. State 12 lets Escape close the notice, and its Yes button calls
        // NoCallback, which returns state to 0.
        if (DPCommon.showReagreePopupFlg)
        {
            DPCommon.showReagreePopupFlg = false;
            // Unity rich-text color tags turn the first message red; the second message follows
            // after a blank line.
            string lbl1 = "<color=#ff0000>" + MultiTextManager.GetText("cmnkey11") + "</color>";
            string lbl2 = MultiTextManager.GetText("kkkey01");
            dpcommon.ShowPopupYes(lbl1 + "\n\n" + lbl2, false, NoCallback, false, DPCommon.POPUP_POSITION_CENTER, DPCommon.POPUP_ALIGN_CENTER);
            state = 12;
        }

        // Animationの設定
        bigviper = GameObject.Find("bigviper").GetComponent<Animator>();
        // Runs for as long as this component lives. Unity stops the coroutine when the object is
        // destroyed.
        StartCoroutine(FlyBigviper());
    }
    /// <summary>
    /// UIの翻訳対応
    /// </summary>
    private void UITranslation()
    {
        // 国選択
        countrySelect.transform.Find("Viewport").Find("maintext").gameObject.GetComponent<Text>().text = MultiTextManager.GetText("kkkey31");
        countrySelect.transform.Find("Viewport").Find("Button.Yes").Find("Yes_text1").gameObject.GetComponent<Text>().text = MultiTextManager.GetText("kkkey32");
        countrySelect.transform.Find("Viewport").Find("Button.No").Find("No_text").gameObject.GetComponent<Text>().text = MultiTextManager.GetText("kkkey33");

        // 同意
        agreePopup.transform.Find("maintext").gameObject.GetComponent<Text>().text = MultiTextManager.GetText("kkkey21");
        agreePopup.transform.Find("subtext2").gameObject.GetComponent<Text>().text = MultiTextManager.GetText("kkkey23");
        agreePopup.transform.Find("button_term").Find("term").gameObject.GetComponent<Text>().text = MultiTextManager.GetText("cmnkey13");
        agreePopup.transform.Find("button_Android").Find("term").gameObject.GetComponent<Text>().text = MultiTextManager.GetText("kkkey27");
        // dpcLanguage is compared with the exact string "Japanese". Only in that case is the ad ID
        // button text set to size 29.
        if (dpcommon.dpcLanguage.Equals("Japanese"))
        {
            agreePopup.transform.Find("button_Android").Find("term").gameObject.GetComponent<Text>().fontSize = 29;
        }
        agreePopup.transform.Find("Button.Yes").Find("Yes_text1").gameObject.GetComponent<Text>().text = MultiTextManager.GetText("kkkey25");
        agreePopup.transform.Find("Button.No").Find("No_text").gameObject.GetComponent<Text>().text = MultiTextManager.GetText("kkkey26");
    }

    /// <summary>
    /// 国選択プルダウン作成
    /// </summary>
    private void makeCountrySelectDropDown()
    {
        Dropdown selectCountryDropdown = countrySelect.transform.Find("Viewport").Find("Dropdown").gameObject.GetComponent<Dropdown>();
        // Rebuilds the list with the "---" placeholder at index 0, followed by each
        // COUNTRY_LIST_EN value in the order the dictionary enumerates them. Option i (i ≥ 1) is
        // therefore the i-th entry's country name.
        selectCountryDropdown.ClearOptions();

        Dropdown.OptionData beforeSelect = new Dropdown.OptionData();
        beforeSelect.text = "---";
        selectCountryDropdown.options.Add(beforeSelect);
        // The caption Label is set directly because OpenAgreePopup later reads this Label's text,
        // not the dropdown index, to find the country code.
        selectCountryDropdown.transform.Find("Label").gameObject.GetComponent<Text>().text = "---";


        Dictionary<string, string> COUNTRY_LIST_EN = PuzzleConst.COUNTRY_LIST_EN;
        foreach (KeyValuePair<string, string> country in COUNTRY_LIST_EN)
        {
            Dropdown.OptionData option = new Dropdown.OptionData();
            option.text = country.Value;
            selectCountryDropdown.options.Add(option);
        }
        selectCountryDropdown.value = 0;
    }
    /// <summary>
    /// 国選択表示処理
    /// ここから規約の同意へ
    /// </summary>
    private void OpenCountrySelect()
    {
        // Plays the tap sound and starts the animated move to the country dialog. The coroutine
        // itself blocks repeated taps.
        soundManager.instance.Play("SE_SPECIAL_01");
        StartCoroutine(OpenCountrySelectAnimation());
    }

    private void OpenAgreePopupForJP()
    {
        // Follows the same pattern as OpenCountrySelect, but the coroutine ends at the agree
        // dialog instead of the country dialog.
        soundManager.instance.Play("SE_SPECIAL_01");
        StartCoroutine(OpenAgreePopupAnimation());
    }


    /// <summary>
    /// 国のセレクトの値が変わったときのコールバック
    /// </summary>
    /// <param name="change"></param>
    private void ChangeCountryValue(Dropdown change)
    {
        // Index 0 is the "---" placeholder, so only a real country enables Yes. Moving back to the
        // placeholder disables it again.
        if (change.value != 0)
        {
            Button yes = countrySelect.transform.Find("Viewport").Find("Button.Yes").gameObject.GetComponent<Button>();
            yes.interactable = true;
        }
        else
        {
            countrySelect.transform.Find("Viewport").Find("Button.Yes").gameObject.GetComponent<Button>().interactable = false;
        }
    }

    /// <summary>
    /// TapToStartアニメーション再生後に国選択へ移る
    /// </summary>
    /// <returns></returns>
    public IEnumerator OpenCountrySelectAnimation()
    {
        // Guards against double taps. The flag set here is cleared by Update after two seconds, so
        // the one-second reaction below cannot be started again while it plays.
        if (forbbidenTapToStartFlag == false)
        {
            forbbidenTapToStartFlag = true;
            reloadTapToStartTime = DateTime.Now;

            // Finds the tap button by name across the whole scene. Calling Update(0) right after
            // Play applies the reaction state at once instead of waiting for the next animator
            // tick.
            Animator anim = GameObject.Find("button.TapToStart").GetComponent<Animator>();
            anim.Play("tap_to_start_reaction");
            anim.Update(0);
            // Lets the reaction animation play for one second before the next screen opens.
            yield return new WaitForSeconds(1);
            // 同意有無の判定 未同意なら国選択ダイアログへ遷移する
            if (player.agreeFlag == true)
            {
                // A player who has already agreed, whether earlier in this run or from saved data,
                // skips the agree step and goes straight to privacy confirm.
                OpenPrivacyConfirm();
                state = 3;
            }
            else {
                countrySelect.SetActive(true);
                // Sorting order 2 brings the country canvas to the front; the close paths set it
                // back to 0.
                countrySelect.gameObject.GetComponent<Canvas>().sortingOrder = 2;
                state = 1;
            }


            // Returns the button to its idle animation, whichever screen was opened.
            anim.Play("tap_to_start");
            anim.Update(0);
        }
    }
    /// <summary>
    /// TapToStartアニメーション再生後に同意ダイアログへ移る
    /// </summary>
    /// <returns></returns>
    public IEnumerator OpenAgreePopupAnimation()
    {
        // Uses the same guard and timing as OpenCountrySelectAnimation. The difference is that a
        // player who has not agreed goes directly to the agree dialog (state 2) without the
        // country dialog.
        if (forbbidenTapToStartFlag == false)
        {
            forbbidenTapToStartFlag = true;
            reloadTapToStartTime = DateTime.Now;

            Animator anim = GameObject.Find("button.TapToStart").GetComponent<Animator>();
            anim.Play("tap_to_start_reaction");
            anim.Update(0);
            yield return new WaitForSeconds(1);
            // 同意有無の判定 未同意なら同意ダイアログへ遷移する
            if (player.agreeFlag == true)
            {
                OpenPrivacyConfirm();
                state = 3;
            }
            else
            {
                agreePopup.SetActive(true);
                state = 2;
            }

            anim.Play("tap_to_start");
            anim.Update(0);
        }
    }

    /// <summary>
    /// Androidの広告ID利用承諾を促す画面を開く
    /// </summary>
    public void OpenAndroidAdidUsageTerm()
    {
        soundManager.instance.Play("SE_TAP");
        string url;
        // Opens the page outside the app through Application.OpenURL rather than in the shared web
        // view. dpcLanguage chooses the language variant.
        if (dpcommon.dpcLanguage.Equals("Japanese"))
        {
            url = "https://legal.garvetra.com/games/android/terms/ad_attention/ja/";
        }
        else
        {
            url = "https://legal.garvetra.com/games/android/terms/ad_attention/en/";
        }
        Application.OpenURL(url);
    }

    /// <summary>
    /// 国選択を閉じるボタン押下時の動作
    /// </summary>
    private void CloseCountrySelect()
    {
        soundManager.instance.Play("SE_CANCEL");
        // Only lowers the sorting order; the dialog object stays active, and state returns to 0.
        countrySelect.gameObject.GetComponent<Canvas>().sortingOrder = 0;
        state = 0;
    }

    /// <summary>
    /// 規約に同意するポップアップ
    /// </summary>
    private void OpenAgreePopup()
    {
        soundManager.instance.Play("SE_TAP");
        // 日本語以外の場合はダイアログで選択した国名を変数に格納する
        if (dpcommon.dpcLanguage.Equals("Japanese"))
        {
            selectedCountry = "JP";
        }
        else
        {
            string lableText = countrySelect.transform.Find("Viewport").Find("Dropdown").Find("Label").gameObject.GetComponent<Text>().text;
            selectedCountry = FindLabelToCountryCode(lableText);
        }
        // The country dialog drops behind the agree dialog, which becomes the top layer (state 2).
        countrySelect.gameObject.GetComponent<Canvas>().sortingOrder = 0;
        agreePopup.SetActive(true);
        state = 2;
    }


    private void CloseAgreePopup()
    {
        soundManager.instance.Play("SE_CANCEL");
        // Declining resets countryRegion to 0 and saves it before changing to the Confirm scene,
        // with 0.3f as the second argument.
        player.countryRegion = 0;
        DataManager.SaveData(player);
        SingletonMonoBehaviour<SceneNavigator>.Instance.Change("Confirm", 0.3f);
    }

    private void OpenKiyakuPopup()
    {
        soundManager.instance.Play("SE_SELECT");
        string url;
        // countryRegion chooses the terms page: REGION_JAPAN gets one variant and any other region
        // gets the other.
        if (player.countryRegion == ConfirmController.REGION_JAPAN)
        {
            url = "https://aww.mo.garvetra.net/aww/web/kiyaku_ja.html";
        }
        else
        {
            url = "https://aww.mo.garvetra.net/aww/web/kiyaku_en.html";
        }
        webViewFrame.transform.Find("tittle").gameObject.GetComponent<Text>().text = MultiTextManager.GetText("cmnkey13");
        ShowKiyakuWebView(url);
        // State 4 makes Escape close the web view and return to the agree dialog.
        state = 4;
    }
    /// <summary>
    /// 同意ダイアログを閉じる
    /// </summary>
    private void PushCloseAgreePopupAction(PointerEventData eventData)
    {
        soundManager.instance.Play("SE_CANCEL");
        // Only hides the agree dialog. Nothing is saved and the scene does not change.
        agreePopup.SetActive(false);
        state = 0;
    }
    private void PushAgreeAction()
    {
        try
        {
            soundManager.instance.Play("SE_TAP");
            // Records agreement, the current date from DateUtil and selectedCountry on the player,
            // saves, then opens privacy confirm. Because agreeFlag is saved, both tap coroutines
            // later go straight to privacy confirm.
            player.agreeFlag = true;
            player.SetAgreeDate(DateUtil.GetCurrentDateTime());
            player.country = selectedCountry;
            DataManager.SaveData(player);
            OpenPrivacyConfirm();
        }
        catch (Exception e)
        {
            // A failure while saving or opening the next screen turns on the common exception
            // handler, and the exception is rethrown.
            dpcommon.EnableExceptionHandler();
            throw e;
        }
    }

    /// <summary>
    /// プライバシー確認画面閉じる
    /// </summary>
    private void PushClosePrivacyConfirmAction(PointerEventData eventData)
    {
        // ここでクローズする必要あり
        ClosePrivacyConfirm();
    }

    /// <summary>
    /// プライバシー確認画面表示
    /// </summary>
    private void OpenPrivacyConfirm()
    {
        // Exceptionハンドリングを考慮して表示処理を行う
        try
        {
            soundManager.instance.Play("SE_TAP");
            // The privacy screen replaces the agree dialog: one is activated and the other hidden
            // in the same step.
            privacyConfirm.SetActive(true);
            agreePopup.SetActive(false);

            Transform viewPort = privacyConfirm.transform.Find("Viewport");
            // player.country, set by PushAgreeAction or loaded from saved data, picks the variant.
            // For a code in GDPR_COUNTRY_LIST, the confirm button starts disabled and only the
            // load callback in ShowPrivacyNoticeWebView enables it, so the notice page must load
            // before the player can confirm.
            if (isGDPRCountry(player.country))
            {
                viewPort.Find("Button.Confim").gameObject.GetComponent<Button>().interactable = false;
                viewPort.Find("maintext").gameObject.GetComponent<Text>().text = MultiTextManager.GetText("kkkey34");
                viewPort.Find("button_privacy").Find("term").gameObject.GetComponent<Text>().text = MultiTextManager.GetText("cmnkey15");
                // This method runs each time the screen opens, so listeners are cleared before one
                // is added. Without the clear, repeated openings would stack handlers and call the
                // page opener more than once per tap.
                viewPort.Find("button_privacy").gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
                viewPort.Find("button_privacy").gameObject.GetComponent<Button>().onClick.AddListener(OpenPrivacyNoticePopup);
                viewPort.Find("Button.Confim").Find("text").gameObject.GetComponent<Text>().text = MultiTextManager.GetText("kkkey37");
            }
            else
            {
                viewPort.Find("Button.Confim").gameObject.GetComponent<Button>().interactable = true;
                viewPort.Find("maintext").gameObject.GetComponent<Text>().text = MultiTextManager.GetText("kkkey35");
                viewPort.Find("button_privacy").Find("term").gameObject.GetComponent<Text>().text = MultiTextManager.GetText("cmnkey14");
                viewPort.Find("button_privacy").gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
                viewPort.Find("button_privacy").gameObject.GetComponent<Button>().onClick.AddListener(OpenPrivacyPolicyPopup);
                viewPort.Find("Button.Confim").Find("text").gameObject.GetComponent<Text>().text = MultiTextManager.GetText("kkkey36");
            }

            // State is set here as well as by the callers, so every route into this screen leaves
            // Escape pointing at it.
            state = 3;
        }
        catch (Exception e)
        {
            dpcommon.EnableExceptionHandler();
            throw e;
        }
    }

    /// <summary>
    /// プライバシー確認画面確認ボタン押下
    /// </summary>
    private void PushPrivacyConfirmButtonAction()
    {
        try
        {
            soundManager.instance.Play("SE_TAP");
            // privacyAgreeFlag is saved before the change to the Home scene; if saving throws, the
            // scene change is never reached.
            player.privacyAgreeFlag = true;
            DataManager.SaveData(player);
            SingletonMonoBehaviour<SceneNavigator>.Instance.Change("Home", 0.3f);
        }
        catch (Exception e)
        {
            dpcommon.EnableExceptionHandler();
            throw e;
        }
    }
    /// <summary>
    /// プライバシーポリシー遷移
    /// </summary>
    private void OpenPrivacyPolicyPopup()
    {
        soundManager.instance.Play("SE_SELECT");
        string url;
        if (player.countryRegion == ConfirmController.REGION_JAPAN)
        {
            url = "https://www.garvetra.com/games/privacy/";
        }
        else
        {
            url = "https://www.garvetra.com/games/privacy/";
        }
        webViewFrame.transform.Find("tittle").gameObject.GetComponent<Text>().text = MultiTextManager.GetText("cmnkey14");
        ShowPrivacyPolicyWebView(url);
        // State 5 makes Escape close the web view and return to the privacy confirm screen.
        state = 5;
    }
    /// <summary>
    /// プライバシーノーティス遷移
    /// </summary>
    private void OpenPrivacyNoticePopup()
    {
        soundManager.instance.Play("SE_SELECT");
        // The load callback of ShowPrivacyNoticeWebView is what enables the confirm button for
        // GDPR countries.
        string url = "https://aww.mo.garvetra.net/aww/web/privacy_notice_en.html";
        webViewFrame.transform.Find("tittle").gameObject.GetComponent<Text>().text = MultiTextManager.GetText("cmnkey15");
        ShowPrivacyNoticeWebView(url);
        state = 5;
    }
    /// <summary>
    /// プライバシー確認画面閉じる
    /// </summary>
    private void ClosePrivacyConfirm()
    {
        // Hides the screen but leaves state unchanged; the Escape path resets state itself.
        soundManager.instance.Play("SE_CANCEL");
        privacyConfirm.SetActive(false);
    }

    /// <summary>
    /// アプリ終了ボタン押下時のコールバック
    /// </summary>
    public void FinishAppCallback()
    {
        dpcommon.QuitApplication();
    }
    /// <summary>
    /// Serves as the No callback of the quit popup and as the Yes callback of the re-agree popup;
    /// both need only state back at 0.
    /// </summary>
    public void NoCallback()
    {
        state = 0;
    }
    /// <summary>
    /// ビックバイパー演出用
    /// </summary>
    /// <returns></returns>
    public IEnumerator FlyBigviper()
    {
        // An endless cycle: wait 4 s, play Start, poll until one play has finished, then wait 4 s
        // more before the loop waits again. With a 2 s clip, Start begins at 4 s, 14 s, 24 s and
        // so on, a 10 s period.
        while (true)
        {
            yield return new WaitForSeconds(4);
            bigviper.Play("Start");
            // Animation再生終了までwait
            while (true)
            {
                AnimatorStateInfo animInfo = bigviper.GetCurrentAnimatorStateInfo(0);
                // normalizedTime counts completed loops of the current state on layer 0. A value ≥
                // 1.0 therefore means one full play, and the check ends the wait after the first
                // pass even on a looping clip.
                if (animInfo.normalizedTime >= 1.0f)
                {
                    break;
                }
                yield return null;
            }
            yield return new WaitForSeconds(4);
        }
    }

    /// <summary>
    /// 利用規約表示を行う
    /// </summary>
    /// <param name="url"></param>
    private void ShowKiyakuWebView(string url)
    {
        // With no network, the method shows the cmnkey92 message and returns before the web view
        // or termWindow is touched.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("Internet not reachable.");
            string lbl = MultiTextManager.GetText("cmnkey92");
            dpcommon.ShowPopupYes(lbl);
            return;
        }
        // Registers this page's callbacks on every open. An error hides termWindow and shows the
        // same cmnkey92 message; a successful load only logs.
        webViewObject.Init(
            cb: null,
            err: (msg) =>
            {
                Debug.Log("error!!!!");
                termWindow.SetActive(false);
                string lbl = MultiTextManager.GetText("cmnkey92");
                dpcommon.ShowPopupYes(lbl);
            },
            ld: (msg) =>
            {
                Debug.Log("success!!!!");
            },
            transparent: false
        );
        // ビューの表示を行う
        termWindow.SetActive(true);
        webViewObject.LoadURL(url);
        // Margins are a twentieth of the screen width on the left and right and a sixth of the
        // height on the top and bottom. On 1080×1920 that is 54 px and 320 px, leaving a 972×1280
        // view.
        webViewObject.SetMargins(Screen.width / 20, Screen.height / 6, Screen.width / 20, Screen.height / 6);
        webViewObject.SetVisibility(true);
    }

    private void ShowPrivacyPolicyWebView(string url)
    {
        // Follows the same steps as ShowKiyakuWebView; only the URL passed in differs.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("Internet not reachable.");
            string lbl = MultiTextManager.GetText("cmnkey92");
            dpcommon.ShowPopupYes(lbl);
            return;
        }
        webViewObject.Init(
            cb: null,
            err: (msg) =>
            {
                Debug.Log("error!!!!");
                termWindow.SetActive(false);
                string lbl = MultiTextManager.GetText("cmnkey92");
                dpcommon.ShowPopupYes(lbl);
            },
            ld: (msg) =>
            {
                Debug.Log("success!!!!");
            },
            transparent: false
        );
        // ビューの表示を行う
        termWindow.SetActive(true);
        webViewObject.LoadURL(url);
        webViewObject.SetMargins(Screen.width / 20, Screen.height / 6, Screen.width / 20, Screen.height / 6);
        webViewObject.SetVisibility(true);
    }

    private void ShowPrivacyNoticeWebView(string url)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("Internet not reachable.");
            string lbl = MultiTextManager.GetText("cmnkey92");
            dpcommon.ShowPopupYes(lbl);
            return;
        }
        webViewObject.Init(
            cb: null,
            err: (msg) =>
            {
                Debug.Log("error!!!!");
                termWindow.SetActive(false);
                string lbl = MultiTextManager.GetText("cmnkey92");
                dpcommon.ShowPopupYes(lbl);
            },
            ld: (msg) =>
            {
                Debug.Log("success!!!!");
                // Unlike the other two Show methods, a successful load here enables the privacy
                // confirm button that OpenPrivacyConfirm disabled for GDPR countries.
                privacyConfirm.transform.Find("Viewport").Find("Button.Confim").gameObject.GetComponent<Button>().interactable = true;
            },
            transparent: false
        );
        // ビューの表示を行う
        termWindow.SetActive(true);
        webViewObject.LoadURL(url);
        webViewObject.SetMargins(Screen.width / 20, Screen.height / 6, Screen.width / 20, Screen.height / 6);
        webViewObject.SetVisibility(true);
    }
    /// <summary>
    /// 利用規約表示を閉じる
    /// </summary>
    public void CloseWebView()
    {
        soundManager.instance.Play("SE_CANCEL");
        // Both steps are needed: termWindow holds the frame and title, while the web view's own
        // visibility is set separately through SetVisibility.
        termWindow.SetActive(false);
        webViewObject.SetVisibility(false);
    }

    /// <summary>
    /// 選択された国名から国コードを返却する
    /// </summary>
    /// <param name="labelText"></param>
    /// <returns></returns>
    public string FindLabelToCountryCode(string labelText)
    {
        Dictionary<string, string> COUNTRY_LIST_EN = PuzzleConst.COUNTRY_LIST_EN;
        foreach (KeyValuePair<string, string> country in COUNTRY_LIST_EN)
        {
            // A linear search by display name, where the first entry with a matching value wins. A
            // label with no match, such as the "---" placeholder, falls through to
            // DPCLogicalException.
            if (country.Value.Equals(labelText))
            {
                return country.Key;
            }
        }
        throw new DPCLogicalException("Supecified labelText is not define country code. labelText=" + labelText);
    }
    /// <summary>
    /// 国コードから国名のテキストを返却する
    /// </summary>
    /// <param name="countryCode"></param>
    /// <returns></returns>
    public string FindCountryCodeToLabel(string countryCode) {
        Dictionary<string, string> COUNTRY_LIST_EN = PuzzleConst.COUNTRY_LIST_EN;
        foreach (KeyValuePair<string, string> country in COUNTRY_LIST_EN)
        {
            // The reverse of FindLabelToCountryCode: an exact, case-sensitive match on the code
            // that throws DPCLogicalException when nothing matches.
            if (country.Key.Equals(countryCode))
            {
                return country.Value;
            }
        }
        throw new DPCLogicalException("Supecified country code is not define country code. country code=" + countryCode);
    }

    /// <summary>
    /// GDPRに準じる地域の国コードか調べる
    /// </summary>
    /// <param name="countryCode"></param>
    /// <returns></returns>
    public bool isGDPRCountry(string countryCode)
    {
        // Compares exactly and case-sensitively against each listed code; a null or unlisted code
        // returns false.
        foreach (string code in PuzzleConst.GDPR_COUNTRY_LIST) {
            if (code.Equals(countryCode))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// クラス破棄時の処理
    /// </summary>
    void OnDestroy()
    {
        Debug.Log("Destroy Controller.");
        // Releases the shared DPCommon state when this controller is destroyed, for instance on a
        // scene change.
        dpcommon.CleanUp();
    }
}
