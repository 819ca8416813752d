/*
 * Manages the puzzle's limited hint stock and the hint button in the puzzle header. The stock is
 * restored from and saved to PlayerPrefs. When the player confirms the popup, one hint is spent
 * and a line of tiles is handed to multiTouch to reveal. When the stock is 0, a countdown starts
 * and a recommend interstitial opens, and the same reveal runs when the ad reports it has closed.
 * Awake must run before Start, and Start before initHint, because initHint uses the clock, the
 * button and the tutorial manager that Start looks up.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Runtime.InteropServices;

/// <summary>
/// Expects tileManager, puzzleLoad and tutorialManager components on the same GameObject.
/// </summary>
public class hintManager : MonoBehaviour
{
		// ヒントの最大数
		int hintPower_max = 10;

		// ゲームスクリプト格納用
		public GameObject scriptObg;
		// 解答格納用
		public GameObject playMat;
		// 操作無効化用ブラウンの板
		public GameObject absoberObj;

		/// <summary>
		/// Obtained in Awake, so it is already set when Start calls initialize on it.
		/// </summary>
		DPCommon dpcommon;
		tileManager tileManager;
		puzzleLoad puzzleLoad;
		multiTouch multiTouch;
		PuzzleData puzzleData;

		// ヒントの現在数
		private int hintPower_now;
		// ヒント用の時限タイマー
		HintClock hintClock;
		// TutorialManager格納
		tutorialManager tutorialManager;
		// ヒントボタン
		Button hintBtn;

		// プレイヤー解答の格納用配列
		int[,] playTileArr;
		// 正解の格納用配列
		int[,] answerTileArr;
		// 行データの格納用配列
		int[,] rowTileArr;
		// 整データの格納用配列
		int[,] colTileArr;
		// 行の優先度指数格納用配列
		int[] rowPriorityScore;
		// 列の優先度指数格納用配列
		int[] colPriorityScore;

		// 行の一致状況
		int[] rowAnswerArr;
		// 列の一致状況
		int[] colAnswerArr;
		// Use this for initialization
		void Start ()
		{
				// DPCommon共通オブジェクトを初期化
				dpcommon.initialize ();
				tileManager = GetComponent<tileManager> ();
				puzzleLoad = GetComponent<puzzleLoad> ();
				multiTouch = scriptObg.GetComponent<multiTouch> ();

				puzzleData = DataManager.getPuzzleData();
				{
						// The clock and the button both live on UI.PuzzleHeader/button.hint, whose
						// children hint_japanese, hint_english, hint_time and image.Newmark/Text
						// are toggled throughout this class.
						hintClock = GameObject.Find ("UI.PuzzleHeader").transform.Find ("button.hint").gameObject.transform.GetComponent<HintClock> ();
						hintBtn = GameObject.Find ("UI.PuzzleHeader").transform.Find ("button.hint").GetComponent<Button> ();
						tutorialManager = GetComponent<tutorialManager> ();
			
						hintClock.Init (); // バックグラウンド遷移後起動現在時間のみ更新
						// Once the countdown finishes, the clock calls hintIntervalEndCallback,
						// which re-enables the button.
						hintClock.SetFinishCallback (hintIntervalEndCallback); // 完了イベント登録
				}

				//プレイデータに登録されている言語読み込み
				if (dpcommon.dpcLanguage.Equals ("Japanese")) {
						// Shows the label matching the stored language, so exactly one of the two
						// labels is visible.
						GameObject.Find ("UI.PuzzleHeader").transform.Find ("button.hint").Find ("hint_japanese").gameObject.SetActive (true);
						GameObject.Find ("UI.PuzzleHeader").transform.Find ("button.hint").Find ("hint_english").gameObject.SetActive (false);
				} else {
						GameObject.Find ("UI.PuzzleHeader").transform.Find ("button.hint").Find ("hint_japanese").gameObject.SetActive (false);
						GameObject.Find ("UI.PuzzleHeader").transform.Find ("button.hint").Find ("hint_english").gameObject.SetActive (true);
			
				}

		}

		/// <summary>
		/// Awake runs before Start, so dpcommon is ready for every later method.
		/// </summary>
		void Awake ()
		{
				// DPCommon共通オブジェクトを生成
				dpcommon = DPCommon.getInstance ();
		}

		/// <summary>
		/// ヒントの初期化
		/// </summary>
		public void initHint ()
		{
				//ヒント進捗の復元
				{
						// With no saved value, the player starts with hintPower_max (10) hints.
						hintPower_now = PlayerPrefs.GetInt ("SAVE_HINT_POWER", hintPower_max);
			
						// If a countdown is still pending, it resumes, and the button stays
						// disabled with the timer in place of the label until the finish callback
						// fires.
						if (hintClock.hasCoundDown ()) {
								// ヒント精算中チェック
								hintClock.TimerStart ();
								hintBtn.interactable = false;
				
								if (dpcommon.dpcLanguage.Equals ("Japanese")) {
										GameObject.Find ("UI.PuzzleHeader").transform.Find ("button.hint").Find ("hint_japanese").gameObject.SetActive (false);
								} else {
										GameObject.Find ("UI.PuzzleHeader").transform.Find ("button.hint").Find ("hint_english").gameObject.SetActive (false);

								}
								GameObject.Find ("UI.PuzzleHeader").transform.Find ("button.hint").Find ("hint_time").gameObject.SetActive (true);
						} else {
								if (dpcommon.dpcLanguage.Equals ("Japanese")) {
										GameObject.Find ("UI.PuzzleHeader").transform.Find ("button.hint").Find ("hint_japanese").gameObject.SetActive (true);
								} else {
										GameObject.Find ("UI.PuzzleHeader").transform.Find ("button.hint").Find ("hint_english").gameObject.SetActive (true);
								}
								GameObject.Find ("UI.PuzzleHeader").transform.Find ("button.hint").Find ("hint_time").gameObject.SetActive (false);
						}
			
						// The badge text always mirrors hintPower_now.
						GameObject.Find ("UI.PuzzleHeader").transform.Find ("button.hint").Find ("image.Newmark").Find ("Text").GetComponent<Text> ().text = "" + hintPower_now;
				}
				// チュートリアル時にはヒント不使用
				if (tutorialManager.getTutorialFlag ()) {
						// Tutorial mode overrides both branches above and leaves the button
						// disabled.
						hintBtn.interactable = false;
				}
		}

		/// <summary>
		/// ヒントパワーの削除
		/// </summary>
		public void deleteHintPower ()
		{
				// After the key is deleted, the next initHint restores the stock to hintPower_max.
				PlayerPrefs.DeleteKey ("SAVE_HINT_POWER");
		}
	
		/// <summary>
		/// ヒントボタン操作
		/// </summary>
		public void pushHintBtn ()
		{
				// The button and the absorber panel block input until delayComebackBtn runs or, on
				// the ad path, the ad closes.
				hintBtn.interactable = false;
				absoberObj.SetActive (true);
				if (hintPower_now >= 1) {
						// Only the message key differs with the stock, and both branches route to
						// the same Yes/No handlers.
						dpcommon.ShowPopupYesNo (MultiTextManager.GetText ("pgkey10"), false, pushPopupYes, pushPopupNo);
				} else {
						dpcommon.ShowPopupYesNo (MultiTextManager.GetText ("pgkey11"), false, pushPopupYes, pushPopupNo);
				}
				soundManager.instance.Play ("SE_TAP");
		}
	
		/// <summary>
		/// 遅延でボタンを押せるようにする
		/// </summary>
		void delayComebackBtn ()
		{
				// Called by name through Invoke, so renaming it silently breaks the re-enabling of
				// the button.
				hintBtn.interactable = true;
				absoberObj.SetActive (false);
		}
	
		/// <summary>
		/// ヒント時限終了時
		/// </summary>
		void hintIntervalEndCallback ()
		{
				//解答可能状態にする
				hintBtn.interactable = true;
				//タイマー停止
				hintClock.TimerStop ();
				// Clearing the timer means a later hasCoundDown check in initHint finds no pending
				// countdown.
				hintClock.TimerClear ();

				//パワーの保存
				PlayerPrefs.SetInt ("SAVE_HINT_POWER", hintPower_now);

				//時限UIを非表示
				if (dpcommon.dpcLanguage.Equals ("Japanese")) {
						GameObject.Find ("UI.PuzzleHeader").transform.Find ("button.hint").Find ("hint_japanese").gameObject.SetActive (true);
				} else {
						GameObject.Find ("UI.PuzzleHeader").transform.Find ("button.hint").Find ("hint_english").gameObject.SetActive (true);
			
				}
				GameObject.Find ("UI.PuzzleHeader").transform.Find ("button.hint").Find ("hint_time").gameObject.SetActive (false);
				//ヒント所有数を更新
				GameObject.Find ("UI.PuzzleHeader").transform.Find ("button.hint").Find ("image.Newmark").Find ("Text").GetComponent<Text> ().text = "" + hintPower_now;
		}
	
		/// <summary>
		/// 広告を再生
		/// </summary>
		void pushPopupYes ()
		{
				// Paid path: one hint is spent and the button comes back after 1 second.
				if (hintPower_now >= 1) {
						hintPower_now--;
						if (hintPower_now <= 0) {
								hintPower_now = 0;
						}
			
						if (dpcommon.dpcLanguage.Equals ("Japanese")) {
								GameObject.Find ("UI.PuzzleHeader").transform.Find ("button.hint").Find ("hint_japanese").gameObject.SetActive (true);
						} else {
								GameObject.Find ("UI.PuzzleHeader").transform.Find ("button.hint").Find ("hint_english").gameObject.SetActive (true);
						}
						GameObject.Find ("UI.PuzzleHeader").transform.Find ("button.hint").Find ("hint_time").gameObject.SetActive (false);
			
						// The reveal below runs immediately, while the button stays locked for the
						// delay.
						Invoke ("delayComebackBtn", 1f);
			
						//判定処理
						string hitTileFlag = string.Empty;
						//解答数の少ないライン選択
						hitTileFlag = pickAnswerLine ();

						//空文字ではないときに解答演出を行う
						if (hitTileFlag != string.Empty) {
								//解答演出
								multiTouch.GoTileTapAnswer (hitTileFlag);
						}
				} else {
						//残りのヒント回数が0の時

						//時限タイマーを開始
						hintClock.TimerStart ();
			
						//時限UIの表示切替
						if (dpcommon.dpcLanguage.Equals ("Japanese")) {
								GameObject.Find ("UI.PuzzleHeader").transform.Find ("button.hint").Find ("hint_japanese").gameObject.SetActive (false);
						} else {
								GameObject.Find ("UI.PuzzleHeader").transform.Find ("button.hint").Find ("hint_english").gameObject.SetActive (false);
						}
						// Zero-stock path: the button and absorber stay locked, the absorber is
						// released when the ad reports closed, and the button only after the
						// countdown ends.
						GameObject.Find ("UI.PuzzleHeader").transform.Find ("button.hint").Find ("hint_time").gameObject.SetActive (true);
			
			
						//AppliLinkの再生
		                OpenRecommendInterstitial();
		            }

		            // Runs on both paths, so the stored stock and the badge always match
		            // hintPower_now.
		            PlayerPrefs.SetInt("SAVE_HINT_POWER", hintPower_now);
			    GameObject.Find("UI.PuzzleHeader").transform.Find("button.hint").Find("image.Newmark").Find("Text").GetComponent<Text>().text = "" + hintPower_now;
	}

	/// <summary>
	/// ポップアップで「いいえ」を押した時の処理
	/// </summary>
	void pushPopupNo()
	{
	        // Declining still waits 1 second before the button can be pressed again.
	        Invoke("delayComebackBtn", 1f);
	}


	/// <summary>
	/// 解答の少ない行か列を判定し選択
	/// </summary>
	public string pickAnswerLine()
	{
		//戻り値用の文字列
        string returnTileString = string.Empty;

		//全てのタイルを解析してraw返して作成
		playTileArr = new int[puzzleLoad.xLineMax, puzzleLoad.yLineMax];
		// Tiles are named "tile_t_l", with t as the position within a row and l as the row index.
		for (int l = 0; l < puzzleLoad.xLineMax; l++) {
			for (int t = 0; t < puzzleLoad.yLineMax; t++) {
				// Each tile is stored as 3 for blank ("normal" shown), 1 for ○ and 0 for ×; a tile
				// with none of those children active keeps the array default 0.
				string keyStr = "tile_" + t + "_" + l;
				GameObject tempObj = playMat.transform.Find(keyStr).gameObject;
				if (tempObj.transform.Find("normal").gameObject.activeSelf) { // 未入力
					playTileArr[t, l] = 3;
				}
				else if (tempObj.transform.Find("maru").gameObject.activeSelf) { // 〇
					playTileArr[t, l] = 1;
				}
				else if (tempObj.transform.Find("batsu").gameObject.activeSelf) { // ×
					playTileArr[t, l] = 0;
				}
			}
		}
		
		//プレイヤー解答持った状態のバッグ
		string playTileString = string.Empty;
		for (int l = 0; l < puzzleLoad.xLineMax; l++) {
			for (int t = 0; t < puzzleLoad.yLineMax; t++) {
				if(playTileArr[t,l] == 0){
					playTileString += "×";
				}else if(playTileArr[t,l] == 1){
					playTileString += "＠";
				}else if(playTileArr[t,l] == 3){
					playTileString += "口";
				}
			}
			playTileString += "¥n";
		}

		answerTileArr = new int[puzzleLoad.xLineMax, puzzleLoad.yLineMax];
		for (int l = 0; l < puzzleLoad.xLineMax; l++) {
			for (int t = 0; t < puzzleLoad.yLineMax; t++) {
				// LineAnswer[l][0] is a digit string for row l, and character t is the answer for
				// that tile; int.Parse throws if that character is not a digit.
				answerTileArr[t,l] = int.Parse(puzzleLoad.LineAnswer[l][0].Substring(t,1));
			}
		}

		//正解を持った状態のデバッグ
		playTileString = string.Empty;
		for (int l = 0; l < puzzleLoad.xLineMax; l++) {
			for (int t = 0; t < puzzleLoad.yLineMax; t++) {
				if(answerTileArr[t,l] == 0){
					playTileString += "×";
				}else if(answerTileArr[t,l] == 1){
					playTileString += "＠";
				}else if(answerTileArr[t,l] == 3){
					playTileString += "口";
				}
			}
			playTileString += "¥n";
		}

		// Scores each row, and the highest score wins. Blank rows get 100, full rows with mistakes
		// 30+misses, partial rows with mistakes 10+misses, and partial rows with no mistakes their
		// hit count. Fully correct rows get 0. Example with 5 tiles: 2 right, 1 wrong and 2 blank
		// gives 11; all filled with 2 wrong gives 32.
		rowAnswerArr = new int[puzzleLoad.xLineMax];
		for (int l = 0; l < puzzleLoad.xLineMax; l++) {
			bool skipFlag = true;
			int hitNum =0;
			int missNum=0;
			for (int t = 0; t < puzzleLoad.yLineMax; t++) {
				if(playTileArr[t,l] != 3){
					skipFlag = false;
					//× → 0　〇 → 1
					if(playTileArr[t,l] == answerTileArr[t,l]){
						hitNum++;
					}else{
						missNum++;
					}
					
				}
			}

			if(skipFlag){
				rowAnswerArr[l] = 100;
			}else if(hitNum + missNum == puzzleLoad.yLineMax && missNum >= 1){
				rowAnswerArr[l] =30 + missNum;
			}else if(hitNum + missNum < puzzleLoad.yLineMax && missNum >= 1 ){
				rowAnswerArr[l] = 10 + missNum ; 
			}else if(hitNum + missNum == puzzleLoad.yLineMax && missNum == 0 ){
				rowAnswerArr[l] = 0;
			}else{
				rowAnswerArr[l] = hitNum ; 
			}
			
		}
		// Columns use the same scoring as rows.
		colAnswerArr = new int[puzzleLoad.yLineMax];
		for (int t = 0; t < puzzleLoad.yLineMax; t++) {
			bool skipFlag = true;
			int hitNum =0;
			int missNum=0;
			for (int l = 0; l < puzzleLoad.yLineMax; l++) {
				if(playTileArr[t,l] != 3){
					skipFlag = false;
					//× → 0　〇 → 1
					if(playTileArr[t,l] == answerTileArr[t,l]){
						hitNum++;
					}else{
						missNum++;
					}
					
				}
			}
			
			if(skipFlag){
				colAnswerArr[t] = 100;
			}else if(hitNum + missNum == puzzleLoad.yLineMax && missNum >= 1){
				colAnswerArr[t] =30 + missNum;
			}else if(hitNum + missNum < puzzleLoad.yLineMax && missNum >= 1 ){
				colAnswerArr[t] = 10 + missNum ; 
			}else if(hitNum + missNum == puzzleLoad.yLineMax && missNum == 0 ){
				colAnswerArr[t] = 0;
			}else{
				colAnswerArr[t] = hitNum ; 
			}
			
		}
		

		//最大値取得
		int maxValue = 0;
		// Starts below every possible score, so the first value always replaces it.
		int bpValue = -1;

		foreach (var value in rowAnswerArr) {
			if(bpValue <= value){
				bpValue = value;
			}
		}
		foreach (var value in colAnswerArr) {
			
			if(bpValue <= value){
				bpValue = value;
			}
		}

		int rowCnt = 0;
		// Collects every line tied at the top score: rows as their index, columns as their negated
		// index, so column 0 and row 0 are both stored as 0.
		List<int> tagList = new List<int>();
		foreach (var value in rowAnswerArr) {

			if(bpValue == value){ 
					tagList.Add(rowCnt);
			}

			rowCnt++;
		}

		rowCnt = 0;
		foreach (var value in colAnswerArr) {
			
			if(bpValue == value){ 
				tagList.Add((rowCnt * -1));
			}
			
			rowCnt++;
		}
	
		// Random.Range with ints excludes the upper bound, so each tied line is equally likely.
		int randomCount = tagList[Random.Range(0,tagList.Count)];

		string tempTileStr = string.Empty;
		// A top score of 0 means every line is fully correct, so the method returns an empty
		// string and no hint is shown.
		if(bpValue!= 0){
			//行と列判別
			bool randomFlag = true; 	//6
			if (randomCount >= 0) {
				randomFlag = true;
			} else {
				randomFlag = false;
			}
			// A 0 could be row 0 or column 0. Whichever has the higher score is the one that
			// reached the maximum, with rows winning ties. For example, a column-0 score of 100
			// against a row-0 score of 11 selects the column.
			if(randomCount == 0){ 
				//行と列で解答数を比較し、多い方で出力する
				if(Mathf.Abs(rowAnswerArr[0]) >= Mathf.Abs(colAnswerArr[0])){
					randomFlag = true;
				}else{
					randomFlag = false;
				}
			}

			//行の時(7)
			if (randomFlag) {
				for (int i = 0; i < puzzleLoad.yLineMax; i++) {
					// Builds a comma-separated list such as "tile_0_2,tile_1_2,tile_2_2" for row 2
					// of a 3-wide board.
					tempTileStr += "tile_" + i + "_" + (randomCount);
					if(i != puzzleLoad.yLineMax - 1 ){
						tempTileStr += ",";
					}
				}
				//列の時(8)
			} else {
				// Undoes the negation applied when the column was added to tagList.
				randomCount = Mathf.Abs (randomCount);
				for (int i = 0; i < puzzleLoad.yLineMax; i++) {
					tempTileStr += "tile_" + (randomCount) + "_" + i;
					if(i != puzzleLoad.yLineMax - 1 ){
						tempTileStr += ",";
					}
				}
			}
			

		}

		return tempTileStr;

		
	}


	/// <summary>
	/// 2zoneのリコメンド広告のみを表示するIFメソッド
	/// </summary>
        public void OpenRecommendInterstitial()
        {
                // Computes a centred square the size of the shorter screen side. For 1080×1920,
                // xMin is 0, yMin is 420 and xMax is 1080.
                Rect bannerInfo = new Rect(0f, 0f, 0f, 0f);
                int minBannerWH = 0;

                //画面のwidth、hieghtどちらが小さいか判定
                if (Screen.height < Screen.width)
                {
                        minBannerWH = Screen.height;
                }
                else
                {
                        minBannerWH = Screen.width;
                }

                //正方形に調整
                bannerInfo.xMin = (Screen.width - minBannerWH) / 2;
                bannerInfo.yMin = (Screen.height - minBannerWH) / 2;
                bannerInfo.xMax = minBannerWH;

                // xMax holds the shorter side, so this branch is taken only when that side is 0,
                // and the overload without a position is used.
                if (bannerInfo.xMin == 0 && bannerInfo.xMax == 0 && bannerInfo.yMin == 0)
                {
                        // The plugin reports progress back by calling OpenRecommendAdAreaResult on
                        // this object's name, so that method name must not change.
                        UnityApplilinkPlugin.OpenRecommendInterstitial("ADL_GAMEHINT", gameObject.name, "OpenRecommendAdAreaResult");
                }
                else
                {
                        UnityApplilinkPlugin.OpenRecommendInterstitial("ADL_GAMEHINT", (int)bannerInfo.xMin, (int)bannerInfo.yMin, (int)bannerInfo.xMax, UnityApplilinkPlugin.AdVerticalAlign.Bottom, gameObject.name, "OpenRecommendAdAreaResult");
                }
        }

        /// <summary>
        /// 2zoneのリコメンド広告のみを表示するコールバック
        /// </summary>
        /// <param name="result">Result.</param>
        public void OpenRecommendAdAreaResult(string result)
        {
                switch (result)
                {
                case "opened":
                        // Closes the ad 20 seconds after it opens, even if the player does not
                        // dismiss it.
                        Invoke("CloseRecommendInterstitial", 20f);
                        break;

                case "movieFinished":
                        break;

                case "soundUseStarted":
                        break;

                case "soundUseFinished":
                        break;

                case "closed":
                // An ad that closes normally or with an error both grant the reveal, without
                // spending any stock.
                case "ClosedWithError":

			//判定処理
				string hitTileFlag = string.Empty;
				//解答数の少ないライン選択
				hitTileFlag = pickAnswerLine ();

				//空文字ではないときに解答演出を行う
				if (hitTileFlag != string.Empty) {
						//解答演出
						multiTouch.GoTileTapAnswer (hitTileFlag);
				}

				// Releases the input block set in pushHintBtn; the button itself stays disabled
				// until the countdown ends.
				absoberObj.SetActive(false);	//消す
                        break;
                }
        }

	/// <summary>
	/// Target of the 20-second Invoke by name, so renaming it breaks the automatic close.
	/// </summary>
	public void CloseRecommendInterstitial(){
		UnityApplilinkPlugin.CloseRecommendInterstitial();
	} 




}
