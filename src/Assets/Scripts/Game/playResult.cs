/*
 * Builds the result screen shown after a puzzle is cleared and records the clear. initResult is
 * the entry point: it reads the finished time from the PuzzleClock text, stores the clear through
 * sendClearData, deletes the in-progress save and timer, then hides the play objects, shows the
 * result objects and fills them with the color answer sprite, theme color, boss progress and
 * localized titles. Delayed Invoke calls later reveal the info scroll view and, during the
 * tutorial, a popup. Awake fetches the DPCommon singleton and Start gathers sibling components, so
 * initResult must not run before Start. pushSnsBtn shares using the puzzle id stored by
 * initResult, and goTitle saves all data and loads the Home scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Serialization;
using com.adjust.sdk;

public class playResult : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, which Unity runs before Start, so Start can call initialize on it.
    /// </summary>
    DPCommon dpcommon;
    puzzleLoad puzzleLoad;
    tutorialManager tutorialManager;
    tileManager tileManager;
    PuzzleClock puzzleClock;
    backKeyManager backKeyManager;
    kakudaiBtn kakudaiBtn;
    ShareManager shareManager;

    public GameObject offObj1;
    public GameObject offObj2;
    public GameObject onObj1;
    public GameObject onObj2;
    public Image colorAnsObj;
    public SpriteRenderer colorAns2Obj;

    /// <summary>
    /// Kept after initResult loads the color answer sprite from Resources.
    /// </summary>
    Sprite img_colorAns;

    // パズルID(シェアで利用)
    string tempPuzzleId;

    public Button debugBtn;

    void Start()
    {
        // Relies on Awake having already set dpcommon.
        dpcommon.initialize();
        puzzleLoad = GetComponent<puzzleLoad>();
        tutorialManager = GetComponent<tutorialManager>();
        tileManager = GetComponent<tileManager>();
        // Found by scene path, so the scene must contain "UI.PuzzleHeader" with a child "UI.Count"
        // that carries a PuzzleClock, or this line throws.
        puzzleClock = GameObject.Find("UI.PuzzleHeader").transform.Find("UI.Count").gameObject.transform.GetComponent<PuzzleClock>();
        backKeyManager = GetComponent<backKeyManager>();
        kakudaiBtn = GetComponent<kakudaiBtn>();
        shareManager = GetComponent<ShareManager>();
    }

    void Awake()
    {
        dpcommon = DPCommon.getInstance();
    }

    public void initResult()
    {
        PuzzleData puzzleData = DataManager.getPuzzleData();
        MasterLoader master = MasterLoader.getInstance();
        MasterData puzzleMasterData = master.GetMasterDataByPuzzleId(puzzleData.puzzleId);
        PlayerData playerData = DataManager.getPlayerData();

        // The master list passed here depends on allCompleteFlag, so which puzzles the clear data
        // covers changes once everything is complete.
        PuzzleClearData checkClearData = DataManager.getPuzzleClearData(master.getMasterDataList(0, !playerData.allCompleteFlag), true);
        // The time is the clock's displayed text in "HH:MM:SS" form, not a number, and is read
        // before TimerClear resets the counter.
        string playTime = puzzleClock.GetTimerText();
        // Evaluated before sendClearData stores this time, so the comparison is against the record
        // as it stood before this clear.
        bool isRecordUpdate = checkClearData.IsNewRecord(puzzleData.puzzleId, playTime);

        // Progress, achievements and player data are saved here, before any UI work, so they are
        // kept even if a later Find fails.
        sendClearData(puzzleData.puzzleId, playTime);

        tileManager.deletePlayGameData(); //セーブデータ削除
        puzzleClock.TimerClear();

        // ツイート時のパズルIDデータ格納
        tempPuzzleId = puzzleData.puzzleId;

        // The play objects are turned off and the result objects on before any child lookups
        // below, which search under onObj1.
        offObj1.SetActive(false);
        offObj2.SetActive(false);

        onObj1.SetActive(true);
        onObj2.SetActive(true);

        debugBtn.gameObject.SetActive(false);

        if (isRecordUpdate)
        {
            onObj1.transform.Find("result").Find("ans").Find("timeset").Find("Text").GetComponent<Text>().text = "BEST RECORD!";
        }
        else
        {
            onObj1.transform.Find("result").Find("ans").Find("timeset").Find("Text").GetComponent<Text>().text = string.Empty;
        }


        // For a puzzle id "1_2_05" the sprite path becomes
        // "puzzle/Texture/ColorPuzzle/a_1_2_05_color"; the same sprite is shown in the UI Image
        // and the SpriteRenderer.
        string c_no = "a_" + puzzleData.puzzleId + "_color";
        img_colorAns = Resources.Load<Sprite>("puzzle/Texture/ColorPuzzle/" + c_no);
        colorAnsObj.sprite = img_colorAns;


        colorAns2Obj.sprite = Resources.Load<Sprite>("puzzle/Texture/ColorPuzzle/" + c_no);

        // Scale factor by grid width: 5 gives 3, 10 gives 1.5, anything else 1, so 5×3, 10×1.5 and
        // 15×1 all come to 15.
        float power = 1f;
        if (tileManager.tile_x_max == 5)
        {
            power = 3f;
        }
        else if (tileManager.tile_x_max == 10)
        {
            power = 1.5f;
        }
        else
        {
            power = 1f;
        }

        // Multiplies the current localScale instead of setting it, so the result depends on the
        // scale onObj2 already has.
        onObj2.transform.localScale = new Vector3(onObj2.transform.localScale.x * power, onObj2.transform.localScale.y * power, onObj2.transform.localScale.z * power);

        // SNSボタン画像セット
        onObj1.transform.Find("result").Find("ans").Find("timeset").Find("button_sns").Find("sns").GetComponent<Image>().sprite = Resources.Load<Sprite>("Common/Texture/icon_sns_and");


        onObj1.transform.Find("result").Find("ans").Find("timeset").Find("time").GetComponent<Text>().text = playTime;

        Animator anim = onObj1.transform.Find("result").Find("ans").gameObject.GetComponent<Animator>();

        // Animator parameters: bossF is 2 for Boss, 1 for MidBoss and 0 otherwise; orderId is
        // bossOrder only for the two boss types; sizeId is the grid width.
        int bossF = 0;
        int orderId = 0;
        int sizeId = tileManager.tile_x_max;

        if (puzzleMasterData.puzzleType == PuzzleType.Boss)
        {
            bossF = 2;
            orderId = puzzleMasterData.bossOrder;
        }
        else if (puzzleMasterData.puzzleType == PuzzleType.MidBoss)
        {
            bossF = 1;
            orderId = puzzleMasterData.bossOrder;
        }
        else
        {
            bossF = 0;
            orderId = 0;
        }
        anim.SetInteger("bossF", bossF);
        anim.SetInteger("orderId", orderId);
        anim.SetInteger("sizeId", sizeId);

        Color puzzleThemeColor;

        // Any theme without its own case, including unknown values, falls back to the Doracura
        // color.
        switch(puzzleMasterData.GetPuzzleTheme())
        {
            case PuzzleTheme.Action:
                puzzleThemeColor = PuzzleConst.COLOR_ACTION;
                break;
            case PuzzleTheme.Shooting:
                puzzleThemeColor = PuzzleConst.COLOR_SHOOTING;
                break;
            case PuzzleTheme.Thought:
                puzzleThemeColor = PuzzleConst.COLOR_THOUGHT;
                break;
            case PuzzleTheme.Sports:
                puzzleThemeColor = PuzzleConst.COLOR_SPORTS;
                break;
            case PuzzleTheme.Adventure:
                puzzleThemeColor = PuzzleConst.COLOR_ADVENTURE;
                break;
            case PuzzleTheme.Gradius:
                puzzleThemeColor = PuzzleConst.COLOR_GRADIUS;
                break;
            case PuzzleTheme.Parodius:
                puzzleThemeColor = PuzzleConst.COLOR_PARODIUS;
                break;
            case PuzzleTheme.Bomber:
                puzzleThemeColor = PuzzleConst.COLOR_BOMBER;
                break;
            case PuzzleTheme.Tokimemo:
                puzzleThemeColor = PuzzleConst.COLOR_TOKIMEMO;
                break;
            case PuzzleTheme.Doracura:
                puzzleThemeColor = PuzzleConst.COLOR_DORACURA;
                break;
            default:
                puzzleThemeColor = PuzzleConst.COLOR_DORACURA;
                break;
        }

        onObj1.transform.Find("result").Find("ans").Find("result_header").Find("IP_title").GetComponent<Text>().color = puzzleThemeColor;

        // For boss puzzles, shows the sibling puzzles already cleared and reveals the titles only
        // when every sibling is cleared.
        if (puzzleMasterData.puzzleType == PuzzleType.Boss || puzzleMasterData.puzzleType == PuzzleType.MidBoss)
        {
            // Loop bound: 17 checks children 1 to 16 for Boss, 5 checks children 1 to 4 for
            // MidBoss.
            int hatenaCount = 0;
            if (puzzleMasterData.puzzleType == PuzzleType.Boss)
            {
                hatenaCount = 17;
            }
            else if (puzzleMasterData.puzzleType == PuzzleType.MidBoss)
            {
                hatenaCount = 5;
            }

            // The id needs at least one '_' or split[1] throws; only the first two parts are kept,
            // e.g. "3_1_17" gives the prefix "3_1_".
            string[] split = puzzleData.puzzleId.Split('_');
            // This local shadows the field of the same name, so the share id stored above is
            // unchanged.
            string tempPuzzleId = split[0] + "_" + split[1] + "_";
            bool isHatenaAchieved = true;

            for (int i = 1; i < hatenaCount; i++)
            {
                string childPuzzleId;

                // Child numbers are padded to two digits: i = 4 gives "3_1_04", i = 12 gives
                // "3_1_12".
                if (i <= 9)
                {
                    childPuzzleId = tempPuzzleId + "0" + i;
                }
                else
                {
                    childPuzzleId = tempPuzzleId + i;
                }

                // The boss puzzle itself is skipped, so it neither fills a slot nor counts against
                // completion.
                if (childPuzzleId != puzzleData.puzzleId)
                {
                    // Cleared children get their color sprite in slot "hatena_child_i"; any
                    // uncleared child makes isHatenaAchieved false for the whole set.
                    if (checkClearData.CheckClear(childPuzzleId))
                    {
                        Image childImage;


                        if (hatenaCount == 17)
                        {
                            childImage = onObj1.transform.Find("result").Find("ans").Find("ans").Find("hatena_boss").Find("hatena_child_" + i).GetComponent<Image>();
                        }
                        else
                        {
                            childImage = onObj1.transform.Find("result").Find("ans").Find("ans").Find("hatena").Find("hatena_child_" + i).GetComponent<Image>();
                        }

                        string c_no_ = "a_" + childPuzzleId + "_color";
                        childImage.sprite = Resources.Load<Sprite>("puzzle/Texture/ColorPuzzle/" + c_no_);
                    }
                    else
                    {
                        isHatenaAchieved = false;
                    }
                }
            }

            // Each achievement flag is written only when its key is absent, so it is set once and
            // never cleared here.
            if(isHatenaAchieved)
            {
                if(puzzleMasterData.puzzleType == PuzzleType.MidBoss)
                {
                    if (!PlayerPrefs.HasKey("AchievementManager.Clear.MidBoss"))
                    {
                        PlayerPrefs.SetInt("AchievementManager.Clear.MidBoss", 1);
                    }
                }
                else if (puzzleMasterData.puzzleType == PuzzleType.Boss)
                {
                    if (!PlayerPrefs.HasKey("AchievementManager.Clear.Boss"))
                    {
                        PlayerPrefs.SetInt("AchievementManager.Clear.Boss", 1);
                    }
                }
            }

            if (isHatenaAchieved)
            {
                if (dpcommon.dpcLanguage.Equals("Japanese"))
                {
                    onObj1.transform.Find("result").Find("ans").Find("result_header").Find("name").GetComponent<Text>().text = puzzleMasterData.title;
                    onObj1.transform.Find("result").Find("ans").Find("result_header").Find("IP_title").GetComponent<Text>().text = puzzleMasterData.ipTitle;
                    onObj1.transform.Find("result").Find("ans").Find("Ip.ScrollView").Find("Viewport").Find("Content").GetComponent<Text>().text = puzzleMasterData.ipInfo;
                    // The info text is filled now but its scroll view is only switched on by
                    // showTextInfo 5 seconds later.
                    this.Invoke("showTextInfo", 5f);
                }
                else
                {
                    onObj1.transform.Find("result").Find("ans").Find("result_header").Find("name").GetComponent<Text>().text = puzzleMasterData.titleEn;
                    onObj1.transform.Find("result").Find("ans").Find("result_header").Find("IP_title").GetComponent<Text>().text = puzzleMasterData.ipTitleEn;
                    onObj1.transform.Find("result").Find("ans").Find("Ip.ScrollView").Find("Viewport").Find("Content").GetComponent<Text>().text = puzzleMasterData.ipInfoEn;
                    this.Invoke("showTextInfo", 5f);
                }
            }
            else
            {
                // While siblings are missing, name and IP title show "?????" and the info scroll
                // view is hidden.
                onObj1.transform.Find("result").Find("ans").Find("result_header").Find("name").GetComponent<Text>().text = "?????";
                onObj1.transform.Find("result").Find("ans").Find("Ip.ScrollView").gameObject.SetActive(false);
                onObj1.transform.Find("result").Find("ans").Find("result_header").Find("IP_title").GetComponent<Text>().text = "?????";
            }
        }
        else
        {
            // Any language string other than "Japanese" selects the English fields.
            if (dpcommon.dpcLanguage.Equals("Japanese"))
            {
                onObj1.transform.Find("result").Find("ans").Find("result_header").Find("name").GetComponent<Text>().text = puzzleMasterData.title;
                onObj1.transform.Find("result").Find("ans").Find("result_header").Find("IP_title").GetComponent<Text>().text = puzzleMasterData.ipTitle;
                onObj1.transform.Find("result").Find("ans").Find("Ip.ScrollView").Find("Viewport").Find("Content").GetComponent<Text>().text = puzzleMasterData.ipInfo;
            }
            else
            {
                onObj1.transform.Find("result").Find("ans").Find("result_header").Find("name").GetComponent<Text>().text = puzzleMasterData.titleEn;
                onObj1.transform.Find("result").Find("ans").Find("result_header").Find("IP_title").GetComponent<Text>().text = puzzleMasterData.ipTitleEn;
                onObj1.transform.Find("result").Find("ans").Find("Ip.ScrollView").Find("Viewport").Find("Content").GetComponent<Text>().text = puzzleMasterData.ipInfoEn;
            }
            // Normal puzzles reveal the info after 4.8 seconds instead of the 5 used for boss
            // puzzles.
            this.Invoke("showTextInfo", 4.8f);

        }

        //実績解除(クリアしたパズルのジャンル全振り)
        MasterLoader master2 = MasterLoader.getInstance();
        // Fetched again after sendClearData has stored this clear, so the achievement check
        // includes the current puzzle.
        PuzzleClearData checkClearData2 = DataManager.getPuzzleClearData(master2.getMasterDataList(0, !playerData.allCompleteFlag), true);
        AchievementManager.instance.CheckAndRegist(checkClearData2, master2);

        if (this.tutorialManager.getTutorialFlag())
        {
            // Runs on the same 5-second delay as the boss info reveal.
            this.Invoke("showTutorialPopup", 5f);
        }

        // Clear counters per grid width, read with a default of 0.
        int playCount10 = PlayerPrefs.GetInt("SAVE_PLAYSUPPORTPOPUP_10_GOAL", 0);
        int playCount15 = PlayerPrefs.GetInt("SAVE_PLAYSUPPORTPOPUP_15_GOAL", 0);

        // Only 10- and 15-wide puzzles are counted; each counter stops at 100, e.g. 99 becomes 100
        // and stays 100 on later clears.
        if (puzzleMasterData.rowLength == 10)
        {
            playCount10++;
            if (playCount10 >= 100)
            {
                playCount10 = 100;
            }

            PlayerPrefs.SetInt("SAVE_PLAYSUPPORTPOPUP_10_GOAL", playCount10);
            PlayerPrefs.Save();
        }
        else if (puzzleMasterData.rowLength == 15)
        {
            playCount15++;
            if (playCount15 >= 100)
            {
                playCount15 = 100;
            }

            PlayerPrefs.SetInt("SAVE_PLAYSUPPORTPOPUP_15_GOAL", playCount15);
            PlayerPrefs.Save();
        }

        //戻るボタンの開放
        backKeyManager.setBackKeyStatus(9);
        // setScalePoint is only called when the scale mode is 1.
        if (kakudaiBtn.getScaleMode() == 1)
        {
            kakudaiBtn.setScalePoint();
        }

        //BGM停止
        if (puzzleMasterData.puzzleType == PuzzleType.Boss)
        {
            // Boss and MidBoss share the "BG_BOSS_01" track, so both stop the same BGM.
            soundManager.instance.Stop("BG_BOSS_01", -1);
        }
        else if (puzzleMasterData.puzzleType == PuzzleType.MidBoss)
        {
            soundManager.instance.Stop("BG_BOSS_01", -1);
        }
        else
        {
            soundManager.instance.Stop("BG_NORMAL_01", -1);
        }

    }

    /// <summary>
    /// Stores the clear time, updates player progress unless skipped, and always ends by saving
    /// playerData.
    /// </summary>
    public void sendClearData(string puzzleId, string clearTime)
    {
        MasterLoader master = MasterLoader.getInstance();
        MasterData puzzleMasterData = master.GetMasterDataByPuzzleId(puzzleId);

        PlayerData playerData = DataManager.getPlayerData();
        PuzzleClearData checkClearData = DataManager.getPuzzleClearData(master.getMasterDataList(0, !playerData.allCompleteFlag), true);
        // The clear time is stored even for collection puzzles, which skip every progress step
        // below.
        checkClearData.StoreClearData(puzzleId, clearTime);

        PuzzleData pData = DataManager.getPuzzleData();

        //衛星パズルはスキップ
        if (!pData.fromCollectionFlag)
        {
            //チュートリアル(v1.2.8以前)で開始していない場合はスキップ
            if (pData.tutorialFlag && !playerData.tutorialFlag)
            {
            }
            else
            {
                if (playerData.tutorialFlag)
                {
                    // Sends an event to the Adjust analytics SDK only when the player's
                    // tutorialFlag is set.
                    AdjustEvent ae = new AdjustEvent("htfqin");
                    Adjust.trackEvent(ae);
                }

                // SetClearState returns the slot this clear belongs to; its stopFlag is checked
                // and set below.
                SlotData stopSlot = playerData.SetClearState(puzzleId, puzzleMasterData.puzzleType);
                // After everything is complete, theme and slot checks are skipped.
                if (!playerData.allCompleteFlag)
                {
                    // ジャンル解放チェック
                    if (!PlayerPrefs.HasKey("AchievementManager.Clear.Theme") && checkClearData.IsGenreComplete(puzzleMasterData.GetPuzzleTheme(), master))
                    {
                        PlayerPrefs.SetInt("AchievementManager.Clear.Theme", 1);
                    }

                    // A slot is marked stopped at most once; only at that moment is full
                    // completion checked and allCompleteFlag set.
                    if (!stopSlot.stopFlag && checkClearData.IsStopSlot(stopSlot, master, playerData))
                    {
                        stopSlot.stopFlag = true;
                        if(checkClearData.IsAllComplete(master))
                        {
                            playerData.allCompleteFlag = true;
                        }
                    }
                }
            }
        }

        DataManager.SaveData(playerData);
    }

    /// <summary>
    /// Invoked by name from initResult after 5 seconds, so renaming it breaks that call.
    /// </summary>
    void showTutorialPopup()
    {
        dpcommon.ShowPopupYes(MultiTextManager.GetText("pgkey29"), false);
        // Changes the back key status while the popup is open.
        this.backKeyManager.setBackKeyStatus(12);
    }

    /// <summary>
    /// Invoked by name from initResult; turns the info scroll view back on.
    /// </summary>
    void showTextInfo()
    {
        onObj1.transform.Find("result").Find("ans").Find("Ip.ScrollView").gameObject.SetActive(true);
    }

    public void pushSnsBtn()
    {
        // Uses the id stored by initResult, so it is null if called before initResult has run.
        shareManager.ClickShareAction(tempPuzzleId);

        soundManager.instance.Play("SE_TAP");
    }

    public void goTitle()
    {
        // Set before saving and leaving the scene.
        Interstitial.scene_ad_location_name = "fullscreen_end";

        // All data is saved before sounds stop and the scene changes to Home.
        DataDescriptor.instance.SaveAllData();

        soundManager.instance.StopAll();

        soundManager.instance.Play("SE_TAP");

        SceneNavigator.Instance.Change("Home");
    }
}
