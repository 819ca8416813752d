/*
 * Runs the in-puzzle pause window. changePauseWindow toggles it. Opening shows the window and the
 * input-absorbing object, pauses the BGM track chosen by puzzle type, stops the puzzle clock and
 * sets the back key status to Pause. Closing plays the cancel sound, resumes that track and the
 * clock, and hides the absorbing object half a second later. needAbsoberFlag blocks closing while
 * the restart or delete yes/no popup is up, and each popup's No callback clears it again. Every
 * toggle ends with DataDescriptor.instance.SaveAllData.
 */
using UnityEngine;
using UnityEngine.UI;

public class pauseManager : MonoBehaviour
{
    /// <summary>
    /// Pause window root; checkPause and changePauseWindow treat its active state as "paused".
    /// </summary>
    public GameObject pauseObj;
    /// <summary>
    /// Shown together with the pause window, and hidden by delayOffAbsober 0.5 s after the window
    /// closes.
    /// </summary>
    public GameObject absoberObj;
    public GameObject pauseBtnObj;

    private DPCommon dpcommon;
    private tileManager tileManager;
    private PuzzleClock puzzleClock;
    private PuzzleData puzzleData;
    private backKeyManager backKeyManager;
    private tutorialManager tutorialManager;
    /// <summary>
    /// While true, offPauseWindow does nothing, so the window stays open beneath a pending popup.
    /// </summary>
    private bool needAbsoberFlag;

    void Start()
    {
        // dpcommon is set in Awake, which Unity runs before Start.
        dpcommon.initialize();

        this.tileManager = GetComponent<tileManager>();
       
        // Needs a scene object "UI.PuzzleHeader" with a child "UI.Count"; if either is missing,
        // Find returns null and the chained access throws.
        puzzleClock = GameObject.Find ("UI.PuzzleHeader").transform.Find ("UI.Count").gameObject.transform.GetComponent<PuzzleClock> ();

        puzzleData = DataManager.getPuzzleData();

        if (puzzleData.fromCollectionFlag) {
            pauseObj.transform.Find("icon_trush").GetComponent<Button>().interactable = false;
        }


        backKeyManager = GetComponent<backKeyManager>();
        tutorialManager = GetComponent<tutorialManager>();
    }
    void Awake()
    {
        dpcommon = DPCommon.getInstance();
    }

    public bool checkPause()
    {
        if ( pauseObj.activeSelf )
        {
            return true;
        } 
        return false;
    }
    public void showPauseBtn( bool showFlag )
    {
        if ( showFlag )
        {
            pauseBtnObj.GetComponent<Button>().interactable = true;
        }
        else
        {
            pauseBtnObj.GetComponent<Button>().interactable = false;
        }
    }
    public void changePauseWindow()
    {
        if ( pauseObj.activeSelf )
        {
            offPauseWindow ();
        }
        else
        {
            onPauseWindow();
            puzzleClock.TimerStop ();
            // Reset on opening, so a flag left from an earlier popup cannot block the next close.
            needAbsoberFlag = false;
            this.backKeyManager.setBackKeyStatus(BackKeyStatus.Pause);
        }
        DataDescriptor.instance.SaveAllData ();
    }

    public void offPauseWindow()
    {
        // Skipped entirely while a popup is pending, including the sound, clock and back-key
        // changes.
        if (!needAbsoberFlag)
        {
            pauseObj.SetActive(false);
            this.backKeyManager.setBackKeyStatus(BackKeyStatus.PlayGameCommon);
            soundManager.instance.Play(SoundDataInGame.Force.SE_CANCEL.ToString());

            MasterLoader masterLoader = MasterLoader.getInstance();
            MasterData masterData = masterLoader.GetMasterDataByPuzzleId(puzzleData.puzzleId);


            // Boss and MidBoss share BG_BOSS_01 and all other types use BG_NORMAL_01, the same
            // mapping onPauseWindow used to pause.
            if (masterData.puzzleType == PuzzleType.Boss)
            {
                soundManager.instance.OffPause(SoundDataInGame.Force.BG_BOSS_01.ToString());
            }
            else if (masterData.puzzleType == PuzzleType.MidBoss)
            {
                soundManager.instance.OffPause(SoundDataInGame.Force.BG_BOSS_01.ToString());
            }
            else
            {
                soundManager.instance.OffPause(SoundDataInGame.Force.BG_NORMAL_01.ToString());
            }


            puzzleClock.TimerStart ();

            // Invoke finds the method by its string name, so renaming delayOffAbsober needs this
            // string changed too.
            Invoke("delayOffAbsober", 0.5f);
        }
    }

