/*
 * Lazily creates and caches one static instance each of puzzle, player, clear and box data. Puzzle
 * and player data are read as JSON from PlayerPrefs under a key built from the type's full name,
 * and a missing or empty value throws DPCLogicalException. SaveData calls a type's own public
 * SaveData method through reflection when one exists, and otherwise stores JSON under that same
 * key form. The caches are never reset here, so once a value is cached, later flag or list
 * arguments have no effect.
 */
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;

public class DataManager : MonoBehaviour
{
	/// <summary>取得したプレイヤーデータ</summary>
	private static PlayerData _playerData;

	/// <summary>取得したパズルデータ</summary>
	private static PuzzleData _puzzleData;

	/// <summary>取得したパズルクリアデータ</summary>
	private static PuzzleClearData _puzzleClearData;

	/// <summary>取得したパズルボックスデータ2</summary>
	private static PuzzleBoxData2 _puzzleBoxData;


	/// <summary>
	/// パズルデータを生成して取得します。
	/// 取得データが始めから保持している場合はそちらを返す。
	/// </summary>
	/// <returns></returns>
	public static PuzzleData getPuzzleData(bool useSaveDataFlag = true)
	{
		if (_puzzleData == null) {
			if (!useSaveDataFlag) {
				// セーブデータを参照しない場合(データ作成用)
				_puzzleData = new PuzzleData();
			} else {
				// The new instance exists only so getSaveKey can read its runtime type name.
				string saveKey = getSaveKey<PuzzleData>(new PuzzleData());
				string jsonData = PlayerPrefs.GetString(saveKey, null);
				// Passing null as the default lets a missing key and an empty string both count as
				// absent.
				if (jsonData != null && !jsonData.Equals(string.Empty)) {
					_puzzleData = JsonUtility.FromJson<PuzzleData>(jsonData);
				} else {
					throw new DPCLogicalException("puzzle data is not found in PlayerPrefs.");
				}
			}
		}
		return _puzzleData;
	}


	/// <summary>
	/// プレイヤーデータを生成して取得します。
	/// 取得データが始めから保持している場合はそちらを返す。
	/// </summary>
	/// <returns></returns>
	public static PlayerData getPlayerData(bool useSaveDataFlag = true)
	{
		if (_playerData == null) {
			if (!useSaveDataFlag) {
				// セーブデータを参照しない場合(データ作成用)
				_playerData = new PlayerData(true, false, false);
			} else {
				string saveKey = getSaveKey<PlayerData>(new PlayerData(true, false, false));
				string jsonData = PlayerPrefs.GetString(saveKey, null);
				if (jsonData != null && !jsonData.Equals(string.Empty)) {
					_playerData = JsonUtility.FromJson<PlayerData>(jsonData);
				} else {
					throw new DPCLogicalException("player data is not found in PlayerPrefs.");
				}
			}
		}
		return _playerData;
	}


	/// <summary>
	/// パズルクリアデータを生成して取得します。
	/// 取得データが始めから保持している場合はそちらを返す。
	/// </summary>
	/// <returns></returns>
	public static PuzzleClearData getPuzzleClearData(List<MasterData> mastarDataList, bool useSaveDataFlag = true)
	{
		if (_puzzleClearData == null) {
			if (!useSaveDataFlag) {
				// セーブデータを参照しない場合(データ作成用)
				_puzzleClearData = new PuzzleClearData();
			} else {
				// Loading is delegated to PuzzleClearData, which receives the master list.
				_puzzleClearData = PuzzleClearData.LoadData(mastarDataList);
			}
		}
		return _puzzleClearData;
	}

	/// <summary>
	/// パズルボックスデータを取得します。
	/// 取得データが始めから保持している場合はそちらを返す。
	/// </summary>
	/// <returns></returns>
	public static PuzzleBoxData2 getPuzzleBoxData(List<MasterData> mastarDataList)
	{
		if (_puzzleBoxData == null) {
			// Built from the master list every time the cache is empty, with no PlayerPrefs
			// lookup.
			_puzzleBoxData = new PuzzleBoxData2(mastarDataList);
		}
		return _puzzleBoxData;
	}


	/// <summary>
	/// データをセーブします。
	/// </summary>
	/// <param name="data"></param>
	/// <typeparam name="T"></typeparam>
	public static void SaveData<T>(T data)
	{
		// データ中にSaveData()メソッドがあるかチェック
		System.Type t = typeof(T);
		// GetMethod finds only a public method with this name, which is invoked with no arguments.
		MethodInfo mi = t.GetMethod("SaveData");
		if (mi != null) {
			// あったら独自のセーブをしてもらう
			mi.Invoke(data, null);
		} else {
			// なければ、共通仕様で保存する(データのタイプでキー名等は変更する)
			string jsonData = JsonUtility.ToJson(data);
			string saveKey = getSaveKey<T>(data);
			PlayerPrefs.SetString(saveKey, jsonData);
			PlayerPrefs.Save();
		}
	}

	private static string getSaveKey<T>(T data)
	{
		string saveKey = "";
		// The runtime type is used instead of T, so PuzzleData in the global namespace gives
		// "save.key.PuzzleData".
		string str = data.GetType().FullName;
		saveKey = "save.key." + str;
		return saveKey;
	}

	// Use this for initialization
	void Start()
	{
	}
}
