/*
 * Keeps one sound component alive across scene loads and passes play, stop, pause and volume
 * requests to USnd.AudioManager. Volumes are set per category, BGM or SE. Awake applies the saved
 * settings once: a saved level from 0 to 100 is scaled to 0 to 1, or the volume is set to 0 when
 * that sound is switched off. Play accepts only keys in the fixed set and loops the BG_ ones;
 * Stop, OnPause and OffPause pass their key on as given.
 */
using System.Collections.Generic;
using UnityEngine;

//
// サウンド管理クラス
// キー名(BG_*はループするBGM、それ以外は1回鳴らすSE)でUSndに再生を依頼する。
// 設定画面で保存された音量・ON/OFFを起動時に反映する。
//
public class soundManager : MonoBehaviour
{
    public static soundManager instance;

    // 再生できるサウンドのキー
    private static readonly HashSet<string> SOUND_KEYS = new HashSet<string> {
        "BG_MENU_01", "BG_NORMAL_01", "BG_BOSS_01",
        "SE_TAP", "SE_CANCEL", "SE_SELECT", "SE_PLAY", "SE_UNLOCK", "SE_ROULETTE", "SE_PAUSE",
        "SE_SPECIAL_01", "SE_SPECIAL_02", "SE_SPECIAL_05",
        "SE_PAINT", "SE_XMARK", "SE_ERASE", "SE_DRAG", "SE_LINE", "SE_ZOOMIN", "SE_ZOOMOUT",
        // テーマごとの効果音(EnumExtend.GetPuzzleThemeSE)
        "SE_THEME_ACTION", "SE_THEME_SHOOTING", "SE_THEME_THOUGHT", "SE_THEME_SPORTS", "SE_THEME_ADVENTURE",
        "SE_THEME_GRADIUS", "SE_THEME_PARODIUS", "SE_THEME_BOMBER", "SE_THEME_TOKIMEMO", "SE_THEME_DORACURA",
    };

    private const string CATEGORY_BGM = "BGM";
    private const string CATEGORY_SE = "SE";

    void Awake()
    {
        // シーン遷移しても破棄しない
        if (instance != null && instance != this)
        {
            // A later copy, for example one that comes with a reloaded scene, is removed so the
            // first instance stays the only one.
            Destroy(this.gameObject);
            // The return stops the copy from replacing instance and from applying the saved
            // settings a second time.
            return;
        }
        instance = this;
        DontDestroyOnLoad(this.gameObject);

        // 保存されている設定を反映する
        if (PlayerPrefs.GetInt(playGameCommon.SAVE_CONFIG_BGM_ON, playGameCommon.DEFAULT_BGM_ON) == 1)
        {
            // A saved level of 80 becomes 0.8. Dividing by 100f keeps the fraction, where integer
            // division would give 0.
            SetMasterBgmVolume(PlayerPrefs.GetInt(playGameCommon.SAVE_CONFIG_BGM_VOL, playGameCommon.DEFAULT_BGM_VOL) / 100f);
        }
        else
        {
            // Off is stored as a category volume of 0, and the saved level is not read in this
            // case.
            SetMasterBgmMute();
        }
        if (PlayerPrefs.GetInt(playGameCommon.SAVE_CONFIG_SE_ON, playGameCommon.DEFAULT_SE_ON) == 1)
        {
            SetMasterSeVolume(PlayerPrefs.GetInt(playGameCommon.SAVE_CONFIG_SE_VOL, playGameCommon.DEFAULT_SE_VOL) / 100f);
        }
        else
        {
            SetMasterSeMute();
        }
    }

    // 再生(未定義のキー、空文字は何もしない)
    public void Play(string key)
    {
        if (key == null || !SOUND_KEYS.Contains(key))
        {
            return;
        }
        // Only keys that start with BG_ loop: BG_BOSS_01 plays until it is stopped, while SE_TAP
        // plays once.
        USnd.AudioManager.Play(key, -1, key.StartsWith("BG_"));
    }

    // 停止(fadeTimeが正ならその秒数でフェードアウト、-1は即時停止)
    public void Stop(string key, float fadeTime = -1f)
    {
        // Unlike Play, this method does not check the key against SOUND_KEYS.
        USnd.AudioManager.Stop(key, fadeTime);
    }

    public void StopAll()
    {
        USnd.AudioManager.StopAll();
    }

    // BGMの一時停止
    public void OnPause(string bgm)
    {
        USnd.AudioManager.Pause(bgm);
    }

    // BGMの一時停止を解除
    public void OffPause(string bgm)
    {
        USnd.AudioManager.Resume(bgm);
    }

    public void SetMasterBgmMute()
    {
        USnd.AudioManager.SetVolume(CATEGORY_BGM, 0f);
    }

    public void SetMasterSeMute()
    {
        USnd.AudioManager.SetVolume(CATEGORY_SE, 0f);
    }

    // 音量(0～1)
    public void SetMasterBgmVolume(float volume)
    {
        USnd.AudioManager.SetVolume(CATEGORY_BGM, volume);
    }

    public void SetMasterSeVolume(float volume)
    {
        USnd.AudioManager.SetVolume(CATEGORY_SE, volume);
    }
}