    /// <summary>
    /// Only shows the UI and pauses sound. Stopping the clock, clearing needAbsoberFlag and setting
    /// the back key are done by changePauseWindow, so calling this directly leaves the clock
    /// running.
    /// </summary>
    public void onPauseWindow()
    {
        pauseObj.SetActive(true);
        absoberObj.SetActive(true);

        // During a tutorial, help, config, restart and trash are disabled, and this method has no
        // branch that re-enables them.
        if (tutorialManager.getTutorialFlag())
        {
            pauseObj.transform.Find("icon_help").GetComponent<Button>().interactable = false;
            pauseObj.transform.Find("icon_config").GetComponent<Button>().interactable = false;
            pauseObj.transform.Find("icon_restart").GetComponent<Button>().interactable = false;
            pauseObj.transform.Find("icon_trush").GetComponent<Button>().interactable = false;
        }
        else
        {
        }

        MasterLoader masterLoader = MasterLoader.getInstance();
        MasterData masterData = masterLoader.GetMasterDataByPuzzleId(puzzleData.puzzleId);

        if (masterData.puzzleType == PuzzleType.Boss)
        {
            soundManager.instance.OnPause(SoundDataInGame.Force.BG_BOSS_01.ToString());
        }
        else if (masterData.puzzleType == PuzzleType.MidBoss)
        {
            soundManager.instance.OnPause(SoundDataInGame.Force.BG_BOSS_01.ToString());
        }
        else
        {
            soundManager.instance.OnPause(SoundDataInGame.Force.BG_NORMAL_01.ToString());
        }

        soundManager.instance.Play(SoundDataInGame.Force.SE_PAUSE.ToString());
    }

    /// <summary>
    /// The ad location name is set before the scene change, and all sound is stopped first so only
    /// the tap sound plays.
    /// </summary>
    public void pushPauseTitle()
    {
        Interstitial.scene_ad_location_name = "fullscreen_break";

        soundManager.instance.StopAll();
        soundManager.instance.Play (SoundDataInGame.Force.SE_TAP.ToString ());
        SingletonMonoBehaviour<SceneNavigator>.Instance.Change("Home");
    }
    public void pushPauseRestart()
    {
        soundManager.instance.Play(SoundDataInGame.Force.SE_TAP.ToString());
        showJudgmentRestart();
        // Set after the popup opens, so the window cannot close underneath it.
        needAbsoberFlag = true;
        this.backKeyManager.setBackKeyStatus(BackKeyStatus.Absober);
    }

    public void pushPauseDelete()
    {
        soundManager.instance.Play(SoundDataInGame.Force.SE_TAP.ToString());
    }

    public void showJudgmentRestart()
    {
           // pgkey12 is the popup's text key; the answer calls pushRestartYes or pushRestartNo.
           dpcommon.ShowPopupYesNo(
        MultiTextManager.GetText("pgkey12"), 
            false, 
            pushRestartYes, 
            pushRestartNo
        );
        soundManager.instance.Play(SoundDataInGame.Force.SE_TAP.ToString());
    }
    private void pushRestartYes()
    {
        // Saved board data and the clock are cleared before PlayGame is requested. After that, the
        // BGM paused on open is resumed and the back key is set to PlayGameTest.
        tileManager.deletePlayGameData();

        // これがあると、やり直ししたときにタイムが消える

        puzzleClock.TimerClear();

        SingletonMonoBehaviour<SceneNavigator>.Instance.Change("PlayGame");

        // BGMの調製をする
        MasterLoader masterLoader = MasterLoader.getInstance();
        MasterData masterData = masterLoader.GetMasterDataByPuzzleId(puzzleData.puzzleId);


        if (masterData.puzzleType == PuzzleType.Boss)
        {
            soundManager.instance.OffPause(SoundDataInGame.Force.BG_BOSS_01.ToString());
        }
        else if (masterData.puzzleType == PuzzleType.MidBoss)
        {
            soundManager.instance.OffPause(SoundDataInGame.Force.BG_BOSS_01.ToString());
        }
        else
        {
            soundManager.instance.OffPause(SoundDataInGame.Force.BG_NORMAL_01.ToString());
        }


        this.backKeyManager.setBackKeyStatus(BackKeyStatus.PlayGameTest);
    }
    private void pushRestartNo()
    {
        // Returns to the plain pause window, so closing works again.
        needAbsoberFlag = false;
        this.backKeyManager.setBackKeyStatus(BackKeyStatus.Pause);
    }

    public void showJudgmentDelete()
    {
        dpcommon.ShowPopupYesNo(        
          MultiTextManager.GetText("pgkey13"),
            false,  
            pushDeleteYes,
            pushDeleteNo
        );
        soundManager.instance.Play(SoundDataInGame.Force.SE_TAP.ToString());
        needAbsoberFlag = true;
        this.backKeyManager.setBackKeyStatus(BackKeyStatus.Absober);
    }
    private void pushDeleteYes()
    {
        PuzzleData puzzleData = DataManager.getPuzzleData();
        PlayerData playerData = DataManager.getPlayerData();

        MasterLoader masterLoader = MasterLoader.getInstance();
        MasterData masterData = masterLoader.GetMasterDataByPuzzleId(puzzleData.puzzleId);

        // The slot is identified by puzzle id and type. playerData is saved before the board data
        // is cleared and Home is loaded.
        playerData.DeleteSlotData(puzzleData.puzzleId, masterData.puzzleType);
        DataManager.SaveData(playerData);

        tileManager.deletePlayGameData();

        SingletonMonoBehaviour<SceneNavigator>.Instance.Change("Home");

        this.backKeyManager.setBackKeyStatus(BackKeyStatus.PlayGameTest);
    }
    private void pushDeleteNo()
    {
        needAbsoberFlag = false;
        this.backKeyManager.setBackKeyStatus(BackKeyStatus.Pause);
    }

    private void delayOffAbsober()
    {
        absoberObj.SetActive(false);
    }

    /// <summary>
    /// Lets other components block or allow closing of the pause window.
    /// </summary>
    public void setNeedAbsoberFlag( bool tempFlag )
    {
        needAbsoberFlag = tempFlag;
    }
}
