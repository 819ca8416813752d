/*
 * Debug menu panel with buttons that reload or leave the scene, open the config, force the goal or
 * result state, and cycle a color answer image. Awake caches the DPCommon instance so that Start
 * can initialize it. Start then caches the managers on scriptObj and writes the current puzzle id
 * into the menu's debugText. The button handlers mostly forward to those cached managers.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class debugMenu : MonoBehaviour
{
    private DPCommon dpcommon;
    public GameObject menuObj;
    public GameObject scriptObj;
    public GameObject goalGraObj;
    
    private Sprite img_colorAns;

    tileManager tileManager;
    configManager configManager;
    playGame playGame;

    /// <summary>
    /// Press counter for goGoalGra. After the first press it alternates between 1 and 2.
    /// </summary>
    private int goalGraStatus = 0;

    // Start is called before the first frame update
    void Start(){
        // Relies on Awake having already set dpcommon, which Unity guarantees by running Awake
        // before Start.
        this.dpcommon.initialize(true);

        tileManager = scriptObj.GetComponent<tileManager>();
        configManager = scriptObj.GetComponent<configManager>();
        playGame = scriptObj.GetComponent<playGame>();

        PuzzleData pData = DataManager.getPuzzleData(true);

        // The menu object must contain Canvas/puzzleId_text with a debugText component, or this
        // lookup throws.
        menuObj.transform.Find("Canvas").transform.Find("puzzleId_text").transform.GetComponent<debugText>().debug_text = pData.puzzleId;
    }

    void Awake()
    {
        this.dpcommon = DPCommon.getInstance();
    }

    // メニュー開閉
    public void onOffPush(){
        if (this.menuObj.activeSelf){
            this.menuObj.SetActive(false);
        }else{
            this.menuObj.SetActive(true);
        }
    }

    // ゲームの再挑戦ボタンが押されたら
    public void gameReset(){
        soundManager.instance.StopAll();
        // Reloading the PlayGame scene by name restarts the puzzle from scratch, and sounds are
        // stopped first.
        SceneManager.LoadScene ("PlayGame");
    }
    // タイトルへ戻るが押されたら
    public void goTitle(){
        soundManager.instance.StopAll();
        SingletonMonoBehaviour<SceneNavigator>.Instance.Change("Home", 0.3f);
    }

    public void goGoal()
    {
        this.tileManager.debugGoal();
    }

    public void goConfig()
    {
        this.configManager.openConfig();
    }

    public void goTool2()
    {
        this.configManager.openConfig();
    }

    public void goPlayGameTest()
    {
        // Jumps the playGame state machine directly to INIT_RESULT.
        this.playGame.gameStatus = GAMESTATUS.INIT_RESULT;
    }


    public void goGoalGra()
    {
        // Incremented before the switch, so the first press lands on 1 and loads the image. The
        // second press hides it, and the third shows it again and resets the counter to 1. The
        // sprite is loaded only once.
        goalGraStatus++;

        switch (goalGraStatus)
        {
            case 0:
                break;
            case 1:
                PuzzleData pData = DataManager.getPuzzleData(true);
                string imageName = "a_" + pData.puzzleId + "_color";
                // Loads "a_<puzzleId>_color" from Resources. If no such sprite exists,
                // Resources.Load returns null and the Image gets no sprite.
                img_colorAns = Resources.Load<Sprite>("puzzle/Texture/ColorPuzzle/" + imageName);

                Image goalGraByColor = this.goalGraObj.GetComponent<Image>();
                goalGraByColor.sprite = img_colorAns;

                goalGraObj.SetActive(true);
                break;
            case 2:
                goalGraObj.SetActive(false);
                break;
            case 3:
                goalGraObj.SetActive(true);
                // Resetting to 1 makes the next press go to case 2, so later presses simply toggle
                // visibility.
                this.goalGraStatus = 1;
                break;


        }
    }
}
