/*
 * String keys for saved settings, progress and popup flags, plus default volume and on/off values,
 * shared as constants through the class name.
 */
using UnityEngine;
using UnityEngine.UI;

public class playGameCommon : MonoBehaviour
{
    public const string SAVE_loadPuzzle = "SAVE_loadPuzzle";
    /// <summary>
    /// playGame reads these three through PlayerPrefs.GetString. Changing a value here makes it
    /// read a different entry, so values stored earlier fall back to the defaults given there.
    /// </summary>
    public const string SAVE_loadPuzzle_id = "SAVE_loadPuzzle_id";
    public const string SAVE_loadPuzzle_numA = "SAVE_loadPuzzle_numA";
    public const string SAVE_loadPuzzle_numB = "SAVE_loadPuzzle_numB";
    public const string SAVE_loadPuzzle_pos = "SAVE_loadPuzzle_pos";


    /// <summary>
    /// The same three keys with a _pos suffix, kept apart from the entries above.
    /// </summary>
    public const string SAVE_loadPuzzle_id_pos = "SAVE_loadPuzzle_id_pos";
    public const string SAVE_loadPuzzle_numA_pos = "SAVE_loadPuzzle_numA_pos";
    public const string SAVE_loadPuzzle_numB_pos = "SAVE_loadPuzzle_numB_pos";

    /// <summary>
    /// Each value equals its constant's name, as with every key here.
    /// </summary>
    public const string SAVE_PREFIX_PLAYGAME_RECORD = "SAVE_PREFIX_PLAYGAME_RECORD";
    public const string SAVE_PREFIX_PLAYGAME_QTILE_LEFT = "SAVE_PREFIX_PLAYGAME_QTILE_LEFT";
    public const string SAVE_PREFIX_PLAYGAME_QTILE_TOP = "SAVE_PREFIX_PLAYGAME_QTILE_TOP";
    public const string SAVE_PREFIX_PLAYGAME_TIME = "SAVE_PREFIX_PLAYGAME_TIME";
    public const string SAVE_PREFIX_PLAYGAME_SIZE = "SAVE_PREFIX_PLAYGAME_SIZE"; // パズルの解像度

    public const string SAVE_CONFIG_BGM_ON = "SAVE_CONFIG_BGM_ON";
    public const string SAVE_CONFIG_BGM_VOL = "SAVE_CONFIG_BGM_VOL";
    public const string SAVE_CONFIG_SE_ON = "SAVE_CONFIG_SE_ON";
    public const string SAVE_CONFIG_SE_VOL = "SAVE_CONFIG_SE_VOL";
    public const string SAVE_CONFIG_FINGERCONTROL = "SAVE_CONFIG_FINGERCONTROL";
    public const string SAVE_CONFIG_STANDARDLAYOUT = "SAVE_CONFIG_STANDARDLAYOUT";
    public const string SAVE_CONFIG_TIMER = "SAVE_CONFIG_TIMER";
    public const string SAVE_CONFIG_BOSSNOTIFICATION = "SAVE_CONFIG_BOSSNOTIFICATION";
    public const string SAVE_CONFIG_AUOTBATSU = "SAVE_CONFIG_AUOTBATSU";

    public const string SAVE_PLAYSUPPORTPOPUP_5 = "SAVE_PLAYSUPPORTPOPUP_5";
    public const string SAVE_PLAYSUPPORTPOPUP_10 = "SAVE_PLAYSUPPORTPOPUP_10";
    public const string SAVE_PLAYSUPPORTPOPUP_15 = "SAVE_PLAYSUPPORTPOPUP_15";
    public const string SAVE_PLAYSUPPORTPOPUP_10_GOAL = "SAVE_PLAYSUPPORTPOPUP_10_GOAL";
    public const string SAVE_PLAYSUPPORTPOPUP_15_GOAL = "SAVE_PLAYSUPPORTPOPUP_15_GOAL";


    public const string SAVE_HINT_POWER = "SAVE_HINT_POWER";
    

    //DEFAULT値
    public const int DEFAULT_BGM_VOL = 80;
    /// <summary>
    /// Both volume defaults are 80, and both _ON defaults are 1.
    /// </summary>
    public const int DEFAULT_SE_VOL = 80;
    public const int DEFAULT_BGM_ON = 1;
    public const int DEFAULT_SE_ON = 1;
}
