/*
 * Drives the home screen. On Start it loads the player, puzzle and clear data and derives a clear
 * rate that unlocks slots. It then flags slots that must stop, wires the UI and draws the three
 * normal slots and the boss slot from their saved flags. Update runs a one-shot chain of popups
 * (news, slot-unlock animation, all-complete message, review); each step waits until a callback
 * clears the previous chainFlag. Update also ticks the boss countdown and handles the back key
 * through the integer state field. Tapping a slot resumes its assigned puzzle or draws a new one,
 * saves PlayerData and PuzzleData, and loads the PlayGame scene, writing the slot selector's open
 * state to PlayerPrefs first so Start can reopen it on return.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// Almost every UI element is reached with transform.Find or GameObject.Find using fixed names.
/// Renaming an object in the scene hierarchy makes the matching lookup return null, which fails as
/// soon as its component is read during Start or a tap.
/// </summary>
public  class HomeController : MonoBehaviour {
    /**
     * リコメンドインタースティシャルの読み込みフラグ
     */
    private bool showInterstatial = true;

    /// (static)ゲームを終えて、ホーム画面に戻った時、元の表示状態に戻す為のPrefsキー
    public const string KEY_SCENE_APPEARANCE = "home-scene-appearance";

    /// <summary>
    /// DPCommon singleton, fetched in Awake so it exists before Start calls initialize and before
    /// any catch block calls EnableExceptionHandler.
    /// </summary>
    private DPCommon      dpcommon;
    /// <summary>
    /// Master list loader. It feeds the clear-rate denominator, the gacha pools and the MasterData
    /// lookups used to fill a slot after a puzzle id is drawn.
    /// </summary>
    private MasterLoader  master;
    /// <summary>
    /// Player and puzzle state are loaded together in LoadData. PlayGame, the debug actions and the
    /// unlock and stop checks mutate them in place, and changes persist only once
    /// DataManager.SaveData is called.
    /// </summary>
    private PlayerData    player;
    private PuzzleData    puzzle;
    /// <summary>
    /// Clear records, built from the master list chosen by allCompleteFlag. They provide the clear
    /// count behind the rate, the gacha draws, the review thresholds and the new-icon checks.
    /// </summary>
    private PuzzleClearData clear;

    // スロット開始
    private Button mainPuzzleButton; // メインスロット
    /// <summary>
    /// Root of the slot selector panel. Its activeSelf is what SaveSceneAppearanceState records
    /// before leaving the scene.
    /// </summary>
    private GameObject puzzleSlot; // スロットの内容
    /// <summary>
    /// Holds the slot buttons. OpenSelectPuzzleWindow shows it only after the open animation passes
    /// 80 percent. Popup close handlers read its activeInHierarchy to decide whether the back key
    /// should return to state 1 (selector open) or state 0.
    /// </summary>
    private GameObject asyncLoad;
    private Button puzzleSlotButton1;
    private Button puzzleSlotButton2;
    private Button puzzleSlotButton3;
    /// <summary>
    /// Unlike the three normal slot buttons wired in InitUI, this button gets its click listener
    /// inside DisplayBossSlot, and only in the branches where the boss slot can be played.
    /// </summary>
    private Button bossSlotButton; // スロット終了

    /// <summary>
    /// Home-screen boss panel. DisplayBossSlot hides it completely while the boss slot is locked or
    /// stopped.
    /// </summary>
    private GameObject bossArea; // ボス問題

    // スロットの選局画面
    private GameObject switchFilter = null;               // 画面のシャドウ

    // ニュースの詳細パネル
    private GameObject newsDetailPopup = null; // ニュースポップ

    /// <summary>
    /// Fetched from the same GameObject in InitUI. GoToSetting opens it and the back key in state 3
    /// closes it.
    /// </summary>
    private configManager configManager;

    // レビュー機能
    private ReviewPopupController review;

    /// <summary>
    /// Both texts get the same formatted remaining time every frame from Update while the boss
    /// countdown is active.
    /// </summary>
    private Text     timeCountText;
    private Text     timeCountInBoxText;   // ボックスの上部の時間
    /// <summary>
    /// Set in Start when CheckDisplayNewsInfoWithPopup finds something to show. Update consumes it
    /// once to start DisplayPopupChainAction and then clears it.
    /// </summary>
    private bool     existsNewsInfo;
    /// <summary>
    /// Polled by DisplayPopupChainAction, which waits while it is true. The close handlers, back
    /// key state 2 and RebootCallback clear it so the chain can move on.
    /// </summary>
    private bool     isOpenPopup = false;
    private bool     isPlayBossPresentAnim = false;
    private bool     isShowReview = false;
    private bool     isWaitOpenPopup = false;
    /// <summary>
    /// Back-key mode read by Update: 0 home, 1 slot selector open, 2 news detail, 3 settings, 4
    /// unlock popup, 5 welcome popup, 6 all-complete popup, 11 quit confirmation, 12 update or
    /// reboot popup, 13 box-opening animation.
    /// </summary>
    private int      state;
    /// <summary>
    /// Set by UnlockSlot when Slot2, Slot3 or BossSlot unlocks during this Start. Update turns the
    /// first set flag into an unlock animation, and CloseUnlockPopup clears all three.
    /// </summary>
    private bool     execUnlockAnimFlag01 = false;
    private bool     execUnlockAnimFlag02 = false;
    private bool     execUnlockAnimFlagBoss = false;
    /// <summary>
    /// Re-entry guard for PlayGame so that repeated taps in one burst do not draw or start twice.
    /// It is reset on every early return and at the end of the normal path.
    /// </summary>
    private bool     forbiddenMultiTapSlotFlag = false;

    // ------------------------------------------------        
    // デバッグ用
    // ------------------------------------------------
    private GameObject debugWindow;
    private GameObject debugConsole;
    private Text     debugMessage;
    /// <summary>
    /// Nothing in this class sets it, so the debug buttons and console wiring in InitUI and the
    /// level logging in GetPuzzleIdWithRandom stay inactive unless this initial value changes.
    /// </summary>
    private bool     debugFlag = false;


    // ------------------------------------------------        
    // 連鎖発動により、Update ポーリングで発動してしまう対策
    // ------------------------------------------------
    private bool     chainFlag01 = false;    // ニュース
    /// <summary>
    /// Each chain flag marks one popup step as in progress. Update starts a later step only while
    /// all four are false, so the steps run one at a time in the order news, unlock, all-complete,
    /// review.
    /// </summary>
    private bool     chainFlag02 = false;    // スロットロック開放
    private bool     chainFlag03 = false;    // オールコンプリート処理
    private bool     chainFlag04 = false;    // レビュー
    /// <summary>
    /// Set once a frame finds no chain step running or pending. From then on, Update skips the
    /// whole chain block for the rest of this scene instance.
    /// </summary>
    private bool     preventReprocessingFlag = false;

    /**
     * 起動処理
     */
    private void Awake()
    {
            // ------------------------------------------------
            // システムマスター取得
            // ------------------------------------------------
        UnityEngine.Debug.Log("awake HomeController.");
        // Requests 60 frames per second for the home scene before anything else runs.
        Application.targetFrameRate = 60;
        // Fetched in Awake rather than Start so the instance is ready when Start calls initialize
        // on it.
        dpcommon = DPCommon.getInstance();


            // ------------------------------------------------
            // 広告
            // ------------------------------------------------
        UnityApplilinkListener uaControll1 = transform.Find("Ichioshi").gameObject.GetComponent<UnityApplilinkListener>();
        // Gives the two ad listener components their ad names before their own Start runs. The
        // names are fixed strings that the ad listener matches.
        uaControll1.adName = "ichioshi_top";
    
        UnityApplilinkListener uaControll2 = transform.Find("UI.AD").Find("panel.Bg").gameObject.GetComponent<UnityApplilinkListener>();
        uaControll2.adName = "banner_top";
        // The ad container is switched on here, so it is visible from the first frame, independent
        // of the later UI setup.
        transform.Find("UI.AD").gameObject.SetActive(true);
    }

    /**
     * コントローラー初期化
     */
    private void Start()
    {
        UnityEngine.Debug.Log("start HomeController.");
        // The steps below must keep this order. The unlock and stop flags have to be final before
        // InitUI draws the slots from them, and the showInterstatial suppressions must happen
        // before the first Update reads that flag.
        try
        {
            // 共通画面は、必ず初期化
            dpcommon.initialize();

            // データ取得
            this.LoadData();

            // ------------------------------------------------
            // クリア達成度(0 - 100)を取得
            // ------------------------------------------------
            double rate = this.CalcClearRate();
            // All five slot types are checked against the same rate. For example, with 500 master
            // puzzles and 20 cleared the rate is 4.0: Slot2 (needs 2) and BossSlot (needs 4)
            // unlock, while Slot3 (needs 8) stays locked.
            UnlockSlot(SlotType.MainSlot, rate);
            UnlockSlot(SlotType.Slot1, rate);
            UnlockSlot(SlotType.Slot2, rate);
            UnlockSlot(SlotType.Slot3, rate);
            UnlockSlot(SlotType.BossSlot, rate);

            // Runs after the rate is computed because it may turn showInterstatial off and look up
            // the review component that Update later uses.
            this.CheckShowReview();

            // ------------------------------------------------
            // stopフラグチェック
            // すべてコンプリートしておらず、
            // setFlagが立っていない問題が配置されていないスロットを確認し、
            // 一致するマスターが一つしか見つからない場合はstopFlagを立てる
            // ------------------------------------------------
            this.CheckStopSlot();


                // ------------------------------------------------
                // UI画面初期化
                // ------------------------------------------------
            this.InitUI();


                // ------------------------------------------------
                // 個数や達成率表記
                // ------------------------------------------------
            this.DisplayCollection();


                // ------------------------------------------------
                // 表示するお知らせがあるか確認
                // 次のUpdateでポップアップ表示を行う
                // ------------------------------------------------
            if (this.CheckDisplayNewsInfoWithPopup()) {
                // The popup is not shown here. Update starts the news chain on its first frame
                // once this flag is set.
                this.existsNewsInfo = true;
                this.isWaitOpenPopup = true;
            }

            // ここで、状態に戻せる
            if ( player.tutorialFlag ) {
                // Disables the side buttons and shows the hand hint. Update then shows the
                // one-time welcome popup instead of running the chain while tutorialFlag is set.
                this.SetTutorialState();
            }
            // PlayerPrefs.GetInt returns 0 for a missing key, so a first visit or a save taken
            // while the selector was closed leaves the selector shut.
            int state = this.LoadSeceneAppearanceState();
            if ( state == 1 ) {
                // Reopens the slot selector without the open animation, so returning from another
                // scene shows the screen as it was left.
                this.OpenSlotSelectNoAnimation();
            }

                // 途中でスロットを解放した場合にインタースティシャルを抑制する
            if (player.allCompleteFlag && !PlayerPrefs.HasKey("key.home.allcompleted")) {
                // Suppresses the interstitial on the visit where the all-complete message has not
                // yet been acknowledged. That prefs key is written by ShowAllCompleteMessage.
                this.showInterstatial = false;
            }

            // 再生中ループ曲振り分け
            Invoke("PlaySound", 1f);
            // The BGM starts one second later through Invoke, which calls PlaySound by method
            // name. Renaming PlaySound without updating this string silently stops the music.
            Debug.Log("Appli version:" + Application.version);
            Debug.Log("All master count:" + master.GetAllCount());
        }
        catch (Exception e)
        {
            // Any startup failure switches on the shared exception handler and is then rethrown,
            // so the error still propagates to Unity.
            this.dpcommon.EnableExceptionHandler();
            throw e;
        }
    }


    /*------------------------------------------------
     * データの取得
     *------------------------------------------------*/
    // --------
    private void LoadData() {
        this.master = MasterLoader.getInstance();
        this.player = DataManager.getPlayerData();
        this.puzzle = DataManager.getPuzzleData();
        // Clear data is built from the master list with the second argument set to the negation of
        // allCompleteFlag. The same expression is reused in TestClearSetting.
        this.clear  = DataManager.getPuzzleClearData(master.getMasterDataList(0,!player.allCompleteFlag));
    }


    /*------------------------------------------------
     * UI画面初期化処理
     *------------------------------------------------*/
    // --------
    private void InitUI() {
        
        // 国別表記切替
        if ( player.countryRegion == ConfirmController.REGION_JAPAN ) {
            // Exactly one of the two title images is active: the Japanese one when the region
            // equals ConfirmController.REGION_JAPAN, otherwise the English one.
            this.transform.Find("UI.Home").Find("image.Tittle").gameObject.SetActive(true);
            this.transform.Find("UI.Home").Find("image.Tittle_english").gameObject.SetActive(false);
        } else {
            this.transform.Find("UI.Home").Find("image.Tittle_english").gameObject.SetActive(true);
            this.transform.Find("UI.Home").Find("image.Tittle").gameObject.SetActive(false);
        }



        // ------------------------------------------------
        // メインスロット開始
        // ------------------------------------------------
        // メインスロット　ボタンを設定
        mainPuzzleButton = GameObject.Find("button.Puzzleplay").GetComponent<Button>();
        // In tutorial mode this button plays Slot1 directly. Otherwise it opens the slot selector
        // (see ActionCentralPuzzleButton).
        mainPuzzleButton.onClick.AddListener(ActionCentralPuzzleButton);


        // スロット選択画面
        puzzleSlot = this.transform.Find("UI.PuzzleSelect").gameObject;
        asyncLoad = this.transform.Find("AsyncLoad").gameObject;
        Transform tf = asyncLoad.transform.Find("Puzzle.Select.Contents");

        // スロット1ボタン設定
        puzzleSlotButton1 = tf.Find("Button.puzzle1").gameObject.GetComponent<Button>();
        // The lambdas capture fixed slot types, so each button starts PlayGame for its own slot.
        puzzleSlotButton1.onClick.AddListener(() => { this.PlayGame(SlotType.Slot1); } );
 
        // スロット2ボタン設定
        puzzleSlotButton2 = tf.Find("Button.puzzle2").gameObject.GetComponent<Button>();
        puzzleSlotButton2.onClick.AddListener(() => { this.PlayGame(SlotType.Slot2); } );

        // スロット3ボタン設定
        puzzleSlotButton3 = tf.Find("Button.puzzle3").gameObject.GetComponent<Button>();
        puzzleSlotButton3.onClick.AddListener(() => { this.PlayGame(SlotType.Slot3); } );

        // ボスボタン設定
        bossSlotButton = tf.Find("Button.puzzle4").gameObject.GetComponent<Button>();
        // The countdown text inside the boss button. Update writes the same text here and into the
        // home-screen boss panel.
        timeCountInBoxText = bossSlotButton.transform.Find("time").Find("Text").gameObject.GetComponent<Text>();

        // スロット選択　close ボタン設定
        GameObject batsu = puzzleSlot.transform.Find("batsu").gameObject;
        // The close control has no Button of its own in the scene, so one is added at runtime.
        // ClosePuzzleSlot accepts null event data from this path.
        batsu.AddComponent<Button>().onClick.AddListener(() => { this.ClosePuzzleSlot(null); });


        // ------------------------------------------------
        // ボス開始
        // ------------------------------------------------
        this.bossArea = GameObject.Find("Boss.Area");
        // Count area of the boss panel. DisplayBossSlot hides it at the start of every refresh and
        // shows it only while a countdown is pending.
        GameObject textCountArea = this.bossArea.transform.Find("text.image.Count").gameObject;
        this.timeCountText = textCountArea.transform.Find("text.Time").gameObject.GetComponent<Text>();
        // --------
        Text textStateTodayCount = textCountArea.transform.Find("message").
                                  gameObject.GetComponent<Text>();
        textStateTodayCount.text = MultiTextManager.GetText("hmkey24");
        // --------　BOSS用リスト表示
        Text textBossStanBy = this.bossArea.transform.Find("boss_standby").
                                  Find("message").
                                  gameObject.GetComponent<Text>();
        textBossStanBy.text = MultiTextManager.GetText("hmkey23");
        // --------
        SlotData latestPlayingSlot = GetLatestPlaySlot();
        // Both slot views take the most recently played assigned slot so that only that slot gets
        // the play mark.
        this.DisplayNormalSlot(latestPlayingSlot);
        this.DisplayBossSlot(latestPlayingSlot);

        // シャドーフィルタ (スロット選択でのまとめて close 処理用)
        switchFilter = this.transform.Find("SwitchFilter").gameObject;
        EventTrigger.Entry entryForBG = new EventTrigger.Entry();
        entryForBG.eventID = EventTriggerType.PointerClick;
        entryForBG.callback.AddListener( (data) => { this.ClosePuzzleSlot((PointerEventData)data); } );
        // Tapping the shadow filter behind the selector closes it, using the same handler as the
        // close control.
        switchFilter.GetComponent<EventTrigger>().triggers.Add(entryForBG);



        // --------　クリア率ボタン
        Button collectionButton = GameObject.Find("button.bg.percent").GetComponent<Button>();
        // Clear-rate button, leading to the Collection scene.
        collectionButton.onClick.AddListener(this.OpenCollection);
               
        // --------　バージョンテキスト
        GameObject.Find("text.Version").GetComponent<Text>().text = "Version " + Application.version;


        // GARVETRA WEBリンク
        Button linkButton = GameObject.Find("ToGarvetra").GetComponent<Button>();
        // The link label text comes from the localized table, and the font size is reduced when
        // the language is English.
        Text linkText     = linkButton.transform.Find("text").gameObject.GetComponent<Text>();
        linkText.text = MultiTextManager.GetText("hmkey22");
        linkButton.onClick.AddListener(this.OpenGarvetraTop);
        if ( this.dpcommon.dpcLanguage.Equals("English") ) {
            linkText.fontSize = 18;
        }


        // リンクボタンを設定し、新着マーク付与
        this.DisplayNewsButton();

        
        // ------------------------------------------------
        // ヘルプ・設定ボタン
        // ------------------------------------------------
        GameObject topPanel = GameObject.Find("UI.HomeHeader").transform.Find("Content").gameObject;
        // — ヘルプゲーム画面へボタン
        Button helpButton = topPanel.transform.Find("button.help").gameObject.GetComponent<Button>();
        helpButton.onClick.AddListener(this.GoToHelp);

        // — オーディオ設定ゲーム画面へボタン
        Button settingButton = topPanel.transform.Find("button.setting").gameObject.GetComponent<Button>();      
        settingButton.onClick.AddListener(this.GoToSetting);


        // ------------------------------------------------ 
        // スロット情報取得
        // ------------------------------------------------
        configManager = this.GetComponent<configManager>();

        // ニュース詳細ポップアップ表示
        newsDetailPopup = this.transform.Find("UI.CommonInfo").gameObject;


        // ローカライズ対応（おすすめボタン）
        if (this.dpcommon.dpcLanguage.Equals("English")) {
            // The English build swaps the recommendation button image for a sprite loaded from
            // Resources at this fixed path.
            GameObject.Find("UI.Home").
                       transform.Find("button.osusume").
                       Find("image").gameObject.GetComponent<Image>().
            sprite = Resources.Load<Sprite>("Home/Texture/osusume_en");
            
        }

        // ------------------------------------------------
        // スロットリセット用デバッグボタン
        // ------------------------------------------------
        if ( debugFlag ) {
               
            // スロットガチャデバッグ用ボタンを設定（通常問題）
            Button debugNormalButton = GameObject.Find("UI.Home").transform.Find("Debug.Normal").gameObject.GetComponent<Button>();
            // These debug buttons are activated and wired only when debugFlag is true. Without
            // that, they stay hidden and debugMessage remains null.
            debugNormalButton.onClick.AddListener(DebugNormalButtonAction);
            debugNormalButton.gameObject.SetActive(true);
               
            // スロットガチャデバッグ用ボタンを設定（ボス問題）
            Button debugBossButton = GameObject.Find("UI.Home").transform.Find("Debug.Boss").gameObject.GetComponent<Button>();
            debugBossButton.onClick.AddListener(DebugBossButtonAction);
            debugBossButton.gameObject.SetActive(true);

            // リロード
            Button debugReloadButton = GameObject.Find("UI.Home").transform.Find("Debug.Reload").gameObject.GetComponent<Button>();
            debugReloadButton.onClick.AddListener(DebugReloadAction);
            debugReloadButton.gameObject.SetActive(true);

            // リセット
            Button debugResetButton = GameObject.Find("UI.Home").transform.Find("Debug.Reset").gameObject.GetComponent<Button>();
            debugResetButton.gameObject.SetActive(true);
            debugResetButton.onClick.AddListener(DebugResetAction);
            // リセット
            Button debugRePrefsButton = GameObject.Find("UI.Home").transform.Find("Debug.ResetPrefs").gameObject.GetComponent<Button>();
            debugRePrefsButton.gameObject.SetActive(true);
            debugRePrefsButton.onClick.AddListener(DebugResetPrefs);


            // コンソールボタンを設定
            debugConsole = GameObject.Find("UI.Home").transform.Find("Debug.message").gameObject;
            debugConsole.SetActive(true);
            debugMessage = debugConsole.transform.Find("Viewport").Find("Content").Find("Text").gameObject.GetComponent<Text>();
        }
    }
    /**
     * チュートリアル用のステータスを各項目に設定
     */
    private void SetTutorialState() {
        // Disables the clear-rate, help, settings, news and web-link buttons during the tutorial,
        // leaving only the main slot button usable. It also shows the hand hint that later taps
        // remove.
        GameObject.Find("button.bg.percent").GetComponent<Button>().interactable = false;    // クリア率ボタン
        GameObject.Find("button.help").GetComponent<Button>().interactable       = false;    // ヘルプボタン
        GameObject.Find("button.setting").GetComponent<Button>().interactable    = false;    // 設定ボタン
        GameObject.Find("button.info").GetComponent<Button>().interactable       = false;    // ニュースボタン
        GameObject.Find("ToGarvetra").GetComponent<Button>().interactable          = false;    // GARVETRA WEBボタン
        mainPuzzleButton.transform.Find("hand_anime").gameObject.SetActive(true);     // 指アニメ
    }
    /**
     * スロット選択画面表示（アニメなし）
     */
    private void OpenSlotSelectNoAnimation() {
        // Sets state 1 first so the back key closes the selector. The filter, panel and contents
        // are then shown instantly, without the Animator path of OpenSelectPuzzleWindow.
        this.state = 1;

        // --- 画面表示変更 ---
        this.switchFilter.SetActive(true);
        this.puzzleSlot.SetActive(true);
        this.asyncLoad.SetActive(true);

        // チュートリアル指のアニメーション削除
        if ( this.mainPuzzleButton.transform.Find("hand_anime").gameObject.activeInHierarchy ) {
            this.mainPuzzleButton.transform.Find("hand_anime").gameObject.SetActive(false);
        }
    }

    /*------------------------------------------------
     * デバック処理
     *------------------------------------------------*/
    /// 
    ///  ボタン（通常問題）
    ///
    public void DebugNormalButtonAction() { 

        // マスターと比較してデータ確認し、念のためスロットに設定
        string puzzleId   = this.GetPuzzleIdWithRandom(player.slot1);
        // Mirrors the unassigned-slot path of PlayGame for Slot1: draw an id, copy the master's
        // type, size, level and rate into the slot, and mark it set.
        MasterData master = this.master.GetMasterDataByPuzzleId(puzzleId);
        player.slot1.puzzleId    = puzzleId;
        player.slot1.setSetDateTime(DateUtil.GetCurrentDateTime());
        player.slot1.setPlayDateTime(DateUtil.GetCurrentDateTime());  // 最終プレイ日時を登録
        player.slot1.puzzleType  = master.puzzleType;
        player.slot1.puzzleSize  = master.rowLength;
        player.slot1.puzzleLevel = master.level;
        player.slot1.puzzleRate  = master.rate;
        player.slot1.firstFlag   = false;
        player.slot1.playFlag    = false;
        player.slot1.setFlag     = true;

        // Leaves tutorial mode once puzzle twi_05_01 has a clear record, so the debug flow does
        // not stay stuck in tutorial handling.
        if ( this.clear.CheckClear("twi_05_01") ) {
            player.tutorialFlag = false;  // 必ずノーマルモードに戻る
        }
        // システム変数を設定
        puzzle.ResetFlag();
        puzzle.puzzleId = puzzleId;
        puzzle.slotNo   = SlotType.Slot1;
        puzzle.playFlag = false;
        puzzle.fromCollectionFlag = false;
        // Both records are saved before TestClearSetting, because that method reloads player and
        // puzzle data through DataManager.
        DataManager.SaveData<PlayerData>(player);
        DataManager.SaveData<PuzzleData>(puzzle);

        
        // クリア達成、デバッグ設定
        TestClearSetting(player.slot1.puzzleId, "00:00:00");

        // When everything is complete, the box list is built with its second argument false,
        // matching the pool selection in GetPuzzleIdWithRandom.
        bool disp1stSize = true;
        if ( this.player.allCompleteFlag ) {
            disp1stSize = false;
        }
        // Runs a debug draw against the updated clear data and shows the first two returned
        // strings in the debug console.
        PuzzleBoxData2 puzzleBox = DataManager.getPuzzleBoxData(this.master.getMasterDataList(0, disp1stSize));
        string[] gacharet = puzzleBox.GachaDebug(this.player, this.clear);
        debugMessage.text = gacharet[0] + " " + gacharet[1];
    }

    /// 
    ///  ボタン（ボス問題）
    /// 
    public void DebugBossButtonAction() {
        // The boss debug draw refuses to run while the boss slot is locked and shows a popup
        // instead.
        if(player.bossSlot.slotLockFlag) {
            this.dpcommon.ShowPopupYes("ボス問題はまだロックされています。");
            return;
        }
        // マスターと比較してデータ確認し、念のためスロットに設定
        string puzzleId   = this.GetPuzzleIdWithRandom(player.bossSlot);
        MasterData master = this.master.GetMasterDataByPuzzleId(puzzleId);
        player.bossSlot.puzzleId    = puzzleId;
        player.bossSlot.setSetDateTime(DateUtil.GetCurrentDateTime());
        player.bossSlot.setPlayDateTime(DateUtil.GetCurrentDateTime());  // 最終プレイ日時を登録
        player.bossSlot.puzzleType  = master.puzzleType;
        player.bossSlot.puzzleSize  = master.rowLength;
        player.bossSlot.puzzleLevel = master.level;
        player.bossSlot.puzzleRate  = master.rate;
        player.bossSlot.firstFlag   = false;
        player.bossSlot.playFlag    = false;
        player.bossSlot.setFlag     = true;

        if ( this.clear.CheckClear("twi_05_01") ) {
            player.tutorialFlag = false;  // 必ずノーマルモードに戻る
        }
        puzzle.ResetFlag();
        puzzle.puzzleId = puzzleId;
        puzzle.slotNo   = SlotType.BossSlot;
        puzzle.playFlag = false;
        puzzle.fromCollectionFlag = false;
        DataManager.SaveData<PlayerData>(player);
        DataManager.SaveData<PuzzleData>(puzzle);

        // クリア達成、デバッグ設定
        TestClearSetting(player.bossSlot.puzzleId, "00:00:00");

        bool disp1stSize = true;
        if ( this.player.allCompleteFlag ) {
            disp1stSize = false;
        }
        PuzzleBoxData2 puzzleBox = DataManager.getPuzzleBoxData(this.master.getMasterDataList(0, disp1stSize));
        string[] gacharet = puzzleBox.GachaDebug(this.player, this.clear);
        // Only the third element of the debug draw result is shown for the boss case.
        debugMessage.text = gacharet[2];
    }

    /// 
    ///  リロードボタン
    /// 
    public void DebugReloadAction() {
        // Records the selector state before reloading Home, so Start reopens the selector if it
        // was open.
        this.SaveSceneAppearanceState();
        SceneManager.LoadScene("Home");
    }
    /// <summary>
    /// Deletes the game, param, player and clear save files under Application.persistentDataPath if
    /// they exist, wipes PlayerPrefs and quits the app. Application.Quit is ignored in the Unity
    /// editor.
    /// </summary>
    private void DebugResetAction() {
        // クリアデータ完全リセット
        if (File.Exists(Application.persistentDataPath + DataDescriptor.fileNameGame))
        {
            File.Delete(Application.persistentDataPath + DataDescriptor.fileNameGame);
        }
        if (File.Exists(Application.persistentDataPath + DataDescriptor.fileNameParam))
        {
            File.Delete(Application.persistentDataPath + DataDescriptor.fileNameParam);
        }
        if (File.Exists(Application.persistentDataPath + DataDescriptor.fileNamePlayer))
        {
            File.Delete(Application.persistentDataPath + DataDescriptor.fileNamePlayer);
        }
        // クリアリストもリセット
        if (File.Exists(Application.persistentDataPath + DataDescriptor.fileNameClear))
        {
            File.Delete(Application.persistentDataPath + DataDescriptor.fileNameClear);
        }

        // Playerprefsもリセット
        PlayerPrefs.DeleteAll();
        // PlayerPrefs.Save flushes the deletion to disk before the app quits.
        PlayerPrefs.Save();

        // 終了
        Application.Quit();
    }
    /// 
    ///  Prefsリセットボタン
    /// 
    private void DebugResetPrefs() {
        // Clears only PlayerPrefs (review, welcome, all-complete and scene-appearance keys),
        // leaving the save files intact, then quits.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        Application.Quit();
    }


    /// 
    /// <summary>
    /// 音楽再生処理
    /// </summary>
    private void PlaySound() {
        // メニューのBG音楽を元の音楽
        soundManager.instance.Play("BG_MENU_01");
    }

    /// <summary>
    /// In tutorial mode the frame only runs the welcome check; the chain and the boss timer are
    /// skipped. The interstitial and back-key handling below run in both modes.
    /// </summary>
    void Update()
    {
        // チュートリアル中
        if ( this.player.tutorialFlag ) {
            this.ShowWelcomeToDPC();
        } else {

            // --- 連鎖発動によって、ポーリングで呼ばれてしまう対策の処理 ---
            if(!preventReprocessingFlag){

                // --- お知らせ表示 ---
                if (this.existsNewsInfo == true) {
                    // chainFlag01 is raised in the same frame the coroutine starts, so the three
                    // later checks in this frame already see a step in progress.
                    chainFlag01 = true;
                    this.existsNewsInfo = false;
                    StartCoroutine(this.DisplayPopupChainAction());
                }


                // --- スロット解放時の処理 ---
                if(!chainFlag01 && !chainFlag02 && !chainFlag03 && !chainFlag04) {
                    // Only one unlock animation starts per pass, in the priority order Slot2,
                    // Slot3, Boss. CloseUnlockPopup clears all three flags, so when several slots
                    // unlock in the same visit only the first in that order is animated.
                    if (this.execUnlockAnimFlag01 || this.execUnlockAnimFlag02 || this.execUnlockAnimFlagBoss) {
                        chainFlag02 = true;
                        if (this.execUnlockAnimFlag01) {
                            this.execUnlockAnimFlag01 = false;                    
                            StartCoroutine(this.DisplayUnlockChainAction(1));
                        } else if (this.execUnlockAnimFlag02) {
                            this.execUnlockAnimFlag02 = false;
                            StartCoroutine(this.DisplayUnlockChainAction(2));
                        } else if (this.execUnlockAnimFlagBoss) {
                            this.execUnlockAnimFlagBoss = false;
                            StartCoroutine(this.DisplayUnlockChainAction(3));
                        }
                    }
                }

                // -----　おめでとう！全問題クリアしました！ ---
                if(!chainFlag01 && !chainFlag02 && !chainFlag03 && !chainFlag04) {

                    // Shows the all-complete message once ever: the prefs key written by
                    // ShowAllCompleteMessage stops this check from matching again.
                    if (this.player.allCompleteFlag && !PlayerPrefs.HasKey("key.home.allcompleted") ) {
                        this.chainFlag03 = true;
                        this.ShowAllCompleteMessage();
                    }

                }
                // ------　レビュー
                if(!chainFlag01 && !chainFlag02 && !chainFlag03 && !chainFlag04){
                    // isShowReview is cleared immediately so the review is requested once.
                    // CloseReviewPopup, passed as the callback, releases chainFlag04.
                    if(!this.player.reviewFlag && this.isShowReview == true) {
                        this.chainFlag04 = true;
                        this.isShowReview = false;
                        this.review.ShowReviewPopupu(CloseReviewPopup);
                    }
                }
                // 処理対象がなくなったら、以降のフローをスキップ
                if(!chainFlag01 && !chainFlag02 && !chainFlag03 && !chainFlag04){
                    // Reached only when no step is running and none was started above. The chain
                    // block is then skipped for the rest of this scene, including callbacks that
                    // would otherwise start new steps.
                    preventReprocessingFlag = true;
                }

            }



            // --- ボスタイマー表示 ---
            if ( !(this.player.bossSlot.slotLockFlag) &&
                   !(this.player.bossSlot.setFlag) &&
                     this.player.bossCountDownFlag == true ) {

                // ここに来るのは残り時間がある状態のみだが念のため判定
                DateTime nowDateTime  = DateUtil.GetCurrentDateTime();
                // The countdown runs only while the boss slot is unlocked and unassigned and
                // bossCountDownFlag is set. DisplayBossSlot sets that flag when the next boss time
                // is still in the future.
                DateTime nextDateTime = this.player.getNextBossDateTime();
                if (nowDateTime < nextDateTime) {
                    TimeSpan span = nextDateTime - nowDateTime;
                    string timeText = DateUtil.FormatTimeSpan(span);
                    this.timeCountText.text = timeText;
                    this.timeCountInBoxText.text = timeText;
                } else {
                    // When the countdown reaches zero, the flag is cleared and the boss slot
                    // redrawn with no latest slot, which moves it to the playable present icon.
                    this.player.bossCountDownFlag = false;
                    this.DisplayBossSlot(null);
                }
            }

        }

        // インタースティシャル表示
        if (this.showInterstatial) {
            // Runs at most once per scene instance: the flag is cleared first, and the static
            // location name is reset to null whether or not an ad was opened.
            this.showInterstatial = false;
            if (Interstitial.scene_ad_location_name != null) {
                this.OpenRecommendInterstitial(Interstitial.scene_ad_location_name);
            }
            Interstitial.scene_ad_location_name = null;

        }




        // *******************************************************************
        // 戻る時に実行される処理
        // *******************************************************************

        // *** レビュー実施中は戻る制御をしない（バックキーで画面が遷移するため） *** //
        if ( !ReviewPopupController.isShowMe )  {

            // 戻るバックキー
            if (Input.GetKeyDown (KeyCode.Escape) == true){
                // Each state closes only the layer on top and returns to the state underneath. A
                // popup opened over the selector returns to 1 when the selector contents are still
                // visible, otherwise to 0.
                switch (state) {
                case 0:
                    // ポップアップを表示
                    string text01 = MultiTextManager.GetText("cmnkey01");
                    dpcommon.ShowPopupYesNo(text01,
                                            false,
                                            this.FinishAppCallback,
                                            this.NoCallback);

                    // State 11 is the quit confirmation. A second back press closes it, and the No
                    // callback also returns to 0.
                    this.state = 11;
                    break;
                case 1:
                    soundManager.instance.Play("SE_CANCEL");

                    // --- 画面表示変更 ---
                    this.switchFilter.SetActive(false);
                    this.puzzleSlot.SetActive(false);
                    this.asyncLoad.SetActive(false);
                    this.state = 0;
                    break;
                case 2:
                    soundManager.instance.Play("SE_CANCEL");

                    
                    this.newsDetailPopup.SetActive(false);
                    this.isOpenPopup = false;
                    this.state = 0;
                    break;
                case 3:
                    soundManager.instance.Play("SE_CANCEL");
 
                    this.configManager.closeConfig();
                    this.state = 0;
                    break;
                case 4:
                    soundManager.instance.Play("SE_CANCEL");

                    this.dpcommon.CloseCurrentPopupYes();
                    // After an unlock popup, the back key returns to state 1 because
                    // DisplayUnlockChainAction opens the selector before animating.
                    if ( this.asyncLoad.activeInHierarchy ) {
                        this.state = 1;
                    } else {
                        this.state = 0;
                    }
                    break;
                case 5:
                    soundManager.instance.Play("SE_CANCEL");

                    this.dpcommon.CloseCurrentPopupYes();
                    this.state = 0;
                    break;
                case 6:
                    soundManager.instance.Play("SE_CANCEL");

                    this.dpcommon.CloseCurrentPopupYes();
                    if ( this.asyncLoad.activeInHierarchy ) {
                        this.state = 1;
                    } else {
                        this.state = 0;
                    }
                    break;
                case 11:
                    soundManager.instance.Play("SE_CANCEL");

                    this.dpcommon.CloseCurrentPopupYesNo();
                    this.state = 0;
                    break;
                case 12:
                    // The update and reboot popups cannot be dismissed with back: pressing it
                    // quits through the same callback as the OK button.
                    this.RebootCallback();
                    break;
                case 13:
                    // During the box-opening animation, back only shows a toast. The state stays
                    // at 13 until the coroutine sets it to 1.
                    string text = MultiTextManager.GetText("cmnkey93");
                    dpcommon.ShowToast(text);
                    break;
                }
            }
        } // END レビュー中は表示制御しない
    }
    /**
     * レビュー画面終了（フラグ初期化）
     */
    public void CloseReviewPopup() {

        // Passed to the review popup as its close callback. Releasing chainFlag04 lets the next
        // Update reach the all-clear check that ends the chain.
        chainFlag04 = false;

    }
    // --------
    /**
     * 新しい問題解放処理
     */
    public IEnumerator DisplayUnlockChainAction(int mode) {

        // スロット選択画面表示状態でない場合は表示
        if( !this.asyncLoad.activeInHierarchy ) {
            // Shows the selector first so the unlock animation and popup appear over the unlocked
            // slot buttons.
            this.OpenSlotSelectNoAnimation();
        }

        // ------------------------------------------------
        // アニメーション（ロック解除画面で実施）
        // ------------------------------------------------
        // --- アニメ再生準備 ---
        GameObject anim = this.transform.Find("UI.RockOpen").gameObject;
        anim.SetActive(true);
        GameObject anim_boss = anim.transform.Find("set_boss").gameObject;
        GameObject anim_midboss = anim.transform.Find("set_normal_midboss").gameObject;
        GameObject anim_midboss_8 = anim.transform.Find("set_normal_midboss_8").gameObject;
        PlayableDirector pd;

        // Mode 1 plays the first mid-boss set, mode 2 the second, and any other value, including
        // 3, the boss set. Exactly one of the three children is active, and pd is taken from that
        // child.
        switch (mode) {
            case 1:
                anim_midboss.SetActive(true);
                anim_midboss_8.SetActive(false);
                anim_boss.SetActive(false);
                pd = anim_midboss.GetComponent<PlayableDirector>();
                break;
            case 2:
                anim_midboss.SetActive(false);
                anim_midboss_8.SetActive(true);
                anim_boss.SetActive(false);
                pd = anim_midboss_8.GetComponent<PlayableDirector>();
                break;
            case 3:
            default:
                anim_midboss.SetActive(false);
                anim_midboss_8.SetActive(false);
                anim_boss.SetActive(true);
                pd = anim_boss.GetComponent<PlayableDirector>();
                break;
        }
        // The unlock and jingle sound effects start together with the timeline.
        pd.Play();

        // --- 演出中の演出 ---
        // 解体音 & ジングル
        soundManager.instance.Play("SE_UNLOCK");
        soundManager.instance.Play("SE_SPECIAL_05");

        // --- ループ待機 ---
        while(true) {
            // Polls the director time each frame and stops after 2 seconds of timeline time,
            // whether or not the timeline itself is longer.
            if (pd.time > 2) break;
            yield return null;
        }
        // --- 終了処理 ---
        pd.Stop();


        // *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** 
        // ロック解除
        // *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** 
            


        // --- ポップアップ処理 ---

        anim.SetActive(false);

        // 表示文言
        string title;
        string body;
        switch(mode){
            case 1:
                // スロット解放1回目
                title    = MultiTextManager.GetText("hmkey31");
                body     = MultiTextManager.GetText("hmkey32");
                break;
            case 2:
                // スロット解放2回目
                title    = MultiTextManager.GetText("hmkey33");
                body     = MultiTextManager.GetText("hmkey34");
                break;
            case 3:
            default:
                // ボス解放
                title    = MultiTextManager.GetText("hmkey35");
                body     = MultiTextManager.GetText("hmkey36");
                break;
        }
        // ポップアップ状態
        this.state = 4;
            
        // メッセージ生成
        string mesg = title + "\n\n" + body;

        // The popup text is a localized title and body separated by a blank line.
        // CloseUnlockPopup, registered here, is what releases chainFlag02.
        dpcommon.ShowPopupYes(mesg,
                              false,
                              this.CloseUnlockPopup,
                              false,
                              DPCommon.POPUP_POSITION_CENTER,
                              DPCommon.POPUP_ALIGN_CENTER);

        // Yields one more frame after requesting the popup, then ends. The chain waits on
        // chainFlag02, not on this coroutine.
        yield return null;
    }
    /**
     * アンロックポップアップを閉じる
     */
    public void CloseUnlockPopup() {
        // Clears all three unlock requests and the chain flag, then sets the back-key state from
        // whether the selector contents are visible.
        this.execUnlockAnimFlag01   = false;
        this.execUnlockAnimFlag02   = false;
        this.execUnlockAnimFlagBoss = false;
        this.chainFlag02            = false;

        if(this.asyncLoad.activeInHierarchy) {
            this.state = 1;
        } else {
            this.state = 0;
        }
    }

    /// <summary>
    /// While the player has not reviewed, the review is requested only when the clear count is
    /// exactly 10 or exactly 19, each once through its own prefs key. Once the count exceeds 19,
    /// Flag3 is written and no later visit checks again, so at most two requests are ever made.
    /// </summary>
    private void CheckShowReview(){
        if(!this.player.reviewFlag) {  // 評価していない
            if(PlayerPrefs.HasKey("Home.once.review.Flag3")){
                // 何もしない
            }else{
            
                // Uses the exact total of clear records. Clearing several puzzles between visits
                // can skip over 10 or 19, and then no request is made for that threshold.
                int allCount = this.clear.GetAllCount();
                if ( allCount == 10 && ! PlayerPrefs.HasKey("Home.once.review.Flag1") ) {
                    PlayerPrefs.SetInt("Home.once.review.Flag1", 1);
                    this.isShowReview = true;
                    this.showInterstatial = false;
                } else if ( allCount == 19 && ! PlayerPrefs.HasKey("Home.once.review.Flag2") ) {
                    PlayerPrefs.SetInt("Home.once.review.Flag2", 1);
                    this.isShowReview = true;
                    this.showInterstatial = false;
                } else if(allCount > 19){
                    PlayerPrefs.SetInt("Home.once.review.Flag3", 1);
                }
            }
        }

        // The review component is looked up only when a review will be shown. Update uses it only
        // under the same condition.
        if(isShowReview){
            // レビューポップアップ
            this.review = GameObject.Find("ReviewManager").GetComponent<ReviewPopupController>();
        }
    }

    /**
     * アプリ終了ポップアップ画面（はい）クリック
     */
    public void FinishAppCallback() {

        // ポップアップ等の破棄処理
        this.dpcommon.QuitApplication();
    }

    /**
     * アプリ終了ポップアップ画面（いいえ）クリック
     */
    public void NoCallback() {
        // Closing the quit confirmation with No returns to the home state.
        this.state = 0;
    }


    /*------------------------------------------------
     * ボタンが押された時のイベント処理
     *------------------------------------------------*/

    /// 
    /// スロット管理
    /// 
    public void ActionCentralPuzzleButton() {
        // The first tap removes the tutorial hand hint.
        if(this.mainPuzzleButton.transform.Find("hand_anime").gameObject.activeInHierarchy){
            this.mainPuzzleButton.transform.Find("hand_anime").gameObject.SetActive(false); // アニメーション削除
        }
        // In the tutorial, while Slot1 has no puzzle, the main button goes straight to drawing one
        // for Slot1 and skips the selector.
        if ( player.tutorialFlag && !player.slot1.setFlag ) {
            this.PlayGame(SlotType.Slot1);
        } else {
            // ダイレクトで処理を呼ばず開くようにする
            soundManager.instance.Play("SE_TAP");
            // State 1 is set before the animation starts, so the back key can already close the
            // selector while it opens.
            this.state = 1;
            StartCoroutine(this.OpenSelectPuzzleWindow());
        }
    }

    /// 
    /// <summary>
    /// PuzzleSelect を開く
    /// Pboxがバウンドしながら開いてくるアニメーションをコルーチンで実現
    /// </summary>
    public IEnumerator OpenSelectPuzzleWindow() {

        // --- スロット選択画面表示 ---
        this.switchFilter.SetActive(true);
        this.puzzleSlot.SetActive(true);

        // --- スロット開封アニメ ---
        Animator anim = this.puzzleSlot.GetComponent<Animator>();
        anim.Play("Open");
        // Animator.Update(0) applies the Play request immediately, so the first
        // GetCurrentAnimatorStateInfo already reports the Open state rather than the previous one.
        anim.Update(0f);
        while(true) {
            AnimatorStateInfo animInfo = anim.GetCurrentAnimatorStateInfo(0);
            // Waits until the Open state is 80 percent through, then reveals the slot buttons
            // while the rest of the animation finishes.
            if (animInfo.normalizedTime >= 0.8f) break;
            yield return null;
        }

        this.asyncLoad.SetActive(true);
        
    }
    /// 
    /// <summary>
    /// PuzzleSelect を閉じる
    /// </summary>
    /// <param name="data"></param>
    public void ClosePuzzleSlot(PointerEventData data) {
        soundManager.instance.Play("SE_CANCEL");

        // --- 画面表示変更 ---
        this.switchFilter.SetActive(false);
        this.puzzleSlot.SetActive(false);
        this.asyncLoad.SetActive(false);

        // Used by the close control, the shadow filter and nothing else. It hides the filter,
        // panel and contents in one step and returns the back key to home.
        this.state = 0;
    }

    /// 
    /// <summary>
    /// 最終プレイ日がもっとも新しいスロットを取得する
    /// </summary>
    public SlotData GetLatestPlaySlot() {
        // Keeps only slots with setFlag and picks the one with the greatest play date. On equal
        // dates the strict comparison keeps the slot enumerated first by SlotItems.
        SlotData ret = null;
        foreach(SlotData slot in player.SlotItems()) {
            // 配置されたスロットのみ
            if(!slot.setFlag) continue;

            if(ret != null) {
                DateTime thPlayDateTime = slot.getPlayDateTime();
                DateTime regPlayDateTime = ret.getPlayDateTime();
                if(thPlayDateTime > regPlayDateTime)    // 今回の方が新しければ取得
                    ret = slot;
            } else {
                ret = slot;
            }
        }
        // Returns null when no slot is assigned. DisplayPlayMark then shows no play mark at all.
        if(ret == null) return null;
        return ret;
    }




    /// 
    /// <summary>
    /// スロット起動
    /// </summary>
    /// <param name="slotType"></param>
    public void PlayGame(SlotType slotType) {
        // The outer catch hands any failure to the shared exception handler and rethrows it, like
        // the scene-change handlers below.
        try
        {

        // A second call while a draw or launch is still in progress returns immediately.
        if (this.forbiddenMultiTapSlotFlag) {
            return;
        }
        this.forbiddenMultiTapSlotFlag = true;

        soundManager.instance.Play("SE_PLAY");

        // プレイヤー情報からスロットを取得
        SlotData slotData = player.GetSlotData(slotType);

        // スロットストップ時の条件分岐
        if (!player.allCompleteFlag && slotData.stopFlag) {
            // A stopped slot cannot be played until everything is complete. After allCompleteFlag
            // is set, stopFlag is ignored.
            UnityEngine.Debug.Log(string.Format("slot no [{0}] is stop state.", slotType));
            this.forbiddenMultiTapSlotFlag = false;
            return;
        }
        // スロットがロックされている場合は処理しない
        if (slotData.slotLockFlag) {
            // A locked slot does nothing even after completion. The guard is reset so later taps
            // work.
            UnityEngine.Debug.Log(string.Format("Slot no [{0}] is lock state.", slotType));
            this.forbiddenMultiTapSlotFlag = false;
            return;
        }

        // 配置されたスロットを判定
        if(slotData.setFlag) {

            // スロットがセットされている場合
            soundManager.instance.Stop("BG_MENU_01", -1f);
            // 最終プレイ日時を登録
            slotData.setPlayDateTime(DateUtil.GetCurrentDateTime());
             // システム変数を設定
            puzzle.ResetFlag();
            puzzle.puzzleId = slotData.puzzleId;
            puzzle.slotNo   = slotType;
            puzzle.playFlag = true;
            puzzle.fromCollectionFlag = false;
            // puzzle.tutorialFlag is set only in tutorial mode and only for puzzle twi_05_01.
            // ResetFlag above runs first, so it cannot carry over from an earlier launch.
            if(player.tutorialFlag && slotData.puzzleId.Equals("twi_05_01")){
              puzzle.tutorialFlag = true;
            }

            DataManager.SaveData<PlayerData>(player);
            DataManager.SaveData<PuzzleData>(puzzle);

            // An assigned slot is resumed directly: the play date is updated, PuzzleData gets
            // playFlag true, and the scene changes without the box animation.
            this.SaveSceneAppearanceState();
            SingletonMonoBehaviour<SceneNavigator>.Instance.Change("PlayGame", 0.3f);

        } else {
            // Fades the menu BGM over one second, where the resume path above stops it
            // immediately.
            soundManager.instance.Stop("BG_MENU_01", 1f);
            // スロットがセットされていない場合はスロットを設定する
            string puzzleId = string.Empty;
            try {
                // The draw can throw. In that case the error is logged, the guard cleared, and the
                // slot left untouched, so nothing is saved.
                puzzleId = this.GetPuzzleIdWithRandom(slotData);   // ここで Exception エラーが出る場合がある
            } catch (Exception e) {
                Debug.LogError(e.Message);
                Debug.LogError(e.StackTrace);
                this.forbiddenMultiTapSlotFlag = false;
                return;
            }

            // Copies puzzle type, size, level and rate from the drawn master entry and sets both
            // the set and play dates to now. That makes this slot the latest played one from now
            // on.
            MasterData master = this.master.GetMasterDataByPuzzleId(puzzleId);
            slotData.puzzleId = puzzleId;

            // スロットの設定日時を生成
            slotData.setSetDateTime(DateUtil.GetCurrentDateTime());
            slotData.setPlayDateTime(DateUtil.GetCurrentDateTime());

            // スロット更新
            slotData.puzzleType = master.puzzleType;
            slotData.puzzleSize = master.rowLength;
            slotData.puzzleLevel= master.level;
            slotData.puzzleRate = master.rate;
            slotData.firstFlag  = false;
            slotData.playFlag   = false;
            // firstFlag and playFlag are cleared and setFlag is set, so the next tap on this slot
            // takes the resume path.
            slotData.setFlag    = true;

             // システム変数を設定
            puzzle.ResetFlag();
            puzzle.puzzleId = puzzleId;
            puzzle.slotNo   = slotType;
            puzzle.playFlag = false;
            puzzle.fromCollectionFlag = false;
            if(player.tutorialFlag && puzzleId.Equals("twi_05_01")){
              puzzle.tutorialFlag = true;
            }

            DataManager.SaveData<PlayerData>(player);
            DataManager.SaveData<PuzzleData>(puzzle);

            // Player and puzzle data are saved before the animation, so the assignment survives
            // even if the scene is left early. The coroutine itself starts the scene change.
            StartCoroutine(this.PlayPboxOpenTimeline(slotType, puzzleId));
        }
        // Cleared as soon as the coroutine is started, not when it ends. Back-key state 13 and the
        // animation are what cover the remaining time.
        this.forbiddenMultiTapSlotFlag = false;
            // END 通常処理

    }
        catch (Exception e)
        {
            this.dpcommon.EnableExceptionHandler();
            throw e;
        }
    }

       
    /// 
    ///　
    ///　コイン落下
    /// 
    public IEnumerator PlayPboxOpenTimeline(SlotType type, string puzzleId)
    {
        // State 13 makes the back key show only a toast while the box opens.
        this.state = 13;

        // --- 各コンポーネントを取得 ---
        GameObject openAnim      = transform.Find("UI.PboxOpen").gameObject;
        // Everything shown in the box (theme colour, theme text, size, stars, boss tags, theme
        // icon) comes from the master entry of the newly drawn puzzle.
        MasterData data          = master.GetMasterDataByPuzzleId(puzzleId);
        Transform baseContent    = openAnim.transform.Find("jumpout");
        Image themeTag           = baseContent.Find("normal").Find("tag").gameObject.GetComponent<Image>();
           Text themeText           = themeTag.transform.Find("content").gameObject.GetComponent<Text>();

        Transform baseThemeIcon  = baseContent.Find("themeIcon");
        Text sizeText            = baseContent.Find("normal").Find("dotsize").gameObject.GetComponent<Text>();
        Transform baseStar       = baseContent.Find("star");

        // --- 内容初期化 ---
        PuzzleTheme theme        = data.GetPuzzleTheme();
        // 色変更（テーマ切り替え）
        ChangeThemeColor(theme, themeTag);
        // 文字初期化
        themeText.fontSize = 0;
        // Each theme maps to its own localized label. A theme missing from this switch leaves the
        // text unchanged, with font size 0 from the line above.
        switch(theme) {
            case PuzzleTheme.Action:
                themeText.text = MultiTextManager.GetText("cmnkey21");
                break;
            case PuzzleTheme.Shooting:
                themeText.text = MultiTextManager.GetText("cmnkey22");
                break;
            case PuzzleTheme.Thought:
                themeText.text = MultiTextManager.GetText("cmnkey23");
                break;
            case PuzzleTheme.Sports:
                themeText.text = MultiTextManager.GetText("cmnkey24");
                break;
            case PuzzleTheme.Adventure:
                 themeText.text = MultiTextManager.GetText("cmnkey25");
                break;
            case PuzzleTheme.Gradius:
                 themeText.text = MultiTextManager.GetText("cmnkey26");
                break;
            case PuzzleTheme.Parodius:
                 themeText.text = MultiTextManager.GetText("cmnkey27");
                break;
            case PuzzleTheme.Bomber:
                 themeText.text = MultiTextManager.GetText("cmnkey28");
                break;
            case PuzzleTheme.Tokimemo:
                 themeText.text = MultiTextManager.GetText("cmnkey29");
                 // This theme is the only one with a fixed size of 40 and best-fit turned off. All
                 // others keep font size 0 from above.
                 themeText.fontSize = 40;
                 themeText.resizeTextForBestFit = false;
                break;
            case PuzzleTheme.Doracura:
                 themeText.text = MultiTextManager.GetText("cmnkey30");
                break;
        }
        // Any row length other than 5 or 10 is shown as 15x15. For example, 15, 20 and 0 all give
        // 15x15.
        if(data.rowLength == 5) {
            sizeText.text = "5x5";
        } else if(data.rowLength == 10) {
            sizeText.text = "10x10";
        } else {
            sizeText.text = "15x15";
        }

            
        // Boss puzzles map rates 1 and 3 to three stars, 2 and 4 to four stars, and 5 and 6 to
        // five stars. Any other boss rate shows no star.
        if (data.puzzleType == PuzzleType.Boss) {

            // ボスの場合
            if(data.rate == 1 || data.rate == 3) {
                baseStar.Find("03star"   ).gameObject.SetActive(true);
            } else if(data.rate == 2 || data.rate == 4) {
                baseStar.Find("04star"   ).gameObject.SetActive(true);
            } else if(data.rate == 5 || data.rate == 6) {
                baseStar.Find("05star"   ).gameObject.SetActive(true);
            }

        }  else {
      
            // ノーマル
            if(data.rate == 1 || data.rate == 2 || data.rate == 3 || data.rate == 4) {
                // Normal rates 1 to 4 give one star, 5 and 6 two, 7 three, 8 four, and 9 and 10
                // five. Rates of 0 or below show no star.
                baseStar.Find("01star"   ).gameObject.SetActive(true);
            } else if(data.rate == 5 || data.rate == 6) {
                baseStar.Find("02star"   ).gameObject.SetActive(true);
            } else if(data.rate == 7) {
                baseStar.Find("03star"   ).gameObject.SetActive(true);
            } else if(data.rate == 8) {
                baseStar.Find("04star"   ).gameObject.SetActive(true);
            } else if(data.rate == 9 || data.rate == 10) {
                baseStar.Find("05star"   ).gameObject.SetActive(true);


             // ------ 隠し要素 -------

            } else if(data.rate >= 11) {

                // Rates from 11 upward subtract 8 and clamp the result to 1 to 5. For example, 11
                // gives 3 stars, 12 gives 4, and 13 or more give 5.
                int count = data.rate - 8;
                int star = System.Math.Min(count, 5);
                      star = System.Math.Max(star, 1);


                if(star == 1){
                    baseStar.Find("01star"   ).gameObject.SetActive(true);
                } else if(star == 2) {
                    baseStar.Find("02star"   ).gameObject.SetActive(true);
                } else if(star == 3) {
                    baseStar.Find("03star"   ).gameObject.SetActive(true);
                } else if(star == 4) {
                    baseStar.Find("04star"   ).gameObject.SetActive(true);
                } else if(star == 5) {
                    baseStar.Find("05star"   ).gameObject.SetActive(true);
                }

            }
        }


        // --- 中ボス・ボス表示 ---
        if(data.puzzleType == PuzzleType.MidBoss) {          
            // Mid-boss and boss puzzles add their own tag next to the stars. Normal puzzles get
            // neither.
            baseStar.Find("midboss").gameObject.SetActive(true);
        } else if(data.puzzleType == PuzzleType.Boss) {
            baseStar.Find("boss").gameObject.SetActive(true);
        }

        // --- コインアニメーション開始 ---
        GameObject coinObj = openAnim.transform.Find("normal").gameObject;
        PlayableDirector director = coinObj.GetComponent<PlayableDirector>();
        // The box panel is activated just before the director plays, so the values set above are
        // visible from the first frame.
        openAnim.SetActive(true);
        director.Play();

        // --- コインアニメ演出 ---
        bool oneTimeFlag = false;   // チキチキ最後の音を鳴らす
        while(true) {
            // The BGM stop and interstitial close are repeated every frame of the animation, so an
            // ad or music that starts during the wait is shut again.
            soundManager.instance.Stop("BG_MENU_01", 1f);
  
            // --- スロット広告を非表示にする --- //
            CloseRecommendInterstitial();

            // --- チキチキチキ開始 ---
            if(director.time > 0.5 && !oneTimeFlag) {
                // The roulette effect starts once, after 0.5 seconds of timeline time. oneTimeFlag
                // keeps it from restarting on later frames.
                soundManager.instance.Play("SE_ROULETTE");
                oneTimeFlag = true;
            }

            // The loop ends after 1.5 seconds of timeline time, regardless of the timeline's full
            // length.
            if(director.time > 1.5) break;
            
            yield return null;
        }

        

        // --- チキチキチキ終了 ---
        soundManager.instance.Stop("SE_ROULETTE", -1f);
        // Waits one frame after stopping the roulette sound before the theme icon appears.
        yield return null;

        // テーマアイコン表示
        switch(theme) {
            case PuzzleTheme.Action:
                baseThemeIcon.Find("01icon_action"   ).gameObject.SetActive(true);
                break;
            case PuzzleTheme.Shooting:
                baseThemeIcon.Find("02icon_tate"     ).gameObject.SetActive(true);
                break;
            case PuzzleTheme.Thought:
                baseThemeIcon.Find("03icon_quizdama" ).gameObject.SetActive(true);
                break;
            case PuzzleTheme.Sports:
                baseThemeIcon.Find("04icon_sports"   ).gameObject.SetActive(true);
                break;
            case PuzzleTheme.Adventure:
                baseThemeIcon.Find("05icon_rpg"      ).gameObject.SetActive(true);
                break;
            case PuzzleTheme.Gradius:
                baseThemeIcon.Find("06icon_yoko_stg" ).gameObject.SetActive(true);
                break;
            case PuzzleTheme.Parodius:
                baseThemeIcon.Find("07icon_animal"   ).gameObject.SetActive(true);
                break;
            case PuzzleTheme.Bomber:
                baseThemeIcon.Find("08icon_itemtakara").gameObject.SetActive(true);
                break;
            case PuzzleTheme.Tokimemo:
                baseThemeIcon.Find("09icon_girl"     ).gameObject.SetActive(true);
                break;
            case PuzzleTheme.Doracura:
                baseThemeIcon.Find("10icon_other"    ).gameObject.SetActive(true);
                break;
        }

       
        // テーマによって演出変更
        soundManager.instance.Play(EnumExtend.GetPuzzleThemeSE(theme));

        // 演出終了後ゲーム画面に遷移
        Invoke("GoToPlayGameScene", 1.5f);
        // The scene change is scheduled 1.5 seconds later through Invoke by method name, and state
        // returns to 1 so back closes the selector in the meantime.
        this.state = 1;

    }
    /// 
    /// <summary>
    /// 画面遷移
    /// </summary>
    public void GoToPlayGameScene() {
        // Stores the selector state, 1 while the panel is open, then fades to the PlayGame scene
        // over 0.3 seconds.
        this.SaveSceneAppearanceState();
        SingletonMonoBehaviour<SceneNavigator>.Instance.Change("PlayGame", 0.3f);
    }
        // ************************************************************************************************* //




    /// 
    /// 共通処理
    ///

    /// 
    /// <summary>
    /// ランダムで問題idを取得する
    /// </summary>
    /// <returns></returns>
    private string GetPuzzleIdWithRandom(SlotData slot) {

        PuzzleBoxData2 puzzleBox = null;
    
        // After everything is complete, the box is built from the master list with its second
        // argument false. Otherwise the one-argument overload is used.
        if(player.allCompleteFlag) {           
            puzzleBox = DataManager.getPuzzleBoxData(master.getMasterDataList(0,false));
        } else {
            puzzleBox = DataManager.getPuzzleBoxData(master.getMasterDataList(0));
        }


        string puzzleId = null;


        // The slot's bossFlag alone decides the pool. Boss slots use GachaBoss, and normal slots
        // use GachaNormal, which also receives the slot itself.
        if(slot.bossFlag) {
            // ランダムでボス問題を取得
            UnityEngine.Debug.Log(string.Format("Gacha Boss"));
            puzzleId = puzzleBox.GachaBoss(player, this.clear);
        } else {
            // ランダムで通常問題を取得
            UnityEngine.Debug.Log(string.Format("Gacha Normal"));
            puzzleId = puzzleBox.GachaNormal(player, slot, this.clear);

        }

        // Only with debugFlag set does it look up the master entry so the level can be logged.
        // Either way the drawn id is returned unchanged.
        if (debugFlag) {
            MasterData master = this.master.GetMasterDataByPuzzleId(puzzleId);
            UnityEngine.Debug.Log(string.Format("puzzleId is [{0}]. level is [{1}].", puzzleId, master.level));
        } else {
            UnityEngine.Debug.Log(string.Format("puzzleId is [{0}]", puzzleId));
        }
            return puzzleId;
    }
    

    /// 
    /// <summary>
    /// 集めた数を表示
    /// </summary>
    private void DisplayCollection() {      
        // ▽クリア表示
        GameObject collectionArea = GameObject.Find("collection.area");
        Text collectionText = collectionArea.transform.Find("collection").gameObject.GetComponent<Text>();
        collectionText.text = MultiTextManager.GetText("hmkey21");
        // 英語の場合で横幅を超えてしまうため、文字サイズ変更
        if (this.dpcommon.dpcLanguage.Equals("English")) {       
            collectionText.fontSize = 23;
        }
        // ▽X%表示部分
        Text percentText = collectionArea.transform.Find("button.bg.percent").Find("text.percent").
                    gameObject.GetComponent<Text>();
        // (小数点以下1桁まで)
        double rate = this.CalcClearRate();

        // F1 formats with one decimal. For example, 2.4 shows as "2.4 %", and a rate above 100
        // after completion shows values like "105.0 %".
        percentText.text = rate.ToString("F1") + " %";


        // ▽新着マーク点灯
        this.DisplayGenreNewIcon();
    }
    // --------
    /**
     * クリア率（%）の取得
     */
    private double CalcClearRate() {
        // The rate is clear records over master entries, times 100. CalcClearRate is called both
        // in Start and in DisplayCollection, so its interstitial side effect can run twice.
        int  allCount   = this.master.GetAllCount();
        int  clearCount = this.clear.GetAllCount();


        // Only once everything is complete can the count exceed the master total. The excess is
        // added above 100. For example, 210 clears over 200 entries gives 10 / 200 * 100 = 5,
        // returned as 105.
        if (clearCount > allCount && this.player.allCompleteFlag) {
            // 全部リスト表記時はボス分を除外
            int plus = clearCount - allCount;
            double plusRate = (double)plus / (double)allCount * 100;
            return 100 + MathUtil.ToRoundDown(plusRate, 1);
        } else {
            // Normal case. For example, 10 clears out of 500 entries give 2.0, which is enough to
            // unlock Slot2.
            double rate = (double)clearCount / (double)allCount * 100;

            // 10以下の場合はインタースティシャル処理を止める
            if (clearCount <= 10) {
                // Ten clears or fewer also turn the interstitial off for this visit.
                this.showInterstatial = false;
            }

            return MathUtil.ToRoundDown(rate, 1);
        }
    }

    /**
     * 該当のスロットにマスターが一つしかない問題が置いてあるか確認し、
     * あればスロットをストップさせる
     */
    private void CheckStopSlot() {

        // 　コンプリート
        if (player.allCompleteFlag) {
            // After full completion no slot is stopped: the flags keep whatever value they had,
            // and PlayGame ignores stopFlag anyway.
            return;
        }

        // スロット1
        if (!player.slot1.setFlag && clear.IsStopSlot(player.slot1, master, player)) {
            // Only an unassigned slot can become stopped. An assigned slot always has stopFlag
            // cleared, so a puzzle already in a slot stays playable.
            player.slot1.stopFlag = true;
        } else {
            player.slot1.stopFlag = false;
        }

        // スロット2
        if (!player.slot2.setFlag && clear.IsStopSlot(player.slot2, master, player)) {
            player.slot2.stopFlag = true;
        } else {
            player.slot2.stopFlag = false;
        }
        // スロット3
        if (!player.slot3.setFlag && clear.IsStopSlot(player.slot3, master, player)) {
            player.slot3.stopFlag = true;
        } else {
            player.slot3.stopFlag = false;
        }

        // The result is saved straight away because DisplayNormalSlot reads these flags in the
        // same Start.
        DataManager.SaveData(player);
    }

    // --------
    /*
     * 新着マークチェック
     */
    private void DisplayGenreNewIcon() {

        List<MasterData> mList = null;

        // Chooses the same list as GetPuzzleIdWithRandom, so the new mark covers exactly the
        // puzzles the draw can return.
        if (this.player.allCompleteFlag) {                                    // ボスは完全クリアでは反映しない  
            mList = this.master.getMasterDataList(0,false);
        } else {
            mList = this.master.getMasterDataList(0);
        }
        bool isNewFlag = false;

        foreach (MasterData master in mList) {
            if (this.clear.isNewIcon(master.puzzleId)) {
                isNewFlag = true;
                continue;
            }
        }

        // The mark is on when any listed puzzle reports a new icon. The loop still visits every
        // entry after the first match.
        if (isNewFlag) {
            GameObject.Find("collection.area").transform.Find("infonewmark").gameObject.SetActive(true);
         } else {
            GameObject.Find("collection.area").transform.Find("infonewmark").gameObject.SetActive(false);
         }
    }

    // --------
    /**
     * リンク　公式WEB
     */
    public void OpenGarvetraTop() {
        // Opens the fixed web page through Application.OpenURL. It is disabled during the tutorial
        // by SetTutorialState.
        Application.OpenURL("https://www.publisher.example/");
    }
    // --------
    /**
     * ニュースにおける追加処理
     */
    public void DisplayNewsButton() {
        //ニュースボタン
        Button button = GameObject.Find("button.info").GetComponent<Button>();

        // ニュースデータを取得
        NewsInfo info = DPCommon.GetNewsInfo();
        // With no news info available, the badge is hidden. Otherwise it counts the news ids not
        // yet in the player's checked list.
        if (info != null) {
            List<NewsData> list = info.list;
            List<string> checkedList = player.checkedNewsList;
            int newsCount = 0;

            foreach (NewsData data in list) {

                // For example, five news items with three ids already checked give a badge showing
                // 2.
                if (!checkedList.Contains(data.id)) {
                    newsCount += 1;
                }
            }
            if (newsCount > 0) {
                button.transform.Find("image.Newmark").Find("Text").gameObject.GetComponent<Text>().text = "" + newsCount;
                button.transform.Find("image.Newmark").gameObject.SetActive(true);
            } else {
                button.transform.Find("image.Newmark").gameObject.SetActive(false);
            }
        } else {
            button.transform.Find("image.Newmark").gameObject.SetActive(false);
        }
        // Added once per scene load, since InitUI is the only caller.
        button.onClick.AddListener(this.GoToNews);
    }

    // --------
    /*
     * ニュース画面への画面遷移
     */
    public void GoToNews() {
        try
        {
            // Every scene change from here first stores the selector state, then plays the tap
            // sound and fades over 0.3 seconds.
            this.SaveSceneAppearanceState();
            soundManager.instance.Play("SE_TAP");
            SingletonMonoBehaviour<SceneNavigator>.Instance.Change("News", 0.3f);
        }

        catch (Exception e)
        {
            this.dpcommon.EnableExceptionHandler();
            throw e;
        }
    }

    /// 
    /// ヘルプ画面
    /// 
    public void GoToHelp() {
        try
        {

        this.SaveSceneAppearanceState();
        soundManager.instance.Play("SE_TAP");
        SingletonMonoBehaviour<SceneNavigator>.Instance.Change("Help", 0.3f);
        }

        catch (Exception e)
        {
            this.dpcommon.EnableExceptionHandler();
            throw e;
        }
    }
    /// 
    /// <summary>
    /// オーディオ設定画面へ
    /// </summary>
    public void GoToSetting() {
        try
        {
        this.SaveSceneAppearanceState();
        soundManager.instance.Play("SE_TAP");

        // Settings open as an overlay in this scene rather than as a scene change. State 3 lets
        // the back key close it.
        this.configManager.openConfig();

        state = 3;
        }

        catch (Exception e)
        {
            this.dpcommon.EnableExceptionHandler();
            throw e;
        }
    }

    /*
     * ロック解除チェック
     */
    private void UnlockSlot(SlotType type, double rate) {
        // Already unlocked slots return immediately, so each unlock and its animation request
        // happen once, and the save below is skipped.
        SlotData data = player.GetSlotData(type);
        // ロックされているかチェックする
        if(!data.slotLockFlag) return;

        // まだロック解除されていない
        switch(type) {
            // Main slot and Slot1 have no threshold and unlock on the first check.
            case SlotType.MainSlot:
                data.slotLockFlag = false;
                break;
            case SlotType.Slot1:
                data.slotLockFlag = false;
                break;
            case SlotType.Slot2:
                // Slot2 unlocks from a rate of 2, Slot3 from 8 and the boss from 4. Each of these
                // unlocks requests its animation and suppresses this visit's interstitial.
                if (rate >= 2d) {
                    data.slotLockFlag = false;
                    execUnlockAnimFlag01 = true; // ロック解除演出を実行
                    showInterstatial = false;
                }
                break;
            case SlotType.Slot3:
                if (rate >= 8d) {
                    data.slotLockFlag = false;
                    execUnlockAnimFlag02= true; // ロック解除演出を実行
                    showInterstatial = false;
                }
                break;
            case SlotType.BossSlot:
                // The 4 matches the text that DisplayBossSlotIcon writes on the boss lock icon.
                if (rate >= 4d) {
                    data.slotLockFlag = false;
                    execUnlockAnimFlagBoss= true; // ロック解除演出を実行
                    showInterstatial = false;
                }
                break;
        }

        // 保存
        DataManager.SaveData<PlayerData>(player);
    }
    /// 
    /// <summary>
    /// 通常スロットの表示
    /// </summary>
    /// <param name="latestPlayingSlot"></param>
    private void DisplayNormalSlot(SlotData latestPlayingSlot = null) {


        // 最終セグメント通過前は通常処理
        if( ! player.allCompleteFlag ) {

            
            // スロット１
            if ( player.slot1.slotLockFlag ) {
                // Before completion, each slot is shown in this priority order: lock, stop,
                // assigned preview, then present icon. A locked slot is never shown as stopped
                // even if both flags are set.
                DisplaySlotIcon(puzzleSlotButton1, SlotIconType.LOCK, 0);
            } else if (player.slot1.stopFlag) {
                DisplaySlotIcon(puzzleSlotButton1, SlotIconType.STOP, 0);
            } else if ( player.slot1.setFlag ) {
                // プレビュー表示
                GameObject preview1         = puzzleSlotButton1.transform.Find("preview").gameObject;
                preview1.SetActive(true);
                // The preview is initialised with the puzzle id and the "small" size string. The
                // slot is then given its theme badge and a possible play mark.
                preview1.GetComponent<previewManager>().initPreviewManager(player.slot1.puzzleId, "small");  
                       
                DisplayPlayMark(puzzleSlotButton1, player.slot1, latestPlayingSlot);
                puzzleSlotButton1.interactable = true;
            } else {
                DisplaySlotIcon(puzzleSlotButton1, SlotIconType.PRESENT, 0);
            }

            // スロット２
            if ( player.slot2.slotLockFlag ) {
                // The lock limit argument only labels the icon with a percentage; the actual
                // thresholds live in UnlockSlot. Slot1 passes 0, so its lock icon gets no label.
                DisplaySlotIcon(puzzleSlotButton2, SlotIconType.LOCK, 2);
            } else if (player.slot2.stopFlag) {
                DisplaySlotIcon(puzzleSlotButton2, SlotIconType.STOP, 0);
            } else if ( player.slot2.setFlag ) {
                // プレビュー表示
                GameObject preview2         = puzzleSlotButton2.transform.Find("preview").gameObject;
                preview2.SetActive(true);
                preview2.GetComponent<previewManager>().initPreviewManager(player.slot2.puzzleId, "small"); 
                  
                DisplayPlayMark(puzzleSlotButton2, player.slot2, latestPlayingSlot);
                puzzleSlotButton2.interactable = true;
            } else {
                DisplaySlotIcon(puzzleSlotButton2, SlotIconType.PRESENT, 0);
            }

            // スロット３
            if ( player.slot3.slotLockFlag ) {
                DisplaySlotIcon(puzzleSlotButton3, SlotIconType.LOCK, 8);
            } else if (player.slot3.stopFlag) {
                DisplaySlotIcon(puzzleSlotButton3, SlotIconType.STOP, 0);
            } else if ( player.slot3.setFlag ) {
                // プレビュー表示
                GameObject preview3         = puzzleSlotButton3.transform.Find("preview").gameObject;
                preview3.SetActive(true);
                preview3.GetComponent<previewManager>().initPreviewManager(player.slot3.puzzleId, "small"); 
                   
                DisplayPlayMark(puzzleSlotButton3, player.slot3, latestPlayingSlot);
                puzzleSlotButton3.interactable = true;
            } else {

                DisplaySlotIcon(puzzleSlotButton3, SlotIconType.PRESENT, 0);
            }
        } else {

            // スロット１
            if ( player.slot1.setFlag ) {
                // プレビュー表示
                GameObject preview1 = puzzleSlotButton1.transform.Find("preview").gameObject;
                preview1.SetActive(true);
                preview1.GetComponent<previewManager>().initPreviewManager(player.slot1.puzzleId, "small"); 
                
                DisplayPlayMark(puzzleSlotButton1, player.slot1, latestPlayingSlot);
                puzzleSlotButton1.interactable = true;
            } else {
                // After completion, lock and stop are ignored: unassigned slots show the free-play
                // icon and stay tappable.
                DisplaySlotIcon(puzzleSlotButton1, SlotIconType.FREE, 0);
            }

            // スロット２
            if ( player.slot2.setFlag ) {
                // プレビュー表示
                GameObject preview2 = puzzleSlotButton2.transform.Find("preview").gameObject;
                preview2.SetActive(true);
                preview2.GetComponent<previewManager>().initPreviewManager(player.slot2.puzzleId, "small"); 
                    
                DisplayPlayMark(puzzleSlotButton2, player.slot2, latestPlayingSlot);
                puzzleSlotButton2.interactable = true;
            } else {
                DisplaySlotIcon(puzzleSlotButton2, SlotIconType.FREE, 0);
            }

            // スロット３
            if ( player.slot3.setFlag ) {
                // プレビュー表示
                GameObject preview3 = puzzleSlotButton3.transform.Find("preview").gameObject;
                preview3.SetActive(true);
                preview3.GetComponent<previewManager>().initPreviewManager(player.slot3.puzzleId, "small"); 

                
                DisplayPlayMark(puzzleSlotButton3, player.slot3, latestPlayingSlot);
                puzzleSlotButton3.interactable = true;
            } else {
                DisplaySlotIcon(puzzleSlotButton3, SlotIconType.FREE, 0);
            }
        }    // END 通常モード
    }
    /// 
    /// <summary>
    /// 通常スロットのアイコンを表示
    /// </summary>
    /// <param name="slotButton"></param>
    /// <param name="type"></param>
    /// <param name="unlockLimit"></param>
    private void DisplaySlotIcon(Button slotButton, SlotIconType type, int unlockLimit = 0) {

        // Each icon type maps to a prefab path under Resources. PRESENT loads nothing, so the
        // button keeps its existing scene content.
        string sprite = null;
        switch(type) {
            case SlotIconType.LOCK:
                sprite = "Home/Prefab/lock";
                break;
            case SlotIconType.PRESENT:
                sprite = "Home/Prefab/prezent_normal";
                break;
            case SlotIconType.STOP:
                sprite = "Home/Prefab/finish";
                break;
            case SlotIconType.FREE:
                sprite = "Home/Prefab/freeplay";
                break; 


        }         

        if (type != SlotIconType.PRESENT) {

            GameObject prefab = Resources.Load<GameObject>(sprite);
            // The instance is parented without worldPositionStays set to false, so the position
            // and scale set below make it fit inside the button.
            GameObject instance = Instantiate(prefab);
            GameObject slotButtonObj = slotButton.gameObject;
            instance.transform.SetParent(slotButtonObj.transform);

            RectTransform rectTran = instance.GetComponent<RectTransform>();
            switch (type) {
                case SlotIconType.LOCK:
                    rectTran.localPosition = new Vector3(0, 7, 0);
                    rectTran.localScale    = new Vector3(1, 1, 1);
                    break;
                case SlotIconType.STOP:
                    rectTran.localPosition = new Vector3(0, 0, 0);
                    rectTran.sizeDelta     = new Vector2(0, 0);
                    rectTran.localScale    = new Vector3(1, 1, 1);
                    slotButton.transform.Find("newtag").gameObject.GetComponent<Text>().text = "STOP";
                    // The stop icon is moved to sibling index 0 so it draws behind the button's
                    // other children, and the button's newtag text is replaced with STOP.
                    instance.transform.SetSiblingIndex(0);       // キャラの背面に回す
                    break;
                case SlotIconType.FREE:
                    rectTran.localPosition = new Vector3(0, 0, 0);
                    rectTran.sizeDelta     = new Vector2(0, 0);
                    rectTran.localScale    = new Vector3(1, 1, 1);
                    // TEXT 削除
                    slotButton.transform.Find("newtag").gameObject.SetActive(false);
                    break;
            }

            // Only lock icons with a positive limit get the percentage label. For example, 8
            // becomes "8%".
            if (type == SlotIconType.LOCK && unlockLimit > 0) {

                instance.transform.Find("parcent").gameObject.GetComponent<Text>().text = unlockLimit + "%";

            }
        }

        // Locked and stopped slots are not tappable. Present and free slots are.
        if (type == SlotIconType.LOCK || type == SlotIconType.STOP) {
            slotButton.interactable = false;
        } else {
            slotButton.interactable = true;
        }
    }
    
    /// 
    /// <summary>
    /// PLAYマーク表示
    /// </summary>
    /// <param name="slotButton"></param>
    /// <param name="data"></param>
    /// <param name="latestData"></param>
    private void DisplayPlayMark(Button slotButton, SlotData data, SlotData latestData) {
        
        // Reference comparison: the mark is shown only for the same SlotData object that
        // GetLatestPlaySlot returned.
        if (latestData != null && latestData == data) {
            slotButton.transform.Find("playmark").gameObject.SetActive(true);
        }

        // Every call instantiates a new theme badge under the button, so calling this twice for
        // one button stacks two badges.
        MasterData master = this.master.GetMasterDataByPuzzleId(data.puzzleId);

        PuzzleTheme theme = master.GetPuzzleTheme();
        GameObject prefab = Resources.Load<GameObject>("Home/Prefab/theme_badge");
        GameObject instance = Instantiate(prefab);
        GameObject slotButtonObj = slotButton.gameObject;
        instance.transform.SetParent(slotButtonObj.transform);

        string iconPath = GetThemeIconPath(theme);
        instance.transform.Find("icon").gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>(iconPath);

        RectTransform rectTran = instance.GetComponent<RectTransform>();
        // Places the badge at a fixed offset and 40 percent scale inside the slot button, then
        // tints its frame with the second theme palette.
        rectTran.localPosition = new Vector3(-59, 60, 0);
        rectTran.localScale    = new Vector3(0.4f, 0.4f, 1);

        Image waku = instance.transform.Find("waku_push").gameObject.GetComponent<Image>();
        ChangeThemeColor2(theme, waku);
    }

    /// 
    /// <summary>
    /// スロットテーマアイコンパスを取得する
    /// </summary>
    /// <param name="theme"></param>
    /// <returns></returns>
    private string GetThemeIconPath(PuzzleTheme theme) {
        // Builds a Resources sprite path from a fixed folder plus one name per theme. A theme
        // missing from the switch returns just the folder prefix.
        StringBuilder sb = new StringBuilder();
        sb.Append("Collection/Texture/");
        switch(theme) {
            case PuzzleTheme.Action:
                sb.Append("genre_action_1");
                break;
            case PuzzleTheme.Shooting:
                sb.Append("genre_tate_stg_1");
                break;
            case PuzzleTheme.Thought:
                sb.Append("genre_quizdama_1");
                break;
            case PuzzleTheme.Sports: 
                sb.Append("genre_sports_1");
                break;
            case PuzzleTheme.Adventure:
                sb.Append("genre_rpg_1");
                break;
            case PuzzleTheme.Gradius:
                sb.Append("genre_yoko_stg_1");
                break;
            case PuzzleTheme.Parodius:
                sb.Append("genre_animal_1");
                break;
            case PuzzleTheme.Bomber:
                sb.Append("genre_itemtakara_1");
                break;
            case PuzzleTheme.Tokimemo:
                sb.Append("genre_girl_1");
                break;
            case PuzzleTheme.Doracura:
                sb.Append("genre_other_1");
                break;
        }
        // The resulting path is passed to Resources.Load, which returns null for the folder-only
        // case.
        return sb.ToString();
        

     }
    
    /// 
    /// スロットテーマカラーを変更する
    /// 
    private void ChangeThemeColor(PuzzleTheme theme, Image img) {
        // Maps each theme to its primary colour constant. An unlisted theme leaves the image
        // colour unchanged.
        switch(theme) {
            case PuzzleTheme.Action:
                img.color = PuzzleConst.COLOR_ACTION;
                break;
            case PuzzleTheme.Shooting: 
                img.color = PuzzleConst.COLOR_SHOOTING;
                break;
            case PuzzleTheme.Thought:
                img.color = PuzzleConst.COLOR_THOUGHT;
                break;
            case PuzzleTheme.Sports:
                img.color = PuzzleConst.COLOR_SPORTS;
                break;
            case PuzzleTheme.Adventure:
                img.color = PuzzleConst.COLOR_ADVENTURE;
                break;
            case PuzzleTheme.Gradius:
                img.color = PuzzleConst.COLOR_GRADIUS;
                break;
            case PuzzleTheme.Parodius:
                img.color = PuzzleConst.COLOR_PARODIUS;
                break;
            case PuzzleTheme.Bomber:
                img.color = PuzzleConst.COLOR_BOMBER;
                break;
            case PuzzleTheme.Tokimemo:
                img.color = PuzzleConst.COLOR_TOKIMEMO;
                break;
            case PuzzleTheme.Doracura:
                img.color = PuzzleConst.COLOR_DORACURA;
                break;
        }
    }

    /// 
    /// スロットテーマ2カラーを変更する
    /// 
    private void ChangeThemeColor2(PuzzleTheme theme, Image img) {
        // Same mapping as ChangeThemeColor, but from the second palette, used for the badge frame.
        switch(theme) {
            case PuzzleTheme.Action:
                img.color = PuzzleConst.COLOR2_ACTION;
                break;
            case PuzzleTheme.Shooting: 
                img.color = PuzzleConst.COLOR2_SHOOTING;
                break;
            case PuzzleTheme.Thought:
                img.color = PuzzleConst.COLOR2_THOUGHT;
                break;
            case PuzzleTheme.Sports:
                img.color = PuzzleConst.COLOR2_SPORTS;
                break;
            case PuzzleTheme.Adventure:
                img.color = PuzzleConst.COLOR2_ADVENTURE;
                break;
            case PuzzleTheme.Gradius:
                img.color = PuzzleConst.COLOR2_GRADIUS;
                break;
            case PuzzleTheme.Parodius:
                img.color = PuzzleConst.COLOR2_PARODIUS;
                break;
            case PuzzleTheme.Bomber:
                img.color = PuzzleConst.COLOR2_BOMBER;
                break;
            case PuzzleTheme.Tokimemo:
                img.color = PuzzleConst.COLOR2_TOKIMEMO;
                break;
            case PuzzleTheme.Doracura:
                img.color = PuzzleConst.COLOR2_DORACURA;
                break;
        }
    }
    /// 
    /// <summary>
    /// ボススロットの表示
    /// </summary>
    /// <param name="latestPlayingSlot"></param>
    private void DisplayBossSlot(SlotData latestPlayingSlot = null) {

        // ボス解説＆カウントダウンを非表示にする
        GameObject text = this.bossArea.transform.Find("text.image.Count").gameObject;    

        // The count area is hidden at the start of every refresh and shown again only in the
        // countdown branch below.
        text.SetActive(false);

        // こっちを先に判定
        if (this.player.bossSlot.slotLockFlag) {
            // ------------------------------------------------
            // スロットがロックされている場合
            // ------------------------------------------------
            // ボス全体を非表示
            this.bossArea.SetActive(false);
        } else if (!this.player.bossSlot.stopFlag) {
            // それから終了問題かを判断
            // スロットがロックされていない場合
            // 常に表示しておく
            this.bossArea.SetActive(true);

            // 全クリではない場合
            if (!this.player.allCompleteFlag ) {

                // A boss that is assigned, or that still has firstFlag set, shows the standby
                // message instead of the countdown.
                if(this.player.bossSlot.setFlag || this.player.bossSlot.firstFlag) {
                    // ------------------------------------------------
                    // スロットが挿入されている場合
                    // もしくはすべてのクリアする前に出現したスロットがまだある場合
                    // ------------------------------------------------

                    // ボス挑戦中
                    this.bossArea.transform.Find("boss_standby").gameObject.SetActive(true);

                } else {

                    DateTime nowDateTime  = DateUtil.GetCurrentDateTime();
                    DateTime nextDateTime = this.player.getNextBossDateTime();
                    // When the next boss time is still ahead, the countdown is shown and
                    // bossCountDownFlag saved, which makes Update tick the remaining time every
                    // frame.
                    if (nowDateTime < nextDateTime) {
                        // ------------------------------------------------
                        // 残り時間カウントダウンを表示する
                        // ------------------------------------------------
                        // 再挑戦時間までカウントダウン
                        this.bossArea.transform.Find("text.image.Count").gameObject.SetActive(true);
                        // Saved immediately so the countdown flag persists across scene changes.
                        this.player.bossCountDownFlag = true;
                        DataManager.SaveData<PlayerData>(player);

                    } else {
                        // ------------------------------------------------
                        // 挑戦できる状態にする
                        // ------------------------------------------------
                        // ボス挑戦中
                        this.bossArea.transform.Find("boss_standby").gameObject.SetActive(true);
                    }
                }
            }
        } else {
            // ------------------------------------------------
            // ボス自体を非表示
            // ------------------------------------------------
            this.bossArea.SetActive(false);
        }

        // 全クリア前
        if ( ! player.allCompleteFlag ) {

            // Before completion the boss button follows the same order as the normal slots: lock,
            // stop, assigned, then countdown or present.
            if ( this.player.bossSlot.slotLockFlag ) {
                // ------------------------------------------------
                //　スロットロック状態
                // ------------------------------------------------
                bossSlotButton.transform.Find("time"    ).gameObject.SetActive(false);
                bossSlotButton.transform.Find("grayout" ).gameObject.SetActive(true);

                this.DisplayBossSlotIcon(BossSlotIconType.LOCK);
                

            } else if (this.player.bossSlot.stopFlag) {
                this.DisplayBossSlotIcon(BossSlotIconType.STOP);


            } else if ( this.player.bossSlot.setFlag ) {
                // ------------------------------------------------
                // スロット挿入状態
                // ------------------------------------------------
                bossSlotButton.transform.Find("time"    ).gameObject.SetActive(false);
                bossSlotButton.transform.Find("grayout" ).gameObject.SetActive(false);

                // プレビュー表示
                GameObject preview         = bossSlotButton.transform.Find("preview").gameObject;
                preview.SetActive(true);
                preview.GetComponent<previewManager>().initPreviewManager(player.bossSlot.puzzleId, "small");
                
                DisplayPlayMark(bossSlotButton, player.bossSlot, latestPlayingSlot);
                // Adds a listener without removing earlier ones, unlike the branches below that
                // call RemoveAllListeners first.
                bossSlotButton.onClick.AddListener(() => {
                    this.PlayGame(SlotType.BossSlot);
                });
                bossSlotButton.interactable = true;

            } else {

                // ------------------------------------------------
                // カウントダウンタイマーを表示する
                // ------------------------------------------------
                DateTime nowDateTime  = DateUtil.GetCurrentDateTime();
                DateTime nextDateTime = this.player.getNextBossDateTime();
                // firstFlag overrides a pending timer, so a boss marked first is offered as
                // playable even before the next boss time.
                if (nowDateTime < nextDateTime && !this.player.bossSlot.firstFlag) {
                    // ------------------------------------------------
                    // 残り時間カウントダウンを表示する
                    // ------------------------------------------------
                    bossSlotButton.transform.Find("time"    ).gameObject.SetActive(true);
                    GameObject gray = bossSlotButton.transform.Find("grayout" ).gameObject;
                    gray.SetActive(true);
                    Image img = gray.GetComponent<Image>();
                    // Keeps the grey-out image's RGB and forces a fixed partial alpha, so the
                    // countdown shows through it.
                    img.color = new Color(img.color.r,img.color.g,img.color.b,0.5882352941176471f);
                    // Raises the time child to a high sibling index so it draws above the grey-out
                    // and the icons.
                    bossSlotButton.transform.Find("time"    ).transform.SetSiblingIndex(98);
                    this.DisplayBossSlotIcon(BossSlotIconType.WAITETIMECOUNT);

                } else {
                    // ------------------------------------------------
                    // 挑戦できる状態にする
                    // ------------------------------------------------
                    this.DisplayBossSlotIcon(BossSlotIconType.PRESENT);

                    // ボタンへイベント割り当て
                    bossSlotButton.onClick.RemoveAllListeners();
                    // Listeners are cleared before adding, so reaching this branch again does not
                    // make one tap start PlayGame twice.
                    bossSlotButton.onClick.AddListener(() => {
                        this.PlayGame(SlotType.BossSlot);
                    });
                    bossSlotButton.transform.Find("grayout").gameObject.SetActive(false);
                }
            }

        // 全クリア時
        } else {
            // ------------------------------------------------
            // スロット挿入状態
            // ------------------------------------------------
            if ( player.bossSlot.setFlag ) {
                bossSlotButton.transform.Find("time"    ).gameObject.SetActive(false);
                bossSlotButton.transform.Find("grayout" ).gameObject.SetActive(false);

                // プレビュー表示
                GameObject preview         = bossSlotButton.transform.Find("preview").gameObject;
                preview.SetActive(true);
                preview.GetComponent<previewManager>().initPreviewManager(player.bossSlot.puzzleId, "small");
                DisplayPlayMark(bossSlotButton, player.bossSlot, latestPlayingSlot);

                // ボタンへイベント割り当て
                bossSlotButton.onClick.RemoveAllListeners();
                // After completion an assigned boss is shown like a normal assigned slot, with
                // preview, badge and play mark, and is playable.
                bossSlotButton.onClick.AddListener(() => {
                    this.PlayGame(SlotType.BossSlot);
                });

                bossSlotButton.interactable = true;

            } else {
                // Logs the stop flags before switching the unassigned boss slot to free play.
                Debug.Log("player.slot1.stopflag: " + player.slot1.stopFlag);
                Debug.Log("player.boss.stopflag: " + player.bossSlot.stopFlag);
                bossSlotButton.transform.Find("time"    ).gameObject.SetActive(false);
                bossSlotButton.transform.Find("grayout" ).gameObject.SetActive(false);
                this.DisplayBossSlotIcon(BossSlotIconType.FREE);

                // ボタンへイベント割り当て
                bossSlotButton.onClick.RemoveAllListeners();
                bossSlotButton.onClick.AddListener(() => {
                    this.PlayGame(SlotType.BossSlot);
                });
            }
        }
    }
    /// 
    /// <summary>
    /// ボススロットのアイコンを表示
    /// </summary>
    /// <param name="type"></param>
    private void DisplayBossSlotIcon(BossSlotIconType type) {

        // Every child except the listed ones is destroyed, so earlier icons, previews and badges
        // are removed. Unity defers the actual destruction to the end of the frame, so iterating
        // the transform here still sees every child.
        foreach (Transform child in bossSlotButton.transform) {
            // BOSSとクリア率は残す　それ以外は削除
            string[] removeNameList = {"playmark", "bosstagbg", "bosstag", "grayout", "time"};  
            if (Array.IndexOf(removeNameList, child.gameObject.name) >= 0) {
                continue;
            }
            // The list also spares grayout and time, which the callers toggle directly.
            Destroy(child.gameObject);
        }

        string sprite = null;
        switch(type) {
            case BossSlotIconType.LOCK:
                sprite = "Home/Prefab/lock";
                break;
            case BossSlotIconType.PRESENT:
            case BossSlotIconType.WAITETIMECOUNT:
                sprite = "Home/Prefab/prezent_boss";
                break;
            case BossSlotIconType.STOP:
                sprite = "Home/Prefab/finish";
                break;
            case BossSlotIconType.FREE:
                sprite = "Home/Prefab/freeplay";
                break; 
        }

        GameObject instance = null;
        // PRESENT and WAITETIMECOUNT instantiate nothing. Only the lock, stop and free prefabs are
        // created, and each starts at sibling index 0, behind the other children.
        if (type != BossSlotIconType.PRESENT && type != BossSlotIconType.WAITETIMECOUNT) {

            GameObject prefab = Resources.Load<GameObject>(sprite);
            instance = Instantiate(prefab);
            GameObject slotButtonObj = bossSlotButton.gameObject;
            instance.transform.SetParent(slotButtonObj.transform);
            instance.transform.SetSiblingIndex(0);                      // キャラの背面に回す
        }
        if (instance != null) {
            RectTransform rectTran = instance.GetComponent<RectTransform>();
            switch (type) {
                case BossSlotIconType.LOCK:
                    rectTran.localPosition = new Vector3(0, 7, 0);
                    rectTran.localScale    = new Vector3(1, 1, 6);
                    // The lock icon is moved to index 99 to draw on top, and its own grayout child
                    // is hidden.
                    rectTran.transform.SetSiblingIndex(99);
                    rectTran.transform.Find("grayout").gameObject.SetActive(false);
                    // Hardcoded to 4%, matching the BossSlot threshold in UnlockSlot.
                    instance.transform.Find("parcent").gameObject.GetComponent<Text>().text = 4 + "%";
                    break;
                case BossSlotIconType.PRESENT:
                case BossSlotIconType.WAITETIMECOUNT:
                    break;
                case BossSlotIconType.STOP:
                    rectTran.localPosition = new Vector3(0, 0, 0);
                    rectTran.sizeDelta     = new Vector2(0, 0);
                    rectTran.localScale    = new Vector3(1, 1, 1);
                    bossSlotButton.transform.Find("bosstag").gameObject.GetComponent<Text>().text = "STOP";

                    bossSlotButton.transform.Find("time"    ).gameObject.SetActive(false);
                    break;
                case BossSlotIconType.FREE:
                    rectTran.localPosition = new Vector3(0, 0, 0);
                    rectTran.sizeDelta     = new Vector2(0, 0);
                    rectTran.localScale    = new Vector3(1, 1, 1);
                    // TEXT 削除
                    bossSlotButton.transform.Find("bosstag").gameObject.SetActive(false);
                    break;
            }
        }
        // ***************************************************************************************

        if (type == BossSlotIconType.LOCK ||  type == BossSlotIconType.WAITETIMECOUNT || type == BossSlotIconType.STOP) {
            // Locked, waiting and stopped boss buttons are not tappable. Present and free ones
            // are.
            bossSlotButton.interactable = false;
        } else {
            bossSlotButton.interactable = true;
        }
    }


    /*------------------------------------------------
     * コレクションページ遷移
     *------------------------------------------------*/
    /// 
    /// <summary>
    /// コレクションページを開く
    /// </summary>
    public void OpenCollection() {
        try
        {
        // Stores the selector state, then fades to the Collection scene.
        this.SaveSceneAppearanceState();
        soundManager.instance.Play("SE_TAP");
        SingletonMonoBehaviour<SceneNavigator>.Instance.Change("Collection", 0.3f);
    }

  
    catch (Exception e)
    {
        this.dpcommon.EnableExceptionHandler();
        throw e;
    }
}

    /*------------------------------------------------
     * デバッグ用
     *------------------------------------------------*/
    /// 
    /// <summary>
    /// デバッグ
    /// </summary>
    private void DebugSetting() {


        // デバッグ画面
        GameObject debugPrefab = Resources.Load<GameObject>("Home/Prefab/UI.DEBUG");
        // Builds a debug window from a Resources prefab, parents it here and starts it hidden.
        debugWindow = Instantiate(debugPrefab);
        debugWindow.transform.SetParent(transform);

        GameObject debugCanvas = debugWindow.transform.Find("Canvas").gameObject;
        GameObject mainPanel = debugCanvas.transform.Find("Panel.Main").gameObject;
        
        // cross ボタン
        Button batsuButton = mainPanel.transform.Find("Button.Close").gameObject.GetComponent<Button>();
        batsuButton.onClick.AddListener(this.CloseDbugWindow);
        
        // クリアボタン
        Button clearButton = mainPanel.transform.Find("Button.Clear").gameObject.GetComponent<Button>();
        clearButton.onClick.AddListener(this.ClearAllDataDebug);

        // ヘルプボタンを設定
        Button debugButton = GameObject.Find("button.help").GetComponent<Button>();
        // Adds an opener to the help button on top of its normal GoToHelp listener, so a tap does
        // both.
        debugButton.onClick.AddListener(this.OpenDebugWindow);
        
        // ------------------------------------------------
        // 閉じておく
        // ------------------------------------------------
        debugWindow.SetActive(false);


        // ------------------------------------------------
        // デバッグ用データ作成
        // ------------------------------------------------
        UnityEngine.Debug.Log("Set Debug Data: Start ============");

        // Leaves tutorial mode and stores a clear record for twi_05_01 with a fixed time, which is
        // the puzzle the tutorial checks elsewhere.
        player.tutorialFlag = false;

        // スロット１にセット
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("puzzleId",    "twi_05_01");
        dic.Add("clearTime",   "00:00:10");
        dic.Add("playingFlag", PuzzleClearData.PLAYING_FLAG_OFF);
        dic.Add("newIconFlag", PuzzleClearData.NEW_ICON_FLAG_ON);
        // AddClearData takes the record as a dictionary of string fields. The clear data is saved
        // right after.
        clear.AddClearData("twi_05_01", dic);

        DataManager.SaveData<PuzzleClearData>(clear);

    }
    /// <summary>
    /// Shows the debug window created by DebugSetting; debugWindow is null unless DebugSetting ran
    /// first.
    /// </summary>
    public void OpenDebugWindow() {
        UnityEngine.Debug.Log("OpenDebugWindow");
        debugWindow.SetActive(true);
    }
    public void CloseDbugWindow() {
        UnityEngine.Debug.Log("CloseDebugWindow");
        debugWindow.SetActive(false);
    }
    /// <summary>
    /// Wipes every PlayerPrefs key, including the review, welcome, all-complete and
    /// scene-appearance flags.
    /// </summary>
    public void ClearAllDataDebug() {

        // リセットするときは各ボタンのフィルターもリセットしておく
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();

        UnityEngine.Debug.Log("Reset PlayerPrefs");
    }

    /**
     * ポップアップを表示するニュースが存在するか確認
     */
    private bool CheckDisplayNewsInfoWithPopup() {
        UnityEngine.Debug.Log("DisplayPopupChainAction start");
        // Uses the same three checks as DisplayPopupChainAction, in the same order, and only
        // reports whether any of them would show something.
        NewsInfo info = DPCommon.GetNewsInfo();

        if (info != null) {

            // ------------------------------------------------
            // 強制アップデートの権利がないと表示しない
            // ------------------------------------------------
            // お知らせデータから現在のアプリバージョンと自動アップデート処理
            string version1 = Application.version;
            string cmpVerson = info.latest_app_ver_android;
            // A negative result from DPCommon.VersionCompare of the running version against
            // latest_app_ver_android, combined with the force-update flag, counts as needing the
            // update popup.
            int cmp = DPCommon.VersionCompare(version1, cmpVerson);
            // The version check is only used together with the force flag. A newer version without
            // it does not trigger anything.
            if (cmp < 0 && info.IsAppForceUpdate()) {
                return true;
            }
            
            // ------------------------------------------------
            // 強制アップデートの規約更新日時との比較
            // ------------------------------------------------
            if (info.IsKiyakuForceUpdate()) {

                // 規約更新チェック（規約同意日時より古いか確認）
                DateTime updateDate= info.GetKiyakuUpdateDate();
                DateTime agreeDate = player.GetAgreeDate();
                // When the terms update date is later than the player's agreement date, the reboot
                // popup is due.
                if (updateDate > agreeDate) {
                    return true;
                }
            }

            List<string> newsCheckList = this.player.checkedNewsList;

            // Only items marked important can trigger the popup.
            foreach (NewsData data in info.list) {

                // ひとつでも強制表示対象があれば、return

                // importantでない場合
                if (!data.IsImportant()) {
                    continue;
                }

                // Redisplay items are checked against the session list
                // DPCommon.checkedNewsListForUpdate. All others are checked against the persisted
                // player list.
                if (data.IsRedisplay()) {
                    // 再表示フラグONの場合

                    // 中断アプリ起動後と判定
                    if (!DPCommon.checkedNewsListForUpdate.Contains(data.id)) {
                        // Any single unseen important item is enough to return true.
                        return true;
                    }
                } else {
                    // 通常おしらせ

                    // ポップアップ表示されたか判定
                    if (!newsCheckList.Contains(data.id)) {
                        // For an ordinary item, the persisted checked list alone decides, so it
                        // pops up once per player.
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /**
     * 新着ニュースが存在する場合ニュースポップアップを表示するチェーン
     * ニュースのindex位置で表示状態とすることにより、重複表示を防ぐ
     */
    public IEnumerator DisplayPopupChainAction() {
        UnityEngine.Debug.Log("DisplayPopupChainAction start");
        // Each wait in this coroutine polls isOpenPopup, so every popup must clear that flag when
        // it closes or the chain never continues.
        NewsInfo info = DPCommon.GetNewsInfo();

        if (info != null) {
            // ------------------------------------------------
            // 強制アップデートの権利がないと表示しない
            // ------------------------------------------------
            // お知らせデータから現在のアプリバージョンと自動アップデート処理
            string version1 = Application.version;
            string cmpVerson = info.latest_app_ver_android;
            int cmp = DPCommon.VersionCompare(version1, cmpVerson);
            // The update popup's only action quits the app through RebootCallback. The loop below
            // therefore continues only if that popup's callback clears isOpenPopup.
            if (cmp < 0 && info.IsAppForceUpdate()) {
            this.isOpenPopup = true;
            this.DisplayUpdatePopup();
            }

            // Polls once per second until the update popup is closed.
            while (this.isOpenPopup) {
            yield return new WaitForSeconds(1f);
            }

        
            // ------------------------------------------------
            // 強制アップデートの規約更新日時との比較
            // ------------------------------------------------
            if (info.IsKiyakuForceUpdate()) {

                // 規約更新チェック（規約同意日時より古いか確認）
                DateTime updateDate= info.GetKiyakuUpdateDate();
                DateTime agreeDate = this.player.GetAgreeDate();
                // The terms popup also quits through RebootCallback.
                if (updateDate > agreeDate) {
                    this.isOpenPopup = true;
                    this.DisplayRebootPopup();
                }
            }
            
            // Then one more second is waited after the forced popups before any news is shown.
            while (this.isOpenPopup) {
                yield return new WaitForSeconds(1f);
            }

            // 1フレーム待たないとポップアップが重なって表示されてしまう
            yield return new WaitForSeconds(1f);

            // checkedリスト取得
            List<NewsData> newsList = DPCommon.GetSortedNewsList(true);

            // Persisted list used to skip items already shown in an earlier session.
            List<string> checkedList = this.player.checkedNewsList;  // ニュース表示有無判定用
            
            foreach (NewsData data in newsList) {
                // Raised before each item. Items skipped as already seen clear it at once, so the
                // wait loop below falls through for them.
                this.isOpenPopup = true;
                // 再表示フラグが立っているものの場合
                if (data.IsRedisplay()) {

                    // 中断アプリ起動後と判定
                    if (DPCommon.checkedNewsListForUpdate.Contains(data.id)) {
                        // 表示済みのため次のニュースへ
                        this.isOpenPopup = false;  
                    // 表示対象
                    } else {
                        // Redisplay items are shown again once per app launch, because the check
                        // uses the session list, not the persisted one.
                        this.OpenNewsDetailPopup(data); 
                    }
                // 再表示対象でない場合
                } else {
                    // 表示済みのため次のニュースへ
                    if (checkedList.Contains(data.id)) {
                        // Already shown in an earlier session, so skipped.
                        this.isOpenPopup = false;
                    // 表示対象
                    } else {
                        this.OpenNewsDetailPopup(data); 
                    }
                }
                // Waits in 0.3-second polls until the detail popup closes, either by the close
                // control, a tap outside, or back in state 2.
                while (isOpenPopup) {
                    yield return new WaitForSeconds(0.3f);
                }
            }
        }

        // Updateでお知らせ表示確認をしないようにする
        this.isWaitOpenPopup = false;
        // 連鎖制御フラグ初期化（バックキーで閉じた場合も）
        this.chainFlag01 = false;

        UnityEngine.Debug.Log("DisplayPopupChainAction end");
    }

    /**
     * ニュース表示
     */
    private void OpenNewsDetailPopup(NewsData newsData) {


        // ------------------------------------------------
        // タイトル・本文
        // ------------------------------------------------
        newsDetailPopup.transform.Find("waku").Find("tittle").
                        gameObject.GetComponent<Text>().text = newsData.title;
        // Title and body come straight from the news entry and replace the previous item's text in
        // the same popup object.
        newsDetailPopup.transform.Find("waku").Find("Message.Scroll.VIew").Find("Viewport").Find("InfoContent").
                        gameObject.GetComponent<Text>().text = newsData.message;

        // ------------------------------------------------
        // ×ボタンの設定
        // ------------------------------------------------
        GameObject batsu = newsDetailPopup.transform.Find("waku").Find("batsu").gameObject;
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerClick;
        entry.callback.AddListener( (eventData) => { this.CloseNewsDetailPopup((PointerEventData)eventData); } );
        // The triggers are cleared before adding, so reopening the popup for the next item does
        // not stack close handlers.
        batsu.GetComponent<EventTrigger>().triggers.Clear();
        batsu.GetComponent<EventTrigger>().triggers.Add(entry);

        // 外側をタップした場合もクローズ
        newsDetailPopup.transform.Find("Panel").gameObject.GetComponent<EventTrigger>().triggers.Clear();
        // The background panel gets the same entry, so tapping outside closes the popup like the
        // close control.
        newsDetailPopup.transform.Find("Panel").gameObject.GetComponent<EventTrigger>().triggers.Add(entry);

        // ------------------------------------------------
        // 状態管理用のローカル変数への格納とプレイヤー情報の更新
        // ------------------------------------------------
        DPCommon.checkedNewsListForUpdate.Add(newsData.id);
        // The id is added to both the session list and the persisted player list, which is saved
        // right away. That stops the same item from popping again.
        this.player.checkedNewsList.Add(newsData.id);
        DataManager.SaveData<PlayerData>(player);


        // ポップアップ開く
        newsDetailPopup.SetActive(true);


        // 戻るボタンの制御に委ねる
        this.state = 2;

    }

    /**
     * ニュース詳細が画面を閉じる
     */
    private void CloseNewsDetailPopup(PointerEventData eventData) {

        // Closing resets the back-key state to 0 and clears isOpenPopup so the chain can move to
        // the next item.
        soundManager.instance.Play("SE_CANCEL");
        
        newsDetailPopup.SetActive(false);

        // It also clears chainFlag01 while the news coroutine may still be iterating. Update's
        // chain gate then sees no step running.
        this.isOpenPopup = false;

        // 戻るボタンの制御に委ねる
        this.state = 0;

        // 連鎖制御フラグ初期化・停止
        this.chainFlag01 = false;

    }



    /**
     * ボタンが押されたときのイベント処理
     */
    private void ButtonDownAction(PointerEventData eventData, GameObject target) {
        // Darkens the target image to a fixed grey while pressed.
        target.GetComponent<Image>().color = new Color(0.5882353f,0.5882353f, 0.5882353f, 1.0f);
    }

    /**
     * ボタンが抜けたときのイベント処理
     */
    private void ButtonExitAction(PointerEventData eventData, GameObject target) {
        // Restores the target image to plain white on exit.
        target.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    }

    /**
     * アプリ再起動補助ポップアップ
     */
    private void DisplayRebootPopup() {
        // The title is wrapped in a rich-text colour tag, and body text follows after a blank
        // line.
        string title = "<color=#ff0000>" + MultiTextManager.GetText("cmnkey11") + "</color>";
        string body  = MultiTextManager.GetText("hmkey01");
        dpcommon.ShowPopupYes(title + "\n\n" + body,
                              false,
                              this.RebootCallback,
                              false,
                              DPCommon.POPUP_POSITION_CENTER,
                              DPCommon.POPUP_ALIGN_CENTER);
        // State 12 makes the back key call RebootCallback too, so this popup cannot be dismissed
        // without quitting.
        this.state = 12;
    }

    /**
     * アプリアップデートポップアップ
     */
    private void DisplayUpdatePopup() {
        string title = MultiTextManager.GetText("hmkey03");
        dpcommon.ShowPopupYes(title,
                              false,
                              this.RebootCallback);
        // Same exit-only behaviour as the reboot popup, using the localized update title as its
        // only text.
        this.state = 12;
    }

    /**
     * アプリ再起動
     */
    public void RebootCallback() {
        // Clears isOpenPopup before quitting. In the editor, where Application.Quit does nothing,
        // this lets the news chain continue.
        this.isOpenPopup = false;
        
        Application.Quit();
        
    }

    /**
     * クリアデータ設定
     */
    public void TestClearSetting(string puzzleId, string clearTime) {
        // スロットをセットすると同時にクリアデータを追加
        MasterLoader master        = MasterLoader.getInstance();
        // Reloads master, player and clear data through the shared loaders instead of using the
        // controller's fields. The rule for choosing the master list still reads this.player.
        MasterData masterByPuzzleId = master.GetMasterDataByPuzzleId(puzzleId);        
        PlayerData  player          = DataManager.getPlayerData();
              // Stores the clear with the given time, for example "00:00:00" from the debug
              // buttons.
              PuzzleClearData clear = DataManager.getPuzzleClearData(master.getMasterDataList(0, !this.player.allCompleteFlag));
        clear.StoreClearData(puzzleId, clearTime);

        // 検証プレイで新規スロットがロックからストップになるのを防ぐ
        PuzzleData puzzle = DataManager.getPuzzleData();
        // Nothing on the slot changes for launches from the collection, or for a tutorial puzzle
        // when the player has already left the tutorial.
        if (! puzzle.fromCollectionFlag) {
            // The empty first branch skips the case where the puzzle is a tutorial run but the
            // player is no longer in the tutorial.
            if(puzzle.tutorialFlag && !player.tutorialFlag) {} else {
                SlotData setSlot  = player.SetClearState(puzzleId, masterByPuzzleId.puzzleType);
                // SetClearState returns the slot that held the puzzle. Before completion, that
                // slot is stopped when IsStopSlot reports it should be, and only then is
                // completion checked.
                if(!this.player.allCompleteFlag && !setSlot.stopFlag && clear.IsStopSlot(setSlot, master, player)) {
                    setSlot.stopFlag = true;
                    // Full completion is set only inside the stop branch, when IsAllComplete
                    // reports every master puzzle cleared.
                    if(clear.IsAllComplete(master)) {
                        player.allCompleteFlag = true;  // 全クリア状態に変更
                    }
                }

                DataManager.SaveData<PlayerData>(player);
            }
        }
    }

    /**
     * 元の見た目の状態を保存
     */
    private void SaveSceneAppearanceState() {
        // Writes 1 while the selector panel is active and 0 otherwise. Start reads the value on
        // the next load of this scene.
        if ( this.puzzleSlot.activeSelf ) {
            PlayerPrefs.SetInt(KEY_SCENE_APPEARANCE, 1);
        } else {
            PlayerPrefs.SetInt(KEY_SCENE_APPEARANCE, 0);
        }
    }
    private int LoadSeceneAppearanceState() {
        // Returns 0 when the key has never been written.
        int state = PlayerPrefs.GetInt(KEY_SCENE_APPEARANCE);
        return state;
    }

    private void ShowWelcomeToDPC() {
        try {
            // Called every frame during the tutorial. The prefs flag is written before the popup
            // opens, so it is shown once ever, not once per frame.
            int flag = PlayerPrefs.GetInt("key.home.welcome", 0);
            // Both conditions are needed: the tutorial flag and an unset welcome key.
            if ( player.tutorialFlag && flag == 0 ) {
                PlayerPrefs.SetInt("key.home.welcome", 1);
                    
                string title = "<color=#ff0000>" + MultiTextManager.GetText("hmkey04") + "</color>";
                string body  = MultiTextManager.GetText("hmkey05");

                // State 5 lets the back key close the welcome popup.
                this.state = 5;

                dpcommon.ShowPopupYes(title + "\n\n" + body,
                                      false,
                                      this.ShowWelcomeToDPCChainCallback,
                                      false,
                                      DPCommon.POPUP_POSITION_CENTER, DPCommon.POPUP_ALIGN_CENTER);
            }
        }
        catch (Exception e)
        {
            this.dpcommon.EnableExceptionHandler();
            throw e;
        }
    }

    private void ShowWelcomeToDPCChainCallback() {
        try {
            // Shown as the second step when the first welcome popup is accepted. Its own close
            // callback returns the back key to state 0.
            string body  = MultiTextManager.GetText("hmkey06");
            dpcommon.ShowPopupYes(body,
                                  false,
                                  this.CloseWelcomeToDPCChainCallback,
                                  false,
                                  DPCommon.POPUP_POSITION_CENTER, DPCommon.POPUP_ALIGN_CENTER);
        }
        catch (Exception e)
        {
            this.dpcommon.EnableExceptionHandler();
            throw e;
        }
    
    }
    
    private void CloseWelcomeToDPCChainCallback() {
        // Ends the welcome sequence, returning the back key to the home state.
        this.state = 0;

    }


        /// <summary>
        /// 全クリ時メッセージ
        /// </summary>
    private void ShowAllCompleteMessage() {
        try {
            // The key is written before the popup opens, which makes Update's check fail from now
            // on and also stops Start suppressing the interstitial on later visits.
            PlayerPrefs.SetInt("key.home.allcompleted", 1);
            string title = MultiTextManager.GetText("hmkey37");
            string body  = MultiTextManager.GetText("hmkey38");

            this.state = 6;

            dpcommon.ShowPopupYes(title + "\n\n" + body,
                                  false,
                                  this.CloseAllCompleteMessage,
                                  false,
                                  DPCommon.POPUP_POSITION_CENTER, DPCommon.POPUP_ALIGN_CENTER);
        }
        catch (Exception e)
        {
            this.dpcommon.EnableExceptionHandler();
            throw e;
        }
    }

    /**
     * 全クリメッセージを閉じる
     */
    public void CloseAllCompleteMessage() {

        // Releases chainFlag03 so Update can move to the review step, and restores the back-key
        // state from whether the selector contents are visible.
        this.chainFlag03 = false;

        if ( this.asyncLoad.activeInHierarchy ) {
            this.state = 1;
        } else {
            this.state = 0;
        }

    }
   

    /**
     * リコメンドインタースティシャルを表示する
     */
    public void OpenRecommendInterstitial(string adName) {
        // 広告名の変更
        string location = null;
        // Only three ad names map to a location. Any other name, including one not listed, leaves
        // location null and nothing is opened.
        switch (adName) {
            case "fullscreen_collection":
                location = "ADL_COLLECTION";
            break;
            case "fullscreen_end":
                location = "ADL_GAMEEND";
            break;
            case "fullscreen_break":
                location = "ADL_GAMEBREAK";
            break;
            default:
                location = null;
            break;
        }

        Rect areaRect = new Rect (0, 0, 0, 0);
        // The area is the largest centred square. For example, a 1080x1920 portrait screen gives
        // side 1080, xMin 0, yMin 420 and xMax 1080.
        int gameAreaResx = 0;
        if ( Screen.height < Screen.width ) {
            gameAreaResx     = Screen.height;
        }
        else {
            gameAreaResx     = Screen.width;
        }
        // The offsets centre the square on the longer screen axis. The values are cast to int when
        // passed to the plugin.
        areaRect.xMin    = (Screen.width - gameAreaResx)/2;
        areaRect.yMin    = (Screen.height - gameAreaResx)/2;
        areaRect.xMax    = gameAreaResx;

        if (location != null) {
            // All three values are zero only when a screen dimension is zero. That case uses the
            // overload without an area.
            if(areaRect.xMin == 0 && areaRect.xMax == 0 && areaRect.yMin == 0) {
            UnityApplilinkPlugin.OpenRecommendInterstitial(
                location,
                this.name,
                "OpenRecommendAdAreaResult");
            } else {
            UnityApplilinkPlugin.OpenRecommendInterstitial(
                location,
                (int)areaRect.xMin,
                (int)areaRect.yMin,
                (int)areaRect.xMax,
                UnityApplilinkPlugin.AdVerticalAlign.CENTER,
                this.name,
                "OpenRecommendAdAreaResult");
            }  
        }
    }

    /**
     * インタースティシャル表示の判定コールバック
     */
    public void OpenRecommendAdAreaResult(string result) {
        Debug.Log("Interstitial::OpenRecommendAdAreaResult: " + result);
        // The plugin reports results by calling this method by name on this GameObject, so the
        // method name must stay as passed above.
        if (result == "opened") {
            Debug.Log("Interstitial::opened");
            // An opened interstitial is closed automatically after 20 seconds. The other results
            // are only logged.
            Invoke("CloseRecommendInterstitial", 20);
        } else if (result == "movieFinished") {
            Debug.Log("Interstitial::movieFinished");
        } else if (result == "soundUseStarted") {
            Debug.Log("Interstitial::soundUseStarted");
        } else if (result == "soundUseFinished") {
            Debug.Log("Interstitial::soundUseFinished");
        } else if (result == "closed" || result == "ClosedWithError") {
            Debug.Log("Interstitial::closed");
        }
    }

    /**
     * インタースティシャルを非表示にする
     */
    public void CloseRecommendInterstitial() {
        Debug.Log("CloseRecommendInterstitial call");
        // Also called every frame during the box-opening animation, so the plugin receives close
        // requests even when no ad is open.
        UnityApplilinkPlugin.CloseRecommendInterstitial();
    }


    /**
     * メモリ解放時に共通ポップアップの処理
     */
    private void OnDestroy() {
        UnityEngine.Debug.Log("Destroy Controller.");
        // Lets the shared DPCommon release its popups when the home scene is unloaded.
        this.dpcommon.CleanUp();
    }

    /// <summary>
    /// Icon states for the normal slot buttons, as used by DisplaySlotIcon. PRESENT is the only
    /// state that loads no prefab.
    /// </summary>
    public enum SlotIconType {
        LOCK,
        PRESENT,
        STOP,
        FREE
    }

    /// <summary>
    /// Icon states for the boss button. WAITETIMECOUNT behaves like PRESENT but leaves the button
    /// not tappable while the countdown runs.
    /// </summary>
    public enum BossSlotIconType {
        LOCK,
        STOP,
        PRESENT,
        WAITETIMECOUNT,
        FREE
    }
}
