/*
 * Builds and runs the settings screen: it spawns the UI.Config prefab, fills its labels with
 * localized text, loads saved options from PlayerPrefs, and wires every button and slider to a
 * handler. Each handler changes one field and then calls adjustSetting, which writes all options
 * back to PlayerPrefs and redraws the on/off icons. When fromScene is "playGame", the class also
 * resolves gameplay components in Start. It then switches the puzzle's BGM track with OffPause
 * when the screen opens and OnPause when it closes, and pushes finger control, auto-batsu and
 * timer order into the game on close. initConfig must finish before openConfig or closeConfig,
 * because both use screenObj, ichioshiObj and the ad listener fields it sets up.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class configManager : MonoBehaviour {

	private GameObject screenObj;
	private GameObject bgmObj;
	private GameObject seObj;
	private GameObject fingerControlObj;
	private GameObject standardLayoutObj;
	private GameObject timerObj;
	private GameObject bossNotificationObj;
	private GameObject autoBatsuObj;
    private GameObject btnOsusumeObj;
    private GameObject ichioshiObj;
	private GameObject gameTimerObj;

	private Button bgmBtn;
	private Button seBtn;
	private Button fingerControlBtn;
	private Button standardLayoutBtn;
	private Button timerBtn;
	private Button bossNotificationBtn;
	private Button autoBatsuBtn;
	private Button backBtn;
    private Button ichioshiBtn;

    // BGMスライダー
    private Slider bgmSlider;
    // SEスライダー
    private Slider seSlider;

    private UnityApplilinkListener applilinkIchioshiObj;
    private UnityApplilinkListener applilinkBannerObj;

    private bool bgm_f; // BGMオンオフ
    private bool se_f; // SEオンオフ
    private int bgm_volume; // BGM音量調整
    private int se_volume; // SE音量調整
    private bool fingerControl; // 指操作
	private bool standardLayout; // 標準配置
	private bool timer_f; // タイマー
	private bool bossNotification; // お知らせ
	private bool autoBatsu_f; // オートばつ

	private tileManager tileManager;
	private gameBtn gameBtn;
	private kakudaiBtn kakudaiBtn;
	private PuzzleData puzzleData;
	private backKeyManager backKeyManager;

	/// <summary>
	/// Guards the slider callbacks. Setting the slider values during initConfig can fire
	/// onValueChanged, and this flag makes those calls do nothing until setup is complete.
	/// </summary>
	private bool init_f = false;

	// from Scene (playGame, home)
	public string fromScene = System.String.Empty;

	/// <summary>
	/// The gameplay references below are only resolved in the "playGame" scene. In any other scene
	/// they stay null, so every later use of them sits behind the same fromScene check.
	/// </summary>
	void Start () {

		if(fromScene.Equals("playGame") ){
			this.tileManager = this.GetComponent<tileManager>();
			// Walks a fixed hierarchy path from UI.PuzzleFooter to Button_maru. If any step is
			// missing, Find returns null and the chained call throws.
			this.gameBtn = GameObject.Find("UI.PuzzleFooter").transform.Find("tool").transform.Find("Button_maru").gameObject.transform.GetComponent<gameBtn>();
			this.kakudaiBtn = this.GetComponent<kakudaiBtn>();
			this.puzzleData = DataManager.getPuzzleData(true);
			this.backKeyManager = this.GetComponent<backKeyManager>();
			// closeConfig later moves this timer object's sibling position to show or hide it
			// behind its siblings.
			this.gameTimerObj = GameObject.Find("UI.PuzzleHeader").transform.Find("UI.Count").gameObject;
		}

		initConfig();
	}

	public void initConfig(){

		// This Vector2 zero becomes the Vector3 spawn position (0,0,0) passed to Instantiate. It
		// is not a scale.
		Vector3 objScale = new Vector2(0f, 0f);
		GameObject obj = (GameObject)Resources.Load("Common/Prefab/UI.Config");
		screenObj = Instantiate (obj, objScale, Quaternion.identity);
		screenObj.name = "configScreen";
		// The screen starts hidden and is only shown by openConfig.
		screenObj.gameObject.SetActive (false);

		// 設定
		//titleName
		Text title = screenObj.transform.Find ("tittle").Find ("Text").GetComponent<Text> ();
		title.text = MultiTextManager.GetText("cmnkey71");
		//BGM
		Text bg = screenObj.transform.Find ("Mask").Find ("Text_BGM").GetComponent<Text> ();
		bg.text = MultiTextManager.GetText("cmnkey72");
		//SE
		Text se = screenObj.transform.Find ("Mask").Find ("Text_SE").GetComponent<Text> ();
		se.text = MultiTextManager.GetText("cmnkey73");
		//CONTROLS
		Text co = screenObj.transform.Find ("Mask").Find ("Text_Co").GetComponent<Text> ();
		co.text = MultiTextManager.GetText("cmnkey74");
		//PUZZLE
		Text pu = screenObj.transform.Find ("Mask").Find ("Text_Pu").GetComponent<Text> ();
		pu.text = MultiTextManager.GetText("cmnkey75");
		//AUTO
		Text au = screenObj.transform.Find ("Mask").Find ("Text_Au").GetComponent<Text> ();
		au.text = MultiTextManager.GetText("cmnkey76");

        string lang;
        // Falls back to "Japanese" when no language is stored. Any other stored value swaps the
        // recommend button image to the English sprite.
        if (PlayerPrefs.HasKey("key.dpc.language")) {
            lang = PlayerPrefs.GetString("key.dpc.language");
        }
        else {
            lang = "Japanese";
        }

        if (lang.Equals("Japanese")) {
			// 何もしない
		} else {
			GameObject btnOsusumeImg = screenObj.transform.Find ("button.osusume").Find ("image").gameObject;
			btnOsusumeImg.GetComponent<Image>().sprite = Resources.Load<Sprite>("Home/Texture/osusume03_en");
		}

        // 初期化
		loadConfigValue();

		// The fields read by loadConfigValue just above are needed before this point, because the
		// slider values and adjustSetting below use them.
		bgmObj = screenObj.transform.Find ("Mask").Find ("bgm_icon").gameObject;
		seObj = screenObj.transform.Find ("Mask").Find ("se_icon").gameObject;
		fingerControlObj = screenObj.transform.Find ("Mask").Find ("fingerControl").gameObject;
		standardLayoutObj = screenObj.transform.Find ("Mask").Find ("tool_leftRight").gameObject;
		timerObj = screenObj.transform.Find ("Mask").Find ("timer").gameObject;
		bossNotificationObj = screenObj.transform.Find ("Mask").Find ("bell").gameObject;
		autoBatsuObj = screenObj.transform.Find ("Mask").Find ("autoBatsu").gameObject;
        btnOsusumeObj = screenObj.transform.Find("button.osusume").gameObject;
        // Found in the whole active scene by name, not under screenObj. The object must exist, or
        // .gameObject on the null result throws.
        ichioshiObj = GameObject.Find("Ichioshi").gameObject;

        bgmBtn = screenObj.transform.Find ("Mask").Find ("Button_bgm").gameObject.GetComponent<Button> ();
		seBtn = screenObj.transform.Find ("Mask").Find ("Button_se").gameObject.GetComponent<Button> ();
		fingerControlBtn = screenObj.transform.Find ("Mask").Find ("Button_finger").gameObject.GetComponent<Button> ();
		standardLayoutBtn = screenObj.transform.Find ("Mask").Find ("Button_leftRight").gameObject.GetComponent<Button> ();
		timerBtn = screenObj.transform.Find ("Mask").Find ("Button_timer").gameObject.GetComponent<Button> ();
		bossNotificationBtn = screenObj.transform.Find ("Mask").Find ("Button_bell").gameObject.GetComponent<Button> ();
		autoBatsuBtn = screenObj.transform.Find ("Mask").Find ("Button_autoBatsu").gameObject.GetComponent<Button> ();
		backBtn = screenObj.transform.Find ("Button_back").gameObject.GetComponent<Button> ();
        ichioshiBtn = btnOsusumeObj.GetComponent<Button>();

        bgmBtn.onClick.AddListener(tapButtonBgm);
		seBtn.onClick.AddListener(tapButtonSe);
		fingerControlBtn.onClick.AddListener(tapButtonFinger);
		standardLayoutBtn.onClick.AddListener(tapButtonLeftRight);
		timerBtn.onClick.AddListener(tapButtonTimer);
		bossNotificationBtn.onClick.AddListener(tapButtonBell);
		autoBatsuBtn.onClick.AddListener(tapButtonAutoBatsu);
		backBtn.onClick.AddListener(tapButtonBack);
        // The recommend button forwards its click to the IchioshiButton on the scene object, not
        // to a handler in this class.
        ichioshiBtn.onClick.AddListener(ichioshiObj.GetComponent<IchioshiButton>().OnOsusumeButtonClicked);

        // BGMスライダー
        bgmSlider = screenObj.transform.Find("Mask").Find("bgm_slider").gameObject.GetComponent<Slider>();
        // SEスライダー
        seSlider = screenObj.transform.Find("Mask").Find("se_slider").gameObject.GetComponent<Slider>();

        // Listeners are attached before the range and value are set. The assignments at the slider
        // initial values can therefore call changeBgmVal and changeSeVal, which return at once
        // while init_f is still false.
        bgmSlider.onValueChanged.AddListener(changeBgmVal);
        seSlider.onValueChanged.AddListener(changeSeVal);

        // スライダーの最大値
        bgmSlider.maxValue = 100;
        seSlider.maxValue = 100;
        // スライダーの最小値
        bgmSlider.minValue = 0;
        seSlider.minValue = 0;

        // スライダーの初期値
        bgmSlider.value = bgm_volume;
        seSlider.value = se_volume;

		// Writes the loaded values back to PlayerPrefs and draws the matching icons. On a first
		// run this stores the defaults.
		adjustSetting();

        init_f = true;
    }

    // config開く
    public void openConfig(){

        // Shows the screen and points the shared ad listener and recommend button at this screen's
        // objects. closeConfig later points them back at the play header or home screen.
        screenObj.gameObject.SetActive(true);

        applilinkIchioshiObj = ichioshiObj.GetComponent<UnityApplilinkListener>();
        applilinkIchioshiObj.adName = "ichioshi_top";
        ichioshiObj.GetComponent<IchioshiButton>().btnObj = btnOsusumeObj;

        // In play, the ad panel inside screenObj is switched on and IchioshiBanner is told its new
        // active state. The recommend ad area is only made visible once the banner reports it is
        // initialized.
        if (fromScene.Equals("playGame")) {
            applilinkBannerObj = screenObj.transform.Find("UI.AD").Find("panel.Bg").gameObject.GetComponent<UnityApplilinkListener>();
            applilinkBannerObj.adName = "banner_top";
            screenObj.transform.Find("UI.AD").gameObject.SetActive(true);
            screenObj.transform.Find("UI.AD").Find("panel.Bg").gameObject.GetComponent<IchioshiBanner>().setActiveState(screenObj.transform.Find("UI.AD").gameObject.activeSelf);

            if (screenObj.transform.Find("UI.AD").Find("panel.Bg").gameObject.GetComponent<IchioshiBanner>().isBannerInitialized()) {
                UnityApplilinkPlugin.SetRecommendAdAreaVisible(1);
            }
        }
        else {
            // Outside play, the banner listener is looked up under this component's own transform,
            // not under screenObj.
            applilinkBannerObj = transform.Find("UI.AD").Find("panel.Bg").gameObject.GetComponent<UnityApplilinkListener>();
            applilinkBannerObj.adName = "banner_top";
        }

        if (fromScene.Equals("playGame")) {
			// Sets a numeric back-key status while the screen is open. closeConfig sets
			// BackKeyStatus.Pause again on close.
			this.backKeyManager.setBackKeyStatus(5);

			MasterLoader masterLoader = MasterLoader.getInstance();
			MasterData masterData = masterLoader.GetMasterDataByPuzzleId (this.puzzleData.puzzleId);
			// Boss and MidBoss puzzles share the BG_BOSS_01 track, and all other types use
			// BG_NORMAL_01. closeConfig picks the track with the same rule.
			if( masterData.puzzleType == PuzzleType.Boss ){
				soundManager.instance.OffPause( "BG_BOSS_01" );
			}else if( masterData.puzzleType == PuzzleType.MidBoss ){
				soundManager.instance.OffPause( "BG_BOSS_01" );
			}else{
				soundManager.instance.OffPause( "BG_NORMAL_01" );
			}

            soundManager.instance.Play("SE_TAP");
        }

        // If the plugin reports music already playing, bgm_f is cleared. The adjustSetting call
        // just below then saves that state and shows the gray BGM icon.
        if (USndPlugin.IsMusicPlaying())
        {
            this.bgm_f = false;
        }

        adjustSetting();
	}

	// config閉じる
	public void closeConfig() {

        // Hands the recommend button and ad name back to the screen underneath: the play header's
        // button in play, or UI.Home's button otherwise. The recommend ad area is hidden again
        // when the banner is initialized.
        if (fromScene.Equals("playGame"))
        {
            applilinkIchioshiObj.adName = "ichioshi_play";
            ichioshiObj.GetComponent<IchioshiButton>().btnObj = GameObject.Find("UI.PuzzleHeader").transform.Find("button.osusume").gameObject;
            screenObj.transform.Find("UI.AD").gameObject.SetActive(false);
            screenObj.transform.Find("UI.AD").Find("panel.Bg").gameObject.GetComponent<IchioshiBanner>().setActiveState(screenObj.transform.Find("UI.AD").gameObject.activeSelf);

            if (screenObj.transform.Find("UI.AD").Find("panel.Bg").gameObject.GetComponent<IchioshiBanner>().isBannerInitialized())
            {
                UnityApplilinkPlugin.SetRecommendAdAreaVisible(0);
            }
        }
        else
        {
            applilinkIchioshiObj.adName = "ichioshi_top";
            ichioshiObj.GetComponent<IchioshiButton>().btnObj = GameObject.Find("Root").transform.Find("UI.Home").Find("button.osusume").gameObject;
            applilinkBannerObj.adName = "banner_top";

        }

        screenObj.gameObject.SetActive (false);

		if (fromScene.Equals("playGame")) {

            // Passes the finger-control choice to the tool button as 1 when it is on and 2 when it
            // is off.
            if (fingerControl)
            {
                // オン
                gameBtn.setTool(1);
            }else {
                // オフ
                gameBtn.setTool(2);
            }

            // Copies the auto-batsu choice and restores the paused back-key state now that the
            // screen is gone.
            this.tileManager.autoBatsuFlag = this.autoBatsu_f;
            this.backKeyManager.setBackKeyStatus(BackKeyStatus.Pause);

            // In Unity UI, the last sibling draws on top and the first sibling draws behind the
            // others. Timer on brings the counter to the front, and timer off sends it to the
            // back.
            if (timer_f) {
				this.gameTimerObj.transform.SetAsLastSibling ();
			} else {
				this.gameTimerObj.transform.SetAsFirstSibling ();
			}
		}

		if (fromScene.Equals("playGame")) {
			MasterLoader masterLoader = MasterLoader.getInstance();
			MasterData masterData = masterLoader.GetMasterDataByPuzzleId (this.puzzleData.puzzleId);
			if( masterData.puzzleType == PuzzleType.Boss ){
				soundManager.instance.OnPause( "BG_BOSS_01" );
			}else if( masterData.puzzleType == PuzzleType.MidBoss ){
				soundManager.instance.OnPause( "BG_BOSS_01" );
			}else{
				soundManager.instance.OnPause( "BG_NORMAL_01" );
			}
		}
	}

	/// <summary>
	/// Acts as the single save point: every toggle and slider change ends here. It persists all
	/// fields first and then sets each icon pair so that exactly one of the on and off images is
	/// active.
	/// </summary>
	public void adjustSetting(){

        // 保存処理
        saveConfigValue();

        // オンオフ切替
        if ( bgm_f ) {
			bgmObj.transform.Find ("bgm_icon_on").gameObject.SetActive (true);
			bgmObj.transform.Find ("bgm_icon_gray").gameObject.SetActive (false);
		} else {
			bgmObj.transform.Find ("bgm_icon_on").gameObject.SetActive (false);
			bgmObj.transform.Find ("bgm_icon_gray").gameObject.SetActive (true);
		}
		if ( se_f ) {
			seObj.transform.Find ("se_icon_on").gameObject.SetActive (true);
			seObj.transform.Find ("se_icon_gray").gameObject.SetActive (false);
		} else {
			seObj.transform.Find ("se_icon_on").gameObject.SetActive (false);
			seObj.transform.Find ("se_icon_gray").gameObject.SetActive (true);
		}
		// Both finger-mode icons stay visible, and the gray overlay marks the mode that is not
		// selected.
		if ( fingerControl ) {
			fingerControlObj.transform.Find ("tapfinger").gameObject.SetActive (true);
			fingerControlObj.transform.Find ("crossarrow").gameObject.SetActive (true);
			fingerControlObj.transform.Find ("tapfinger").Find ("push_gray").gameObject.SetActive (false);
			fingerControlObj.transform.Find ("crossarrow").Find ("push_gray").gameObject.SetActive (true);
		} else {
			fingerControlObj.transform.Find ("tapfinger").gameObject.SetActive (true);
			fingerControlObj.transform.Find ("crossarrow").gameObject.SetActive (true);
			fingerControlObj.transform.Find ("tapfinger").Find ("push_gray").gameObject.SetActive (true);
			fingerControlObj.transform.Find ("crossarrow").Find ("push_gray").gameObject.SetActive (false);
			// When finger control is off during play and kakudaiBtn reports scale mode 1,
			// setScalePoint is called.
			if( fromScene.Equals("playGame") && this.kakudaiBtn.getScaleMode() == 1 ){
				this.kakudaiBtn.setScalePoint();
			}
		}
		if ( standardLayout ) {
			standardLayoutObj.transform.Find ("tool_upper_on").gameObject.SetActive (true);
			standardLayoutObj.transform.Find ("tool_upper_off").gameObject.SetActive (false);
			standardLayoutObj.transform.Find ("tool_lower_on").gameObject.SetActive (false);
			standardLayoutObj.transform.Find ("tool_lower_off").gameObject.SetActive (true);
		} else {
			standardLayoutObj.transform.Find ("tool_upper_on").gameObject.SetActive (false);
			standardLayoutObj.transform.Find ("tool_upper_off").gameObject.SetActive (true);
			standardLayoutObj.transform.Find ("tool_lower_on").gameObject.SetActive (true);
			standardLayoutObj.transform.Find ("tool_lower_off").gameObject.SetActive (false);
		}
		if ( timer_f ) {
			timerObj.transform.Find ("clock_on").gameObject.SetActive (true);
			timerObj.transform.Find ("clock_off").gameObject.SetActive (false);
		} else {
			timerObj.transform.Find ("clock_on").gameObject.SetActive (false);
			timerObj.transform.Find ("clock_off").gameObject.SetActive (true);
		}
		if ( bossNotification ) {
			bossNotificationObj.transform.Find ("info_on").gameObject.SetActive (true);
			bossNotificationObj.transform.Find ("info_off").gameObject.SetActive (false);
		} else {
			bossNotificationObj.transform.Find ("info_on").gameObject.SetActive (false);
			bossNotificationObj.transform.Find ("info_off").gameObject.SetActive (true);
		}
		if ( autoBatsu_f ) {
			autoBatsuObj.transform.Find ("info_on").gameObject.SetActive (true);
			autoBatsuObj.transform.Find ("info_off").gameObject.SetActive (false);
		} else {
			autoBatsuObj.transform.Find ("info_on").gameObject.SetActive (false);
			autoBatsuObj.transform.Find ("info_off").gameObject.SetActive (true);
		}

        // Keeps the tile manager's auto-batsu flag in step with every change while the screen is
        // open, not only on close.
        if (fromScene.Equals("playGame")) {
			this.tileManager.autoBatsuFlag = this.autoBatsu_f;
		}
	}

    // BGM切替ボタン処理
    public void tapButtonBgm() {

        // Turning BGM off mutes it and keeps bgm_volume. Turning it back on restores that stored
        // level, for example 70 → Round(7000)/100 = 70 → 70/100 = 0.7.
        if (bgm_f) {

            bgm_f = false;
            soundManager.instance.SetMasterBgmMute();

        } else {

            bgm_f = true;
            float vol = Mathf.Round(((float)this.bgm_volume * 100)) / 100;
            vol = vol / 100;
            soundManager.instance.SetMasterBgmVolume(vol);
            // The select sound plays only on the enabling branch. The mute branch plays nothing.
            soundManager.instance.Play("SE_SELECT");

        }

        adjustSetting();
    }

    // SE切替ボタン処理
    public void tapButtonSe() {

        // Mirrors tapButtonBgm for sound effects. The select sound plays after the new volume is
        // applied, so it is heard at that level.
        if (se_f) {

            se_f = false;
            soundManager.instance.SetMasterSeMute();

        } else {

            se_f = true;
            float vol = Mathf.Round(((float)this.se_volume * 100)) / 100;
            vol = vol / 100;
            soundManager.instance.SetMasterSeVolume(vol);
            soundManager.instance.Play("SE_SELECT");

        }

        adjustSetting();
    }

    /// <summary>
    /// Flips finger control. The game only receives the change when closeConfig calls
    /// gameBtn.setTool.
    /// </summary>
    public void tapButtonFinger() {

        if (fingerControl) {
            fingerControl = false;
        } else {
            fingerControl = true;
        }

        soundManager.instance.Play("SE_SELECT");

        adjustSetting();
    }

    /// <summary>
    /// Flips the tool layout. Only the upper and lower icon pairs change here.
    /// </summary>
    public void tapButtonLeftRight() {

        if (standardLayout) {
            standardLayout = false;
        } else {
            standardLayout = true;
        }

        soundManager.instance.Play("SE_SELECT");

        adjustSetting();
    }

    /// <summary>
    /// Flips the timer option. It is applied to gameTimerObj's sibling order in closeConfig.
    /// </summary>
    public void tapButtonTimer() {

        if (timer_f) {
            timer_f = false;
        } else {
            timer_f = true;
        }

        soundManager.instance.Play("SE_SELECT");

        adjustSetting();
    }

    /// <summary>
    /// Flips the notification option. This class only saves and draws it, and exposes it through
    /// getBossNotification.
    /// </summary>
    public void tapButtonBell() {

        if (bossNotification) {
            bossNotification = false;
        } else {
            bossNotification = true;
        }

        soundManager.instance.Play("SE_SELECT");

        adjustSetting();
    }

    /// <summary>
    /// Flips auto-batsu. In play, adjustSetting also copies it straight to tileManager.
    /// </summary>
    public void tapButtonAutoBatsu() {

        if (autoBatsu_f) {
            autoBatsu_f = false;
        } else {
            autoBatsu_f = true;
        }

        soundManager.instance.Play("SE_SELECT");

        adjustSetting();
    }

    /// <summary>
    /// Plays the cancel sound and then runs the full close sequence, including the ad and BGM
    /// handoff.
    /// </summary>
    public void tapButtonBack() {

        soundManager.instance.Play("SE_CANCEL");

        closeConfig();
    }

    // BGM,SE音量変更
    public void changeBgmVal(float value) {

        // Slider changes during initConfig are ignored. Otherwise they would overwrite saved
        // values while the fields are being set up.
        if (init_f) {

            // Skips the work when BGM is already on at this exact value. This compares the int
            // field with the float value.
            if (this.bgm_f && this.bgm_volume == value) {
                return;
            }

            // Any non-zero value also turns BGM on. The stored volume is truncated, but the
            // applied level uses the float, for example 42.7 → stored 42, applied
            // Round(4270)/100/100 = 0.427.
            if (value != 0) {
                bgm_f = true;
                bgm_volume = (int)value;
                float vol = Mathf.Round(value * 100) / 100;
                vol = vol / 100;
                soundManager.instance.SetMasterBgmVolume(vol);
                saveConfigValue();
                adjustSetting();
            }
            else {
                // Zero mutes BGM and leaves bgm_volume at its previous level. The BGM button can
                // therefore restore that earlier level later.
                bgm_f = false;
                soundManager.instance.SetMasterBgmMute();
                saveConfigValue();
                adjustSetting();
            }

        }

    }

    /// <summary>
    /// Same flow as changeBgmVal, applied to the sound-effect flag, volume and master SE volume.
    /// </summary>
    public void changeSeVal(float value) {

        if (init_f) {

            if (this.se_f && this.se_volume == value) {
                return;
            }

            if (value != 0) {
                se_f = true;
                se_volume = (int)value;
                float vol = Mathf.Round(value * 100) / 100;
                vol = vol / 100;
                soundManager.instance.SetMasterSeVolume(vol);
                saveConfigValue();
                adjustSetting();
            }
            else {
                se_f = false;
                soundManager.instance.SetMasterSeMute();
                saveConfigValue();
                adjustSetting();
            }
        }

    }

    private void setConfigDefaultValue() {

        bgm_f = true;
        se_f = true;
        bgm_volume = playGameCommon.DEFAULT_BGM_VOL;
        se_volume = playGameCommon.DEFAULT_SE_VOL;

        fingerControl = true;
        standardLayout = true;
        timer_f = true;
        bossNotification = true;
        autoBatsu_f = true;

        PlayerPrefs.SetInt("SAVE_CONFIG_BGM_ON", bgm_f ? 1 : 0);
        PlayerPrefs.SetInt("SAVE_CONFIG_SE_ON", se_f ? 1 : 0);

        PlayerPrefs.SetInt("SAVE_CONFIG_BGM_VOL", bgm_volume);
        PlayerPrefs.SetInt("SAVE_CONFIG_SE_VOL", se_volume);

        PlayerPrefs.SetInt("SAVE_CONFIG_FINGERCONTROL", fingerControl ? 1 : 0);
        PlayerPrefs.SetInt("SAVE_CONFIG_STANDARDLAYOUT", standardLayout ? 1 : 0);
        PlayerPrefs.SetInt("SAVE_CONFIG_TIMER", timer_f ? 1 : 0);
        PlayerPrefs.SetInt("SAVE_CONFIG_BOSSNOTIFICATION", bossNotification ? 1 : 0);
        PlayerPrefs.SetInt("SAVE_CONFIG_AUOTBATSU", autoBatsu_f ? 1 : 0);
    }

    /// <summary>
    /// Audio options fall back to the playGameCommon defaults, and the other options fall back to 1
    /// (on). Any stored value other than 1 reads as false.
    /// </summary>
    private void loadConfigValue() {

        // BGM,SEオンオフ
        bgm_f = (PlayerPrefs.GetInt("SAVE_CONFIG_BGM_ON", playGameCommon.DEFAULT_BGM_ON) == 1) ? true : false;
        se_f = (PlayerPrefs.GetInt("SAVE_CONFIG_SE_ON", playGameCommon.DEFAULT_SE_ON) == 1) ? true : false;

        bgm_volume = PlayerPrefs.GetInt("SAVE_CONFIG_BGM_VOL", playGameCommon.DEFAULT_BGM_VOL);
        se_volume = PlayerPrefs.GetInt("SAVE_CONFIG_SE_VOL", playGameCommon.DEFAULT_SE_VOL);

        fingerControl = (PlayerPrefs.GetInt("SAVE_CONFIG_FINGERCONTROL", 1) == 1) ? true : false;
        standardLayout = (PlayerPrefs.GetInt("SAVE_CONFIG_STANDARDLAYOUT", 1) == 1) ? true : false;
        timer_f = (PlayerPrefs.GetInt("SAVE_CONFIG_TIMER", 1) == 1) ? true : false;
        bossNotification = (PlayerPrefs.GetInt("SAVE_CONFIG_BOSSNOTIFICATION", 1) == 1) ? true : false;
        // The key text must stay identical to the one used in saveConfigValue, or the saved value
        // is never read back.
        autoBatsu_f = (PlayerPrefs.GetInt("SAVE_CONFIG_AUOTBATSU", 1) == 1) ? true : false;

    }

    /// <summary>
    /// Booleans are stored as 1 or 0 to match the == 1 test in loadConfigValue.
    /// </summary>
    private void saveConfigValue() {

        PlayerPrefs.SetInt("SAVE_CONFIG_BGM_ON", bgm_f ? 1 : 0);
        PlayerPrefs.SetInt("SAVE_CONFIG_SE_ON", se_f ? 1 : 0);

        PlayerPrefs.SetInt("SAVE_CONFIG_BGM_VOL", bgm_volume);
        PlayerPrefs.SetInt("SAVE_CONFIG_SE_VOL", se_volume);

        PlayerPrefs.SetInt("SAVE_CONFIG_FINGERCONTROL", fingerControl ? 1 : 0);
        PlayerPrefs.SetInt("SAVE_CONFIG_STANDARDLAYOUT", standardLayout ? 1 : 0);
        PlayerPrefs.SetInt("SAVE_CONFIG_TIMER", timer_f ? 1 : 0);
        PlayerPrefs.SetInt("SAVE_CONFIG_BOSSNOTIFICATION", bossNotification ? 1 : 0);
        PlayerPrefs.SetInt("SAVE_CONFIG_AUOTBATSU", autoBatsu_f ? 1 : 0);
    }

    /// <summary>
    /// These getters return the in-memory fields, which hold the last loaded, toggled or slid
    /// value.
    /// </summary>
    public bool getBgmOn() {
        return this.bgm_f;
    }

    public bool getSeOn() {
        return this.se_f;
    }

    public int getBgmVol() {
        return this.bgm_volume;
    }

    public int getSeVol() {
        return this.se_volume;
    }

    public bool getFingerControl() {
		return this.fingerControl;
	}

	public bool getstandardLayout(){
		return this.standardLayout;
	}

	public bool getTimer(){
		return this.timer_f;
	}

	public bool getBossNotification(){
		return this.bossNotification;
	}

	public bool getAutoBatsu(){
		return this.autoBatsu_f;
	}
}
