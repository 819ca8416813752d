/*
 * Keeps one record per cleared puzzle as a string dictionary (puzzleId, clearTime, playingFlag,
 * newIconFlag) and saves each record to PlayerPrefs as "id#time#playing#newIcon" under a
 * per-puzzle key. Writes go through AddClearData, which merges the given fields into the existing
 * or a new record, moves it to the end of the list and saves every record. LoadData restores
 * records only for IDs found in master data. The completion checks compare the list with master
 * lists. The ID of a first clear waits in PlayerPrefs until it is read once.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class PuzzleClearData {
   	public const string PLAYING_FLAG_ON = "1";
	public const string PLAYING_FLAG_OFF = "0";

	public const string NEW_ICON_FLAG_ON = "1";
	public const string NEW_ICON_FLAG_OFF = "0";
	
	private List<Dictionary<string, string>> clearDataList;
	public const string KEY_LATEST_CLEAR_PUZZLE_ID = "PuzzleClearData-LatestClearPuzzleIdFlash";

	public PuzzleClearData(){
		clearDataList = new List<Dictionary<string, string>>();
	}

	/// <summary>
	/// clearTime is passed on only when it beats the stored time, so a slower run keeps the old
	/// best.
	/// </summary>
	public void StoreClearData(string puzzleId, string clearTime){
		var clearInfo = new Dictionary<string, string>();
		// より速いスコアの場合のみ格納
		if(IsNewRecord(puzzleId, clearTime)){
			clearInfo.Add("clearTime", clearTime);
		}
		clearInfo.Add("playingFlag", PLAYING_FLAG_OFF);

		// 初クリアかどうか
		if (!CheckClear (puzzleId)) {
			SetLatestClearPuzzleIdFlash (puzzleId);
		}

		AddClearData(puzzleId, clearInfo);
	}

	/// <summary>
	/// Compares "H:M:S" strings field by field as integers, and an equal time is not a new record.
	/// Example: "00:01:30" against a stored "00:01:45" ties on hours and minutes and wins on
	/// seconds. An unknown ID is compared with "99:99:99". A string without three numeric parts
	/// makes the parse or the index throw.
	/// </summary>
	public bool IsNewRecord(string puzzleId, string clearTime){
		var registeredClearTime = getClearTimeWithPuzzleId(puzzleId, "99:99:99");
		var newTimeStr = clearTime.Split(':');
		var oldTimeStr = registeredClearTime.Split(':');
		int newClearHours = int.Parse(newTimeStr[0]);
		int oldClearHours = int.Parse(oldTimeStr[0]);

		if(newClearHours < oldClearHours) {
			return true;
		}else if(newClearHours > oldClearHours){
			return false;
		}

		int newClearMinutes = int.Parse(newTimeStr[1]);
		int oldClearMinutes = int.Parse(oldTimeStr[1]);

		if(newClearMinutes < oldClearMinutes) {
			return true;
		}else if(newClearMinutes > oldClearMinutes){
			return false;
		}

		int newClearSeconds = int.Parse(newTimeStr[2]);
		int oldClearSeconds = int.Parse(oldTimeStr[2]);

		if(newClearSeconds < oldClearSeconds) {
			return true;
		}

		return false;
	}

	public void AddClearData(string puzzleId, Dictionary<string, string> info){
		if(puzzleId.Equals(string.Empty)){
			Debug.Log("Parameter of puzzleId is String.Empty.");
			return;
		}
		bool foundFlag = false;
		Dictionary<string, string> foundData = new Dictionary<string, string>();

		int count = 0;
		// When a match is found, count holds its index, which is used below to remove the old
		// entry before the merged one is appended.
		foreach(Dictionary<string, string> dic in clearDataList){
			if(dic["puzzleId"].Equals(puzzleId)) {
				foundData = dic;
				foundFlag = true;
				break;
			}else{
				count++;
			}
		}
		if(foundFlag == false) {
			foundData.Add("puzzleId", puzzleId);
			// A record created without a clearTime in info keeps this value, and no later time
			// compares as a new record against it.
			foundData.Add("clearTime", "00:00:00");
			foundData.Add("playingFlag", PLAYING_FLAG_OFF);
			// データが存在しない場合は、New!アイコン表示ON
			foundData.Add("newIconFlag", NEW_ICON_FLAG_ON);
		}
		if(info.ContainsKey("clearTime") && !info["clearTime"].Equals(string.Empty)){
			foundData["clearTime"] = info["clearTime"];
		}
		// A flag changes only for the exact ON or OFF value; any other value leaves the stored
		// flag as it is.
		if(info.ContainsKey("playingFlag")){
			if(info["playingFlag"].Equals(PLAYING_FLAG_ON)){
				foundData["playingFlag"] = PLAYING_FLAG_ON;
			}else if(info["playingFlag"].Equals(PLAYING_FLAG_OFF)){
				foundData["playingFlag"] = PLAYING_FLAG_OFF;
			}
		}
		if(info.ContainsKey("newIconFlag")){
			if(info["newIconFlag"].Equals(NEW_ICON_FLAG_ON)){
				foundData["newIconFlag"] = NEW_ICON_FLAG_ON;
			}else if(info["newIconFlag"].Equals(NEW_ICON_FLAG_OFF)){
				foundData["newIconFlag"] = NEW_ICON_FLAG_OFF;
			}
		}
		if(foundFlag) {
			clearDataList.RemoveAt(count);
		}
		clearDataList.Add(foundData);
		// Every call rewrites all records to PlayerPrefs and flushes them.
		SaveData();
	}

	/// <summary>
	/// Returns the live list, so changes a caller makes affect this object but are not saved until
	/// the next SaveData.
	/// </summary>
	public List<Dictionary<string, string>> getClearDataList(){
		return clearDataList;
	}

	public int GetAllCount()
	{
		return (clearDataList.Count);
	}

	public string getClearTimeWithPuzzleId(string puzzleId, string defaultValue = ""){
		foreach(Dictionary<string, string> dic in clearDataList){
			if(dic["puzzleId"].Equals(puzzleId)) {
				return dic["clearTime"];
			}
		}
		return defaultValue;
	}

	public void SwitchNewIconFlagToOff (string puzzleId, bool newIconFlag = false)
	{
		Dictionary<string, string> info = new Dictionary<string, string>();

		if (newIconFlag) {
			info ["newIconFlag"] = NEW_ICON_FLAG_ON;
		} else {
			info ["newIconFlag"] = NEW_ICON_FLAG_OFF;
		}

		AddClearData (puzzleId, info);
	}

	/// <summary>
	/// Being in the list counts as cleared, whatever the stored clearTime.
	/// </summary>
	public bool CheckClear (string puzzleId)
	{
		foreach (Dictionary<string, string> dic in clearDataList) {
			if (puzzleId.Equals (dic ["puzzleId"])) {
				return (true);
			}
		}
		return (false);
	}

	public bool IsPlaying(string puzzleId){
		foreach(Dictionary<string, string> dic in clearDataList){
			if(puzzleId.Equals(dic["puzzleId"])) {
				if(dic["playingFlag"].Equals(PLAYING_FLAG_ON)){
					return true;
				}else{
					return false;
				}
			}
		}
		return false;
	}

	public bool isNewIcon(string puzzleId){
		foreach(Dictionary<string, string> dic in clearDataList){
			if(puzzleId.Equals(dic["puzzleId"])) {
				if(dic["newIconFlag"].Equals(NEW_ICON_FLAG_ON)){
					return true;
				}else{
					return false;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// True when every puzzle in the theme list is in the clear list; an empty theme list gives
	/// true.
	/// </summary>
	public bool IsGenreComplete (PuzzleTheme theme, MasterLoader master)
	{
		List<MasterData> puzzleGenreList = master.GetMasterDataListByPuzzleTheme(theme, 3, true);

		foreach (MasterData genre in puzzleGenreList) {
			if (!CheckClear (genre.puzzleId)) {
				return (false);
			}
		}

		return (true);
	}

	public bool IsAllComplete (MasterLoader master)
	{
		// Compares counts only, not IDs: it is true as soon as the clear list is at least as long
		// as this master list.
		if (master.getMasterDataList (0, true).Count <= clearDataList.Count) {
			return (true);
		}

		return (false);
	}

	/// <summary>
	/// For a boss slot, true once every puzzle in one master list is cleared. For other slots, true
	/// once each puzzle in another list is either cleared or already set on a non-boss slot.
	/// </summary>
	public bool IsStopSlot (SlotData selectedSlot, MasterLoader master, PlayerData player)
	{
		//ボスパズルの場合
		if (selectedSlot.bossFlag) {
			List<MasterData> puzzleGenreList = master.getMasterDataList (2, true);
			foreach (MasterData genre in puzzleGenreList) {
				if(!CheckClear (genre.puzzleId)){
					return (false);
				}
			}
			return (true);
		}

		//登録済みのパズルは除外してスロット止め判定
		List<string> userPuzzleNameList = new List<string>();
		foreach (SlotData slot in player.SlotItems()) {
			if(!slot.bossFlag && slot.setFlag) {
				userPuzzleNameList.Add(slot.puzzleId);
			}
		}
		List<MasterData> normalPuzzleList = master.getMasterDataList (1, true);
		foreach (MasterData genre in normalPuzzleList) {
			if(!CheckClear (genre.puzzleId) && !userPuzzleNameList.Contains(genre.puzzleId)){
				return (false);
			}
				
		}
		return (true);
	}

	public void SaveData () {
		foreach (Dictionary<string, string> dic in clearDataList) {
			string key = "save.key.clear." + dic ["puzzleId"];
			string value = dic ["puzzleId"] + "#" +
				dic ["clearTime"] + "#" +
				dic ["playingFlag"] + "#" +
				dic ["newIconFlag"];
			PlayerPrefs.SetString (key, value);
		}

		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Only IDs present in masterData are restored, and each stored string needs at least four '#'
	/// parts. The first part is ignored and the master ID is used in its place.
	/// </summary>
	public static PuzzleClearData LoadData (List<MasterData> masterData)
	{
		string storedDataKeyPrefix = "save.key.clear.";
		PuzzleClearData retData = new PuzzleClearData ();

		foreach (MasterData data in masterData) {
			if (PlayerPrefs.HasKey (storedDataKeyPrefix + data.puzzleId)) {
				string storedData = PlayerPrefs.GetString (storedDataKeyPrefix + data.puzzleId, null);
				string[] dataArray = storedData.Split ('#');

				Dictionary<string, string> tempDic = new Dictionary<string, string> ();
				tempDic.Add ("puzzleId", data.puzzleId);
				tempDic.Add ("clearTime", dataArray [1]);
				tempDic.Add ("playingFlag", dataArray [2]);
				tempDic.Add ("newIconFlag", dataArray [3]);

				retData.clearDataList.Add (tempDic);
			}
		}

		return (retData);
	}

	/// <summary>
	/// 最後にクリアしたパズルのIDをフラッシュメモリに格納する
	/// </summary>
	private void SetLatestClearPuzzleIdFlash (string puzzleId)
	{
		// This is not flushed here; in StoreClearData the save in the following AddClearData call
		// normally flushes it.
		PlayerPrefs.SetString (KEY_LATEST_CLEAR_PUZZLE_ID, puzzleId);
	}
	
	/// <summary>
	/// 直近にクリアしたパズルのIDをフラッシュメモリから取得する
	/// PuzzleClearDataクラスのSetLatestClearPuzzleIdFlash関数で格納したIDが取得できる
	/// 取得されるとフラッシュメモリからは削除される
	/// </summary>
	/// <returns>パズルID (未格納の場合はnull)</returns>
	public string GetLatestClearPuzzleIdFlash ()
	{
		// The value is read and then deleted, so a second call returns null until another first
		// clear stores a new ID.
		string puzzleId = PlayerPrefs.GetString (KEY_LATEST_CLEAR_PUZZLE_ID, null);
		if (puzzleId != null && !puzzleId.Equals (string.Empty)) {
			// 取得後はフラッシュメモリから削除する
			PlayerPrefs.DeleteKey (KEY_LATEST_CLEAR_PUZZLE_ID);
			return (puzzleId);
		}

		//null: 未格納
		return (null);
	}
}
