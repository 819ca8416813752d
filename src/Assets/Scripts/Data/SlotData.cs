/*
 * Stores the state of one slot in serializable form: the puzzle placed in it, that puzzle's type,
 * size, level and rate, and the lock, boss, play, set and stop flags. The two dates are kept as
 * "yyyy-MM-dd HH:mm:ss" strings, and the getters turn them back into DateTime. A getter falls back
 * to the current time when its date was never stored.
 */
using UnityEngine;

[System.Serializable]
public class SlotData
{
	//パズルID
	public string puzzleId;
	//スロットをセットした日付
	public string setDateTime;
	//パズルをプレイした日付
	public string playDateTime;
	//パズルタイプ
	public PuzzleType puzzleType;
	//パズルサイズ
	public int puzzleSize;	//1:2x3, 2:3x4, 3:4x6, 4:5x8
	//レベル
	public int puzzleLevel;	//1:Easy, 2:Normal, 3:Hard
	//レア度
	public int puzzleRate;
	//スロットロックフラグ
	public bool slotLockFlag;
	//はじめて用ロックフラグ
	public bool firstFlag;
	//ボススロットフラグ
	public bool bossFlag;
	//プレイ済みフラグ
	public bool playFlag;
	//スロットセットフラグ
	public bool setFlag;
	//スロットストップフラグ
	public bool stopFlag;

	//コンストラクタ
	public SlotData(bool bossFlag)
	{
		this.bossFlag = bossFlag;
		slotLockFlag = true;
		firstFlag = true;
		playFlag = false;
		setFlag = false;
		stopFlag = false;
	}

	public System.DateTime getSetDateTime(){
		// A null or empty string means no date has been set yet, so the current time is returned
		// instead of parsing.
		if(setDateTime == null || setDateTime.Equals(string.Empty)){
			return DateUtil.GetCurrentDateTime();
		}
		return System.DateTime.Parse(setDateTime);
	}

	//スロットセットした日付をstring文字列に変換する
	public void setSetDateTime(System.DateTime setDateTime)
	{
		this.setDateTime = setDateTime.ToString("yyyy-MM-dd HH:mm:ss");
	}

	public System.DateTime getPlayDateTime(){
		if(playDateTime == null || playDateTime.Equals(string.Empty)){
			return DateUtil.GetCurrentDateTime();
		}
		return System.DateTime.Parse(playDateTime);
	}

	//プレイした日付をstring文字列に変換する
	public void setPlayDateTime(System.DateTime playDateTime)
	{
		this.playDateTime = playDateTime.ToString("yyyy-MM-dd HH:mm:ss");
	}
}
