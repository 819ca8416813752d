/*
 * Drives the puzzle scene. Awake caps the frame rate at 60 and names the ad slot by the tutorial
 * flag. Start picks the text language, collects sibling components and starts loading
 * puzzle/problems/<puzzleId>. Update is a state machine on gameStatus: LOADING waits for
 * puzzleLoad to finish, sets up tutorial state and the board, then moves to PLAY_GAME, which hands
 * input to multiTouch each frame. INIT_RESULT builds the result once and moves on to PLAY_RESULT.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class playGame : MonoBehaviour
{
    private DPCommon dpcommon;
    private tileManager tileManager;
    private playResult playResult;
    private touch touch;
    private testFunc tf;
    private multiTouch multiTouch;
    private puzzleLoad puzzleLoad;
    private debugDropdown debugDropdown;
    private tutorialManager tutorialManager;
    private bool init;

	private int loadStep = 0;

    /// <summary>
    /// Starts as PLAY_TEST, whose case does nothing, so Update idles until gameStatus is set to
    /// LOADING.
    /// </summary>
    public GAMESTATUS gameStatus = GAMESTATUS.PLAY_TEST;

    public string puzzleId;

    public Button debugBtn;

    void Start()
    {
        dpcommon.initialize();

        string defaultLangDefine = UnityEngine.Application.systemLanguage.ToString();
        Debug.Log(defaultLangDefine);
        // Only Japanese gets Japanese text; every other system language falls back to English.
        if (defaultLangDefine == "Japanese")
        {
            textManager.Init(textManager.LANGUAGE.JAPANESE);
        }
        else if (defaultLangDefine == "English")
        {
            textManager.Init(textManager.LANGUAGE.ENGLISH);
        }
        else
        {
            textManager.Init(textManager.LANGUAGE.ENGLISH);
        }

        this.tileManager = GetComponent<tileManager>();

        this.playResult = GetComponent<playResult>();

        tf = GetComponent<testFunc>();

        // タッチ処理
        this.touch = GetComponent<touch>();

        this.multiTouch = GetComponent<multiTouch>();

        // 盤面ロードの管理
        this.puzzleLoad = GetComponent<puzzleLoad>();

        this.debugDropdown = GetComponent<debugDropdown>();

		// チュートリアルだった時の特殊処理を行うとして管理するクラス
		this.tutorialManager = GetComponent<tutorialManager>();

        // puzzleId_numA_numB　で持つ
        string id = PlayerPrefs.GetString(playGameCommon.SAVE_loadPuzzle_id, "twi");
        // With no stored keys, these two steps turn "twi" into "twi_05_01".
        id = id + "_" + PlayerPrefs.GetString(playGameCommon.SAVE_loadPuzzle_numA, "05");
        id = id + "_" + PlayerPrefs.GetString(playGameCommon.SAVE_loadPuzzle_numB, "01");

        PuzzleData puzzleData = DataManager.getPuzzleData();

        // The path uses the id from DataManager's puzzle data.
        this.puzzleLoad.puzzleLoader("puzzle/problems/" + puzzleData.puzzleId);

        debugBtn.gameObject.SetActive(false);
    }

    void Awake()
    {
        Application.targetFrameRate = 60;
        // Fetched here because Start calls initialize on it, and Awake runs first.
        dpcommon = DPCommon.getInstance();

        PuzzleData puzzleData = DataManager.getPuzzleData();
        // Requires a scene object named "Ichioshi" that carries a UnityApplilinkListener.
        UnityApplilinkListener applilink = GameObject.Find("Ichioshi").GetComponent<UnityApplilinkListener>();


        if (puzzleData.tutorialFlag)
        {

            applilink.adName = "ichioshi_tutorial";
        }
        else
        {
            applilink.adName = "ichioshi_play";

        }
        
    }

    //フレーム単位に処理するやつを記述
    void Update()
    {

        switch (gameStatus)
        {
            case GAMESTATUS.PLAY_TEST:
                break;

            case GAMESTATUS.LOADING:

                if (this.puzzleLoad.getloadedFlag())
                {

                    // ロードタイミングでプレイヤーデータを読んでくるので、 ロードした結果を含めないとだめ

                    PlayerData playerData = DataManager.getPlayerData();

                    PuzzleData puzzleData = DataManager.getPuzzleData();
                    // The flag is copied to tutorialManager before checkTutorialStart and
                    // getTutorialFlag run.
                    tutorialManager.setTutorialFlag(puzzleData.tutorialFlag);



                    tutorialManager.checkTutorialStart();

                    // Saved play data is dropped before initBasic only during a tutorial.
                    if (tutorialManager.getTutorialFlag())
                    {
                        // チュートリアル中、初期位置が変わることがあるので、リセットする
                        tileManager.deletePlayGameData();
                    }

                    tileManager.initBasic();
                    // Leaving LOADING here means this branch completes once per load.
                    gameStatus = GAMESTATUS.PLAY_GAME;


                    
                }

                break;
            case GAMESTATUS.PLAY_GAME:

                multiTouch.keyManager();

                break;
            case GAMESTATUS.INIT_RESULT:
                // initResult runs on exactly one frame, because the state moves on immediately.
                playResult.initResult();
                gameStatus = GAMESTATUS.PLAY_RESULT;
                break;
            case GAMESTATUS.PLAY_RESULT:
                break;
        }
    }

   
}
