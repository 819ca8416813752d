/*
 * Hint countdown that persists its remaining seconds in PlayerPrefs under one fixed key, so it
 * survives a scene reload. Init restores the saved time or starts from LimitSecond. TimerStart and
 * TimerStop gate Update. When the time reaches zero, Update runs the finish callback once and
 * stops.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class HintClock : MonoBehaviour {
	public delegate void onFinish();
	public int LimitSecond = 600;
	private float countTime;
	private bool limitTimerFlag = false;
	private float beforeCountTime;
	private onFinish finishCallback = null;
	private bool timerStartAwake = false;
	public void Init(bool isLoadingSaveDataFlag = false) {
		transform.Find("hint_time").gameObject.SetActive(true);
		// GetFloat returns 0 when the key is missing, so both "never saved" and "already used up"
		// restart from LimitSecond.
		countTime = PlayerPrefs.GetFloat(CreateKey());
		if (countTime <= 0.0f) {
			countTime = LimitSecond;
		}
		ShowTimeString ((int)countTime);
	}
	public void SetFinishCallback(onFinish onFinishCallback = null) {
		finishCallback = onFinishCallback;
	}
	public void TimerStart() {
		timerStartAwake = true;
	}
	public void TimerStop() {
		timerStartAwake = false;
	}
	public void TimerClear() {
		countTime = LimitSecond;
		limitTimerFlag = false;
		ClearTimeString ();
	}
	void ShowTimeString(int cTime) {
		var cTimes = cTime;
		// A countdown just below zero truncates to 0, which already sets the limit flag here.
		if (cTimes <= 0) {
			limitTimerFlag = true;
		}
		// With 125 seconds this shows "02:05", and the default 600 shows "10:00". Each part is
		// clamped to 59.
		int tmpSeconds = cTimes % 60;
		int tmpMin    = cTimes / 60;
		transform.Find("hint_time").gameObject.GetComponent<Text>().text = Math.Min(tmpMin,59).ToString("D2") + ":" + Math.Min(tmpSeconds,59).ToString("D2");
	}

	string CreateKey() {
		return "PlayGame.HintTimer";
	}
	void SaveTimeString(float cTime) {
		PlayerPrefs.SetFloat(CreateKey(),cTime);
	}
	void ClearTimeString() {
		PlayerPrefs.DeleteKey(CreateKey());
	}

	void Update() {
		if (timerStartAwake == true && !limitTimerFlag) {
			countTime -= Time.deltaTime;
			ShowTimeString((int)countTime);
			// The value is saved only when the whole-second part changes, giving about one
			// PlayerPrefs write per second.
			if ((int)countTime != (int)beforeCountTime) {
				SaveTimeString (countTime);
			}
			beforeCountTime = countTime;

		}
		// This can run in the same frame that ShowTimeString set the flag. TimerStop clears
		// timerStartAwake, so the callback fires only once.
		if (timerStartAwake == true && limitTimerFlag) {
			if (finishCallback != null) {
				finishCallback ();
			}
			TimerStop ();
		}
	}
	/// <summary>
	/// True only when the key exists and holds a positive value.
	/// </summary>
	public bool hasCoundDown() {
		if (PlayerPrefs.HasKey (CreateKey ())) {
			var cTime = PlayerPrefs.GetFloat (CreateKey ());
			if (cTime > 0) {
				return true;
			}
		}
		return false;
	}


}
