/*
 * Routes each Escape key press to the handler for whatever screen is open, chosen by one integer
 * status that other components set through setBackKeyStatus and read through getBackKeyStatus.
 * Update polls the key every frame, and backKeyControl calls the pause, tutorial, config or popup
 * methods matching the status, or loads the Home scene. Awake takes the DPCommon instance before
 * Start initializes it and looks up the sibling components, so the managers must sit on the same
 * GameObject.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class backKeyManager : MonoBehaviour {
    DPCommon dpcommon;
    pauseManager pauseManager;
    tutorialManager tutorialManager;
    configManager configManager;

    /// <summary>
    /// Status 0, 10 and any value without a case make Escape do nothing.
    /// </summary>
    int status;//0:オフ 1:ポーズメニュー終了 2:ポーズメニュー終了 3:チュートリアル終了 4:途中クリア終了 5:オプション終了 6:チュートリアル終了 7:チュートリアル次へ 8:ポーズメニュー終了 9:ホームへ戻る 11:クリア画面終了 12:クリア画面終了

    private void Start()
    {
        dpcommon.initialize(true);
        pauseManager=GetComponent<pauseManager>();
        tutorialManager =GetComponent<tutorialManager>();
        configManager = GetComponent<configManager>();
    }

    void Awake()
    {
        dpcommon = DPCommon.getInstance();
    }

    void Update()
    {
         backKeyControl();
    }

    void backKeyControl()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            switch(status)
            {
                // Cases 1 and 8 call the same method, as do cases 3 and 6.
                case 1:
                    pauseManager.changePauseWindow();
                    break;
                case 2:
                    pauseManager.offPauseWindow();
                    break;
                case 3:
                    tutorialManager.pushTutorialWinSkip();
                    break;
                // The status is reset after the popup closes, so the next press is handled under
                // the Pause code rather than closing the popup again.
                case 4:
                    dpcommon.CloseCurrentPopupYesNo();
                    setBackKeyStatus(BackKeyStatus.Pause);
                    break;
                case 5:
                    configManager.closeConfig();
                    break;
                case 6:
                    tutorialManager.pushTutorialWinSkip();
                    break;
                case 7:
                    tutorialManager.nextStep();
                    dpcommon.CloseCurrentPopupYes();
                    break;
                case 8:
                    pauseManager.changePauseWindow();
                    break;
                case 9:
                    soundManager.instance.Play("SE_CANCEL");
                    SceneManager.LoadScene("Home");
                    break;
                case 11:
                    dpcommon.CloseCurrentPopupYes();
                    setBackKeyStatus(BackKeyStatus.PlayGameCommon);
                    break;
                // Setting status 9 means the following Escape press plays the cancel sound and
                // loads the Home scene.
                case 12:
                    dpcommon.CloseCurrentPopupYes();
                    setBackKeyStatus(9);
                    break;

            }
        }
    }

    public void setBackKeyStatus(int tempStatus)
    {
        status = tempStatus;
    }

    public int getBackKeyStatus()
    {
        return status;
    }
}
