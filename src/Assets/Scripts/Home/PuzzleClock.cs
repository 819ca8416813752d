/*
 * Counts play time for one puzzle, shows it as "HH:MM:SS" and saves it in PlayerPrefs under a key
 * built from an optional prefix and the puzzle id. Init must run first; it loads the saved
 * seconds, and TimerStart and TimerClear throw without it. While started, Update adds frame time,
 * redraws, and saves once per whole-second change. Counting stops at 359999 seconds, shown as
 * 99:59:59.
 */
using UnityEngine;

public class PuzzleClock : MonoBehaviour
{
    private const int LIMIT_COUNT = 359999;
    private float countTime = 0;
	private float beforeCountTime = 0;
    private bool limitTimerFlag = false;
    private bool timerStartAwake = false;
    private string targetPuzzleId = string.Empty;
    private string targetPrefix = string.Empty;

    void Start()
    {
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Init(string puzzleId, string prefix = "", bool isLoadingSaveDataFlag = false)
    {
        targetPuzzleId = puzzleId;
        targetPrefix = prefix;
        limitTimerFlag = false;
        // A missing key yields 0, so a new puzzle starts at 00:00:00.
        countTime = PlayerPrefs.GetFloat(this.CreateKey(puzzleId, prefix));
        this.ShowTimeString((int)countTime);
    }

    /// <summary>
    /// タイマースタート
    /// </summary>
    public void TimerStart()
    {
        if (targetPuzzleId.Equals(string.Empty))
        {
            throw new DPCLogicalException("Please Init method call in first.");
        }
        timerStartAwake = true;
    }

    /// <summary>
    /// タイマーストップ
    /// </summary>
    public void TimerStop()
    {
        timerStartAwake = false;
    }

    /// <summary>
    /// タイマークリア
    /// </summary>
    public void TimerClear()
    {
        if (targetPuzzleId.Equals(string.Empty))
        {
            throw new DPCLogicalException("Please Init method call in first.");
        }
        // Resets the count and deletes the saved key but leaves the displayed text as it was.
        countTime = 0;
        limitTimerFlag = false;
        this.ClearTimeString();
    }

    /// <summary>
    /// ゲームのタイマー文字列取得
    /// </summary>
    /// <returns></returns>
    public string GetTimerText()
    {
        return transform.Find("text.Time").gameObject.GetComponent<UnityEngine.UI.Text>().text;
    }

    private string CreateKey(string puzzleId, string prefix)
    {
        // For prefix "" and id "1_2_05" the key is "PlayGame.PuzzleTimer..1_2_05".
        return "PlayGame.PuzzleTimer." + prefix + "." + puzzleId;
    }

    private void ShowTimeString(int cTime)
    {
        int time = cTime;
        if (time >= LIMIT_COUNT)
        {
            limitTimerFlag = true;
        }
        // 3725 seconds give 5 seconds, 62 minutes, 1 hour, shown as "01:02:05"; hours are capped
        // at 99.
        int iTime = time % 60;
		int iTimes = time / 60;
		int iMin = iTimes % 60;
		int iHou = iTimes / 60;
 
		transform.Find("text.Time").gameObject.GetComponent<UnityEngine.UI.Text>().text = Mathf.Min(iHou, 99).ToString("D2") + ":" + Mathf.Min(iMin, 59).ToString("D2") + ":" + Mathf.Min(iTime, 59).ToString("D2");
	}

    private void SaveTimeString(float cTime)
    {
        PlayerPrefs.SetFloat(this.CreateKey(targetPuzzleId, targetPrefix), cTime);
    }
    
	private void ClearTimeString()
    {
        PlayerPrefs.DeleteKey(this.CreateKey(targetPuzzleId, targetPrefix));
    }

    void Update()
	{
        if (timerStartAwake && !limitTimerFlag)
        {
            countTime += Time.deltaTime;

            ShowTimeString((int)countTime);

            // Saving only when the whole-second value changes avoids a PlayerPrefs write every
            // frame.
            if ((int)countTime != (int)beforeCountTime)
            {
                SaveTimeString(countTime);
            }

            beforeCountTime = countTime;
        }
    }
}
