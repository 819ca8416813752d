/*
 * Region confirmation screen: Start initializes DPCommon, loads the player data and wires two
 * buttons whose labels come from MultiTextManager. Either button stores its region code in the
 * player data, saves it and asks SceneNavigator to fade to the Kiyaku scene. Update uses state so
 * that one Escape opens an app-quit Yes/No popup and the next Escape closes it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 居住地域の確認画面
///
/// 日本にお住まいかを確認し、地域(1:日本, 99:日本以外)を保存して利用規約画面へ進む
/// </summary>
public class ConfirmController : MonoBehaviour
{
    public const int REGION_JAPAN = 1;
    public const int REGION_OTHER = 99;

    private DPCommon dpcommon;
    private PlayerData player;
    /// <summary>
    /// 0 means no popup is open, and 11 means the quit popup is open.
    /// </summary>
    private int state = 0;

    private void Awake()
    {
        Debug.Log("awake ConfirmController.");
        dpcommon = DPCommon.getInstance();
    }

    void Start()
    {
        Debug.Log("start ConfirmController.");
        try
        {
            dpcommon.initialize(true);
            player = DataManager.getPlayerData(true);
            InitUI();
        }
        catch (Exception e)
        {
            // Turns on DPCommon's exception handler before the exception is rethrown.
            dpcommon.EnableExceptionHandler();
            throw e;
        }
    }

    /// <summary>
    /// 画面のUIの初期化
    /// </summary>
    private void InitUI()
    {
        Transform ui = transform.Find("UI.Confirm");
        ui.Find("maintext").gameObject.GetComponent<Text>().text = MultiTextManager.GetText("cfkey01");

        Button japan = ui.Find("Button.Japan").gameObject.GetComponent<Button>();
        japan.transform.Find("text").gameObject.GetComponent<Text>().text = MultiTextManager.GetText("cfkey02");
        japan.onClick.AddListener(() => SelectRegion(REGION_JAPAN));

        Button other = ui.Find("Button.Other").gameObject.GetComponent<Button>();
        other.transform.Find("text").gameObject.GetComponent<Text>().text = MultiTextManager.GetText("cfkey03");
        other.onClick.AddListener(() => SelectRegion(REGION_OTHER));
    }

    /// <summary>
    /// 地域を保存して利用規約画面へ
    /// </summary>
    private void SelectRegion(int region)
    {
        try
        {
            soundManager.instance.Play("SE_TAP");
            // The region is saved before the scene change is requested; SceneNavigator ignores the
            // request if a fade-out is already running, but the save still happens.
            player.countryRegion = region;
            DataManager.SaveData(player);
            SingletonMonoBehaviour<SceneNavigator>.Instance.Change("Kiyaku", 0.3f);
        }
        catch (Exception e)
        {
            dpcommon.EnableExceptionHandler();
            throw e;
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (state == 0)
            {
                string message = MultiTextManager.GetText("cmnkey01");
                dpcommon.ShowPopupYesNo(message, false, FinishAppCallback, NoCallback);
                state = 11;
            }
            else
            {
                // Any state other than 0 closes the popup with the cancel sound and returns state
                // to 0.
                soundManager.instance.Play("SE_CANCEL");
                dpcommon.CloseCurrentPopupYesNo();
                state = 0;
            }
        }
    }

    /// <summary>
    /// アプリ終了ボタン押下時のコールバック
    /// </summary>
    public void FinishAppCallback()
    {
        dpcommon.QuitApplication();
    }

    public void NoCallback()
    {
        // The popup's No button resets state, so the next Escape opens the popup again.
        state = 0;
    }

    void OnDestroy()
    {
        Debug.Log("Destroy Controller.");
        dpcommon.CleanUp();
    }
}
