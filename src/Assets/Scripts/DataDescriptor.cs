/*
 * Copies selected PlayerPrefs entries into four text files under Application.persistentDataPath
 * and later restores them. SaveAllData writes game progress, the listed parameters, player data
 * and clear data in turn, and it runs on application quit. LoadData reads each file that exists,
 * pushes its records back into PlayerPrefs, and calls PlayerPrefs.Save. Records are separated by
 * newlines and their fields by '#'. Game and clear records are found through puzzle IDs from the
 * MasterLoader list that Start fetches, so those writers need Start to have run first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml.Serialization;

public class DataDescriptor : MonoBehaviour {

	//シングルトンのためのインスタンス
	public static DataDescriptor instance;

	//マスターローダー
	private MasterLoader master;

	//ファイル系
	public static string fileNameGame   = "/PGame.txt";
	/// <summary>
	/// Like fileNameGame, these names begin with "/" because they are appended directly to
	/// Application.persistentDataPath.
	/// </summary>
	public static string fileNameParam  = "/PParam.txt";
	public static string fileNamePlayer = "/PPlayer.txt";
	public static string fileNameClear  = "/PClear.txt";

	/**
	*	キーを格納する配列
	*	ここに記述されているキーはPlayerPrefsの値をそのまま保存する（例外あり）
	*	キーの指定は、[PlayerPrefのキー#PlayerPrefのタイプ] とすること
	*/
	public static string[] KEY_LIST_DATA = new string[] {
		//	毎回表示ポップアップ
		"SAVE_PLAYSUPPORTPOPUP_5#Int",
		"SAVE_PLAYSUPPORTPOPUP_10#Int",
		"SAVE_PLAYSUPPORTPOPUP_15#Int",
		"SAVE_PLAYSUPPORTPOPUP_10_GOAL#Int",
		"SAVE_PLAYSUPPORTPOPUP_15_GOAL#Int",

		//	ヒント関連
		"SAVE_HINT_POWER#Int",

		//	アチーブメント関連
		"AchievementManager.Registed.Flag.FLOG#Int",
		"AchievementManager.Registed.Flag.CLOWN#Int",
		"AchievementManager.Registed.Flag.PENGUIN#Int",
		"AchievementManager.Registed.Flag.MOAI#Int",
		"AchievementManager.Registed.Flag.VAMPIRE#Int",
		"AchievementManager.Registed.Flag.ACEPILOT#Int",
		"AchievementManager.Registed.Flag.GOLDMEDALIST#Int",
		"AchievementManager.Registed.Flag.CLEARMID#Int",   
		"AchievementManager.Registed.Flag.CLEARBOSS#Int",   
		"AchievementManager.Registed.Flag.CLEARTHEME#Int",   

		//	ライブランキング
		"AchievementManager.Clear.MidBoss#Int",   
		"AchievementManager.Clear.Boss#Int",   
		"AchievementManager.Clear.Theme#Int", 

		//	初期化イニシャライズ
		"key.game.init.flag#Int",

		//	前回クリアしたパズル
		"PuzzleClearData-LatestClearPuzzleIdFlash#String",

		//	パズル完遂
		"key.home.allcompleted#Int",

		//	ホームレビュー
		"Home.once.review.Flag3#Int",
		"Home.once.review.Flag2#Int",
		"Home.once.review.Flag1#Int",

		//	スクロール表示済みフラグ
		"key.home.welcome#Int",
	};

	/**
	*	プレイヤーデータセーブ用キー
	*/
	public static string KEY_PLAYER_DATA = "save.key.PlayerData";

	/**
	*	クリアデータセーブ用キーのプレフィクス
	*/
	public static string KEY_CLEAR_DATA_PREFIX = "save.key.clear.";

	/**
	*	PlayerPrefs タイプ定義
	*/
	public const string P_TYPE_STRING = "String";
	/// <summary>
	/// WriteParam and PlayerPrefsSetter act only on these two type names; any other type writes
	/// "key##type" with an empty value and is ignored on load.
	/// </summary>
	public const string P_TYPE_INT    = "Int";

	//--------------------------
	//	初期化処理
	//--------------------------
	void Awake () { 

		//二重起動していたら削除
		if( instance != null ){
			// A second copy destroys its own GameObject, so the first instance stays the
			// singleton.
			Destroy (this.gameObject);
		}

		//インスタンスが作成されていなければ現在のインスタンスをシングルトンの対象とする
		if (instance == null) {
			instance = this;
		}

		// Keeps the object alive across scene loads so that OnApplicationQuit still reaches it.
		DontDestroyOnLoad (gameObject);
	}

	/**
	*	Start
	*/
	void Start(){
		//マスターローダーの取得
		master = MasterLoader.getInstance ();
	}

	/**
	*	アプリケーションを終了するとき
	*/
	void OnApplicationQuit(){
		//データをセーブする
		SaveAllData ();
	}

	/**
	*	永続化データの有無を検証
	*	@return true:存在する false:存在しない
	*/
	public bool ExistPersistentData(){
		// True if any one of the four files exists, even when the others are missing.
		if( File.Exists (Application.persistentDataPath + fileNameGame)
			|| File.Exists (Application.persistentDataPath + fileNameParam)
			|| File.Exists (Application.persistentDataPath + fileNamePlayer)
			|| File.Exists (Application.persistentDataPath + fileNameClear)){
			return true;
		}
		return false;
	}

	/**
	*	全データをセーブする
	*/
	public void SaveAllData(){
		// A writer that finds nothing to save writes no file, so an existing file from an earlier
		// save stays on disk unchanged.
		WriteGame ();
		WriteParam ();
		WritePlayer ();
		WriteClear ();
	}

	/**
	*	永続データを読み込む
	*/
	public void LoadData () {
		//ゲームデータの読み込み
		if (File.Exists (Application.persistentDataPath + fileNameGame)) {
			// Each file is restored on its own, so a missing file skips only its own category.
			SetPlayerPrefsGame ();
		}else{
			Debug.Log ("Not found persistent file. :" + Application.persistentDataPath + fileNameGame);
		}

		//パラメータデータの読み込み
		if (File.Exists (Application.persistentDataPath + fileNameParam)) {
			SetPlayerPrefsParam ();
		}else{
			Debug.Log ("Not found persistent file. :" + Application.persistentDataPath + fileNameParam);
		}

		//プレイヤーデータの読み込み
		if (File.Exists (Application.persistentDataPath + fileNamePlayer)) {
			SetPlayerPrefsPlayer ();
		}else{
			Debug.Log ("Not found persistent file. :" + Application.persistentDataPath + fileNamePlayer);
		}

		//クリアデータの読み込み
		if( File.Exists( Application.persistentDataPath + fileNameClear) ){
			SetPlayerPrefsClear();
		}else{
			Debug.Log ("Not found persistent file. :" + Application.persistentDataPath + fileNameClear);
		}
	}

	/**
	*	ゲームデータを書き込む
	*/
	public void WriteGame(){
		StringBuilder wdata = new StringBuilder ();
		StringBuilder ldata = new StringBuilder ();

		// A puzzle lacking any of its four PlayerPrefs keys is skipped through continue, so only
		// complete records are written.
		List<MasterData> datas = master.getMasterDataList (0, false);
		foreach (MasterData tmp in datas) {
			//行データ
			ldata.Length = 0;

			//パズルIDをまず、書き込む
			ldata.Append (tmp.puzzleId);

			//recodeキー
			string keyRecord = "SAVE_PREFIX_PLAYGAME_RECORD" + tmp.puzzleId;
			if (PlayerPrefs.HasKey (keyRecord)) {
				// ldata already holds the puzzle ID here, so each field is preceded by '#'; puzzle
				// 12 with size 5 gives "12#record#left#top#5".
				if (ldata.Length > 0) {
					ldata.Append ("#");
				}
				ldata.Append (PlayerPrefs.GetString (keyRecord));
			}else{
				continue;
			}

			//COLキー
			string keyColumn = "SAVE_PREFIX_PLAYGAME_QTILE_LEFT" + tmp.puzzleId;
			if (PlayerPrefs.HasKey (keyColumn)) {
				if (ldata.Length > 0) {
					ldata.Append ("#");
				}
				ldata.Append (PlayerPrefs.GetString (keyColumn));
			}else{
				continue;
			}

			//ROWキー
			string keyRow = "SAVE_PREFIX_PLAYGAME_QTILE_TOP" + tmp.puzzleId;
			if (PlayerPrefs.HasKey (keyRow)) {
				if (ldata.Length > 0) {
					ldata.Append ("#");
				}
				ldata.Append (PlayerPrefs.GetString (keyRow));
			}else{
				continue;
			}

			//SIZEキー
			string keySize = "SAVE_PREFIX_PLAYGAME_SIZE" + tmp.puzzleId;
			if (PlayerPrefs.HasKey (keySize)) {
				if (ldata.Length > 0) {
					ldata.Append ("#");
				}
				ldata.Append (PlayerPrefs.GetInt (keySize));
			}else{
				continue;
			}

			//全体で行データを追加する
			if( ldata.Length > 0 ){
				if( wdata.Length > 0 ){
					wdata.Append ("\n");
				}
				wdata.Append(ldata.ToString());
			}
		}

		//1件でも書き込むデータがあれば書き込む
		if (wdata.Length > 0) {
			WritePersistent (wdata.ToString(), fileNameGame);
		}
	}

	/**
	*	ゲームデータをPlayerPrefsにセットする
	*/
	public void SetPlayerPrefsGame(){
		string rdata = ReadPersistent(fileNameGame);

		//複数レコードである場合もあるので、改行で分割
		string[] splitWithLBreak = rdata.Split(new string[]{"\n"}, System.StringSplitOptions.RemoveEmptyEntries);
		foreach (string line in splitWithLBreak) {
			//文字列分割し、キーと値を取得する
			string[] splits = line.Split (new char[]{'#'});

			//パズルIDをまず取得する
			string puzzleId = splits [0];

			//キーと値を格納していく
			PlayerPrefsSetter ("SAVE_PREFIX_PLAYGAME_RECORD" + puzzleId, splits[1], P_TYPE_STRING);
			PlayerPrefsSetter ("SAVE_PREFIX_PLAYGAME_QTILE_LEFT" + puzzleId, splits[2], P_TYPE_STRING);
			PlayerPrefsSetter ("SAVE_PREFIX_PLAYGAME_QTILE_TOP" + puzzleId, splits[3], P_TYPE_STRING);
			// The size is parsed with int.Parse, so non-numeric text throws FormatException.
			PlayerPrefsSetter ("SAVE_PREFIX_PLAYGAME_SIZE" + puzzleId, splits[4], P_TYPE_INT);
		}

		//保存する
		PlayerPrefs.Save ();
	}


	/**
	*	パラメータデータを書き込む
	*/
	public void WriteParam(){
		StringBuilder wdata = new StringBuilder ();
		// Each entry is "key#type"; only keys currently present in PlayerPrefs are written.
		foreach (string keyType in KEY_LIST_DATA) {
			string[] splits = keyType.Split (new char[]{ '#' });
			string key = splits [0];
			string type = splits [1];

			if( PlayerPrefs.HasKey (key) ){
				if( wdata.Length > 0 ){
					wdata.Append ("\n");
				}
				wdata.Append (key);
				wdata.Append ("#");

				//タイプによる処理分岐
				if (type.Equals (P_TYPE_STRING)) {
					wdata.Append (PlayerPrefs.GetString (key));
				} else if (type.Equals (P_TYPE_INT)) {
					wdata.Append (PlayerPrefs.GetInt (key).ToString ());
				}

				wdata.Append ("#");
				wdata.Append (type);
			}
		}

		//1件でも書き込むデータがあれば書き込む
		if (wdata.Length > 0) {
			WritePersistent (wdata.ToString(), fileNameParam);
		}
	}

	/**
	*	パラメータデータをPlayerPrefsにセットする
	*/
	public void SetPlayerPrefsParam(){
		string rdata = ReadPersistent(fileNameParam);

		//複数レコードである場合もあるので、改行で分割
		string[] splitWithLBreak = rdata.Split(new string[]{"\n"}, System.StringSplitOptions.RemoveEmptyEntries);
		foreach (string line in splitWithLBreak) {
			//文字列分割し、キーと値を取得する
			string[] splits = line.Split (new char[]{'#'});
			// The type stored as the third field chooses SetString or SetInt.
			PlayerPrefsSetter (splits[0], splits[1], splits[2]);
		}

		//保存する
		PlayerPrefs.Save ();
	}

	/**
	*	プレイヤーデータを書き込む
	*/
	public void WritePlayer(){

		// The player data is one string, copied verbatim with no record splitting.
		if (PlayerPrefs.HasKey (KEY_PLAYER_DATA)) {
			string wdata = PlayerPrefs.GetString (KEY_PLAYER_DATA);
			WritePersistent (wdata, fileNamePlayer);
		}
	}

	/**
	*	プレイヤーデータをPlayerPrefsにセットする
	*/
	public void SetPlayerPrefsPlayer(){

		string rdata = ReadPersistent (fileNamePlayer);
		// The whole file text becomes the value; if the read fails, ReadPersistent returns an
		// empty string and that is stored instead.
		PlayerPrefs.SetString (KEY_PLAYER_DATA, rdata);

		//保存する
		PlayerPrefs.Save ();
	}

	/**
	*	クリアデータを書き込む
	*/
	public void WriteClear(){

		List<MasterData> datas = master.getMasterDataList (0, false);

		StringBuilder wdata = new StringBuilder ();
		foreach (MasterData tmp in datas) {

			// Each clear record is written whole; the loader rebuilds its key from the first '#'
			// field, so the stored string must begin with its puzzle ID.
			string key = KEY_CLEAR_DATA_PREFIX + tmp.puzzleId;

			if (PlayerPrefs.HasKey (key)) {
				if (wdata.Length > 0) {
					wdata.Append ("\n");
				}

				wdata.Append(PlayerPrefs.GetString (key));
			}
		}

		//1件でも書き込むデータがあれば書き込む
		if (wdata.Length > 0) {
			WritePersistent (wdata.ToString(), fileNameClear);
		}
	}

	/**
	*	クリアデータをPlayerPrefsにセットする
	*/
	public void SetPlayerPrefsClear(){
		
		string rdata = ReadPersistent(fileNameClear);

		//複数レコードである場合もあるので、改行で分割
		string[] splitWithLBreak = rdata.Split(new string[]{"\n"}, System.StringSplitOptions.RemoveEmptyEntries);
		foreach (string line in splitWithLBreak) {
			string[] splits = line.Split (new char[] { '#' });
			string key = KEY_CLEAR_DATA_PREFIX + splits [0];

			// The full line, including the ID, is stored as the value.
			PlayerPrefs.SetString (key, line);
		}

		//保存する
		PlayerPrefs.Save ();
	}

	/**
	*	PlayerPrefsにセットする
	*	keyにvalueを、typeによって値を変えてセットする
	*/
	private void PlayerPrefsSetter(string key, string value, string type){
		// Unknown types are ignored; int.Parse throws on non-numeric text.
		switch (type) {
		case P_TYPE_STRING:
			PlayerPrefs.SetString (key, value);
			break;
		case P_TYPE_INT:
			PlayerPrefs.SetInt (key, int.Parse(value));
			break;
		default:
			break;
		}
	}

	//永続化（書き出し）
	private void WritePersistent(string data, string fileName){

		Debug.Log( "Write data on disk." );
		// The outer catch only logs errors, so SaveAllData continues with the next file after a
		// failed write.
		try{
			string path = Application.persistentDataPath + fileName;
			Debug.Log(path);
			Debug.Log(data);

			// StreamWriter replaces any existing file at this path.
			StreamWriter sw = new StreamWriter (path);
			try{
				sw.Write (data);
				sw.Close ();
			} catch (System.Exception){
				// The writer is closed before rethrowing, and the outer catch then logs the error.
				sw.Close ();
				throw;
			}
		} catch (System.Exception e){
			Debug.LogError ("Failed to Write Data. message:" + e.Message);
		}
		Debug.Log( "Finish to write data on disk." );
	}

	//永続化データ（読み込み）
	private string ReadPersistent(string fileName){

		Debug.Log ("Read data on disk.");
		// On any failure the empty string is returned, and callers splitting it with
		// RemoveEmptyEntries get no records.
		string data = string.Empty;
		try{
			string path = Application.persistentDataPath + fileName;
			Debug.Log(path);

			StreamReader sr = new StreamReader (path);
			try{
				data = sr.ReadToEnd ();
				Debug.Log (data);
				sr.Close ();
			} catch (System.Exception){
				sr.Close ();
				throw;
			}
		} catch (System.Exception e){
			Debug.LogError ("Failed to Read Data. message:" + e.Message);
		}

		Debug.Log ("Finish to read data on disk.");

		return data;
	}
}
