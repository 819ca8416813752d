/*
 * Marks clue keys as used. After a change at cell (xPos, yPos), setUsedNumber reads that row's and
 * that column's keys, the mark shown on each tile, and the answer digits. It then works out which
 * keys a run of maru cells already satisfies and puts a batsu on those key tiles. Tile state is
 * read and written only through the active child objects normal, maru and batsu, under names like
 * tile_x_y, qTile_left_row_k and qTile_top_col_k. Zero keys are handled by targetFillQTileZero for
 * one row and column, and by fillQTileZero for the whole board. setUsedNumberByUndoRedo reruns the
 * analysis for each changed cell. Start must run first so the sibling components are cached.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;

public class usedNumberKeyManager : MonoBehaviour {

	/// <summary>
	/// Parent of the grid tiles named tile_x_y. Every lookup assumes the named child exists,
	/// because Transform.Find returns null and the following .gameObject would then throw.
	/// </summary>
	public GameObject playMat;
	/// <summary>
	/// Parent of the row key tiles, named qTile_left_row_index.
	/// </summary>
	public GameObject rowKeyMat;
	/// <summary>
	/// Parent of the column key tiles, named qTile_top_column_index.
	/// </summary>
	public GameObject colKeyMat;

	/// <summary>
	/// Sibling components fetched in Start. They supply the keys, board sizes and answers, the
	/// key-tile marking, and the auto-batsu setting.
	/// </summary>
	private puzzleLoad puzzleLoad;
	private tileManager tileManager;
	private configManager configManager;

	/// <summary>
	/// Keys of the row and column under analysis. These and the arrays below are rebuilt on every
	/// setUsedNumber call.
	/// </summary>
	private int[] rowKeyArr;
	private int[] colKeyArr;

	/// <summary>
	/// Per-cell state of that row (length xLineMax) and that column (length yLineMax), stored as
	/// the int value of tileManager.state.
	/// </summary>
	private int[] rowTileArr;
	private int[] colTileArr;

	/// <summary>
	/// Digits parsed from puzzleLoad.LineAnswer for the same row and column.
	/// </summary>
	private int[] rowAnswerArr;
	private int[] colAnswerArr;

	// Use this for initialization
	void Start () {
		//ガジェットのセット
		this.puzzleLoad = GetComponent<puzzleLoad> ();
		this.tileManager = GetComponent<tileManager> ();
		this.configManager = GetComponent<configManager> ();
	}

	//自動バツ付け処理
	public void setUsedNumber(int xPos, int yPos) {

		Stopwatch sw = new Stopwatch();
		sw.Start();

		// Per-pass working lists. startPosList, endPosList and offsetList describe each maru run
		// by its first cell, last cell and length. seekFillStartPosList and seekFillList hold
		// paired candidates (key index and run index) for keys that a run fully satisfies.
		// duplicateIndexList and fixedKeyList collect candidate positions and key indices to drop.
		List<int> startPosList = new List<int>();	//True部分
		List<int> endPosList = new List<int>();
		List<int> offsetList = new List<int>();
		List<int> seekFillList = new List<int>();
		List<int> seekFillStartPosList = new List<int>();
		List<int> seekFillEndPosList = new List<int>();
		List<int> duplicateIndexList = new List<int>();
		List<int> fixedKeyList = new List<int>();

		//----Key情報の取得----
		//行
		int rowLen = this.puzzleLoad.xLineQuestionList [yPos].Count;
		//列
		int colLen = this.puzzleLoad.yLineQuestionList [xPos].Count;

		// Copies the keys of row yPos and column xPos. A line with no keys gives an empty array,
		// so the key loop below does nothing for it.
		rowKeyArr = new int[rowLen];
		for (int i = 0; i < rowLen; i++) {
			rowKeyArr[i] = this.puzzleLoad.xLineQuestionList [yPos][i];
		}

		colKeyArr = new int[colLen];
		for (int i = 0; i < colLen; i++) {
			colKeyArr[i] = this.puzzleLoad.yLineQuestionList [xPos][i];
		}

		//----タイルの取得----
		rowTileArr = new int[this.puzzleLoad.xLineMax];
		// The row scan walks x from 0 to xLineMax-1 at fixed y = yPos. A tile with none of the
		// three children active keeps the array default of 0.
		for (int yLine = 0; yLine < this.puzzleLoad.xLineMax; yLine++) {
			String obj = "tile_" + yLine + "_"  + yPos;
			GameObject target = this.playMat.transform.Find (obj).gameObject;
			if (target.transform.Find ("normal").gameObject.activeSelf) {
				rowTileArr [yLine] = (int)tileManager.state.normal;		//マークなし
			} else if (target.transform.Find ("maru").gameObject.activeSelf) {
				rowTileArr [yLine] = (int)tileManager.state.maru;		//マル
			} else if (target.transform.Find ("batsu").gameObject.activeSelf) {
				rowTileArr [yLine] = (int)tileManager.state.batsu;		//バツ
			}
		}

		int duplicateIndexCount = 0;
		string str = String.Empty;

		colTileArr = new int[this.puzzleLoad.yLineMax];
		// The column scan walks y over yLineMax cells at fixed x = xPos.
		for (int xLine = 0; xLine < this.puzzleLoad.yLineMax; xLine++) {
			String obj = "tile_" + xPos + "_"  + xLine;
			GameObject target = this.playMat.transform.Find (obj).gameObject;
			if (target.transform.Find ("normal").gameObject.activeSelf) {
				colTileArr [xLine] = (int)tileManager.state.normal;		//マークなし
			} else if (target.transform.Find ("maru").gameObject.activeSelf) {
				colTileArr [xLine] = (int)tileManager.state.maru;		//マル
			} else if (target.transform.Find ("batsu").gameObject.activeSelf) {
				colTileArr [xLine] = (int)tileManager.state.batsu;		//バツ
			}
		}

		//----Answerの取得----
		//行
		rowAnswerArr = new int[this.puzzleLoad.xLineMax];
		// A row's answer is the first string of LineAnswer for that row, one digit per cell.
		// Int32.Parse throws on a non-digit, and Substring throws if the string is shorter than
		// xLineMax.
		for (int i = 0; i < this.puzzleLoad.xLineMax; i++) {
			rowAnswerArr [i] = Int32.Parse (this.puzzleLoad.LineAnswer [yPos][0].Substring(i,1));
		}

		//列
		colAnswerArr = new int[this.puzzleLoad.yLineMax];
		// Column answers take the character at xPos from every row's answer string.
		for (int i = 0; i < this.puzzleLoad.yLineMax; i++) {
			colAnswerArr [i] = Int32.Parse (this.puzzleLoad.LineAnswer[i][0].Substring(xPos,1));
		}

		//初回のみ行を調査、2回目は列を調査
		bool seekRow = true;
		// Two passes share one body: the first analyses the row and the second the column. The
		// switch is seekRow, which is set false at the end of the first pass.
		for (int seek = 0; seek < 2; seek++) {

			//変数リセット
			startPosList.Clear ();
			endPosList.Clear ();
			offsetList.Clear ();
			seekFillList.Clear ();
			seekFillStartPosList.Clear ();
			seekFillEndPosList.Clear ();
			duplicateIndexList.Clear ();
			fixedKeyList.Clear ();

			int XL;
			int KL;
			int[] TileArr;
			int[] KeyArr;
			int[] AnsArr;

			//初回はrowを調査、2回目以降はcolを調査
			if (seekRow) {
				// XL is the line length and KL the key count. The arrays are aliased, not copied,
				// so the pass reads the fields filled above.
				XL = this.puzzleLoad.xLineMax;
				KL = rowLen;
				TileArr = rowTileArr;
				KeyArr = rowKeyArr;
				AnsArr = rowAnswerArr;
			} else {
				XL = this.puzzleLoad.yLineMax;
				KL = colLen;
				TileArr = colTileArr;
				KeyArr = colKeyArr;
				AnsArr = colAnswerArr;
			}

			int startPos = -1;
			int endPos = -1;

			//----tile情報の取得（true(maru)の開始位置・終了位置、offsetList）----
			int tileCount = 0;
			// Run detection: a maru cell extends the current run, and a batsu or normal cell
			// closes it. Example: cells N M M B M N give runs (1,2) and (4,4), so offsetList
			// becomes [2,1].
			for (int i = 0; i < XL; i++) {
				if (TileArr[i] == (int)tileManager.state.maru) {
					tileCount++;
					// startPos is taken only from the first maru of a run.
					if (tileCount == 1) {
						startPos = i;
					}
				} else if (TileArr[i] == (int)tileManager.state.batsu || TileArr[i] == (int)tileManager.state.normal) {
					if (tileCount >= 1) {
						endPos = i - 1;
						startPosList.Add (startPos);
						endPosList.Add (endPos);
						startPos = -1;
						endPos = -1;
					}
					tileCount = 0;
				}
			}
			//盤面の端までマルがつづいていた場合の対策
			if (tileCount >= 1) {
				// A run that reaches the last cell has no closing cell, so it is closed here at
				// XL-1.
				endPos = XL - 1;
				startPosList.Add (startPos);
				endPosList.Add (endPos);
				startPos = -1;
				endPos = -1;
			}

			//offset計算
			for (int i = 0; i < startPosList.Count; i++) {
				// Run length is inclusive, so a run from 1 to 2 has length 2.
				int tmpOffset = endPosList[i] - startPosList[i] + 1;
				offsetList.Add (tmpOffset);
			}

			//=====================================================================================================================================
			//Seek開始
			//=====================================================================================================================================
			for (int keyCount = 0; keyCount < KL; keyCount++) {

				// Each key is tried against every maru run. A zero key instead rechecks the
				// zero-key tiles through targetFillQTileZero, which updates both the row and the
				// column on each call, whichever pass is running.
				int key = KeyArr[keyCount];

				//0の場合
				if (key == 0) {
					//０の処理
					targetFillQTileZero(xPos, yPos);
				} else {

					int startTmp;
					int endTmp;
					int seekFillStartPos = -1;
					int seekFillEndPos = -1;
					int remainKey = 0;

					//Index(i)からアイテム数分をkeyで比較していく
					for (int offsetCount = 0; offsetCount < offsetList.Count; offsetCount++) {

						//現在調査中のkeyに対して現在調査中のoffsetの方が大きい場合は飛ばす（調査する必要が無い）
						if (key < offsetList[offsetCount]) {
							// A run longer than the key can never be this key's block, so it is
							// skipped.
							continue;
						}

						// remainKey is how many more cells the key would need beyond this run.
						// Only remainKey 0, a run exactly the key's length, can produce a
						// candidate below.
						remainKey = key - offsetList[offsetCount];

						startTmp = startPosList[offsetCount];
						endTmp = endPosList[offsetCount];

						//n個の空白・n個のマル・n個のバツ
						int spaceCount = 0;
						int tileMaruCount = 0;
						int batsuCount = 0;
						int spaceCount2 = 0;
						int tileMaruCount2 = 0;
						int batsuCount2 = 0;
						int tmporg1 = startTmp;
						int tmporg2 = endTmp;

						//先頭
						if (tmporg1 == 0) {
							tmporg1 = startTmp;
						} else {
							tmporg1 = startTmp;
						}
						//最後尾
						if (tmporg2 == TileArr.Length) {
							tmporg2 = endTmp;
						} else {
							tmporg2 = endTmp;
						}

						// Counts each state separately for the cells before the run start and
						// after the run end; cells inside the run are not counted. With a run at
						// 4..6 in an all-normal line of 10 cells, spaceCount is 4 and spaceCount2
						// is 3.
						for (int j = 0; j < TileArr.Length; j++) {
							if (j < tmporg1) {
								if (TileArr [j] == (int)tileManager.state.batsu) {
									batsuCount++;
								} else if (TileArr [j] == (int)tileManager.state.maru) {
									tileMaruCount++;
								} else if (TileArr [j] == (int)tileManager.state.normal) {
									spaceCount++;
								}
							} else if (tmporg2 < j) {
								if (TileArr [j] == (int)tileManager.state.batsu) {
									batsuCount2++;
								} else if (TileArr [j] == (int)tileManager.state.maru) {
									tileMaruCount2++;
								} else if (TileArr [j] == (int)tileManager.state.normal) {
									spaceCount2++;
								}
							}
						}

						//現在調査中のKeyの前後に何個のKeyが有るか調べる
						bool diffFlag = false;
						// Counts and sums the keys before and after the current key. Keys [2,3,1]
						// with key index 1 give beforKeyCount 1, beforKey 2, afterKeyCount 1 and
						// afterKey 1.
						int beforKeyCount = 0;
						int beforKey = 0;
						int afterKeyCount = 0;
						int afterKey = 0;
						for (int i = 0; i < KeyArr.Length; i++) {
							//調査中のKeyのIndexを飛ばす
							if (keyCount == i) {
								// diffFlag flips at the current key, so every later key is counted
								// as after it.
								diffFlag = true;
								continue;
							}

							if (diffFlag == false) {
								beforKeyCount++;
								beforKey = beforKey + KeyArr [i];
							} else {
								afterKeyCount++;
								afterKey = afterKey + KeyArr [i];
							}
						}

						// The base sums are kept so that each placement shift below starts from
						// the same totals.
						int beforKeyBase = beforKey;
						int afterKeyBase = afterKey;

						// pos1 tries each split of the extra cells, with propKey added to the
						// left-side demand and pos1 to the right. When remainKey is 0 this loop
						// runs once, with propKey and diffPos both 0.
						for (int pos1 = 0; pos1 < key - offsetList[offsetCount] +1; pos1++) {

							//前後にはみ出す分
							int propKey = key - offsetList[offsetCount] - pos1;
							int diffPos = pos1;

							//リセット
							beforKey = beforKeyBase;
							afterKey = afterKeyBase;

							// For a key longer than the run, the cells it would spill over are
							// added to each side's demand, capped at the number of cells on that
							// side.
							if ((key - offsetList[offsetCount]) >= 1) {
								if (batsuCount + tileMaruCount + spaceCount <= propKey) {
									beforKey = beforKey + batsuCount + tileMaruCount + spaceCount;
								} else {
									beforKey = beforKey + propKey;
								}
								if (batsuCount2 + tileMaruCount2 + spaceCount2 <= diffPos) {
									afterKey = afterKey + batsuCount2 + tileMaruCount2 + spaceCount2;
								} else {
									afterKey = afterKey + diffPos;
								}
							}
							bool maruSucccess = false;
							bool maru2Succcess = false;
							int ansCount = 0;
							int ansCount2 = 0;

							// ansCount is the number of separating gaps the earlier keys still
							// need: one per earlier key, minus the batsu cells already present,
							// and never below 0.
							ansCount = beforKeyCount - batsuCount;
							if (ansCount <= 0) {
								ansCount = 0;
							}

							// The left side fits when the earlier keys plus their gaps fit in the
							// maru and blank cells before the run, and those keys cover at least
							// the maru already there. With keys [2,3,1]: 2 + 1 <= 4 + 0 and 2 >=
							// 0, so it passes.
							if ((beforKey + ansCount) <= (spaceCount + tileMaruCount) && beforKey >= tileMaruCount) {
								maruSucccess = true;
							}

							ansCount2 = afterKeyCount - batsuCount2;
							if (ansCount2 <= 0) {
								ansCount2 = 0;
							}

							// The same test for the cells after the run. For the trace above, 1 +
							// 1 <= 3 and 1 >= 0.
							if ((afterKey + ansCount2) <= (spaceCount2 + tileMaruCount2) && afterKey >= tileMaruCount2) {
								maru2Succcess = true;
							}

							// When both sides fit and the run is exactly the key, the pair (key
							// index, run index) is recorded. In the trace this adds key 1 with run
							// 0.
							if (maruSucccess && maru2Succcess && remainKey == 0) {
								seekFillStartPos = keyCount;
								seekFillEndPos = offsetCount;

								seekFillStartPosList.Add (seekFillStartPos);
								seekFillList.Add (seekFillEndPos);
							} else if (maruSucccess && maru2Succcess && remainKey != 0) {
								continue;
							}
						}
					}
				}
			}

			//重複しているステートメントの削除
			for (int i = 0; i < seekFillList.Count; i++) {
				// Finds candidates whose run index occurs more than once, meaning one run matched
				// several keys. For such an entry at position i, it counts how often the value i-1
				// (or i at position 0) appears among the run indices. If that count is 2 or more,
				// it also counts the value i+1 (or i at the last position) and keeps the larger
				// count. A final count of 2 or more marks position i and each later position with
				// the same run index for removal.
				int tmp = seekFillList [i];
				int tmpCount = 0;
				for (int j = 0; j < seekFillList.Count; j++) {
					if (tmp == seekFillList [j]) {
						tmpCount++;
					}
				}
				if (tmpCount >= 2) {
					int cellTmpCount = 0;
					if (i - 1 >= 0) {
						if (seekFillList.Contains (i - 1)) {
							int tmp1 = i - 1;
							for (int j = 0; j < seekFillList.Count; j++) {
								if (tmp1 == seekFillList [j]) {
									cellTmpCount++;
								}
							}
						}
					} else if (i == 0 && seekFillList.Contains (i)) {
						int tmpi = i;
						for (int j = 0; j < seekFillList.Count; j++) {
							if (tmpi == seekFillList [j]) {
								cellTmpCount++;
							}
						}
					}
					if (cellTmpCount >= 2) {
						int tmpTmpCount = cellTmpCount;
						cellTmpCount = 0;
						if (i + 1 <= seekFillList.Count - 1) {
							if (seekFillList.Contains (i + 1)) {
								int tmpi = i + 1;
								for (int j = 0; j < seekFillList.Count; j++) {
									if (tmpi == seekFillList [j]) {
										cellTmpCount++;
									}
								}
							}
						} else if (i == seekFillList.Count - 1 && seekFillList.Contains (i)) {
							int tmpi = i;
							for (int j = 0; j < seekFillList.Count; j++) {
								if (tmpi == seekFillList [j]) {
									cellTmpCount++;
								}
							}
						}
						if (tmpTmpCount >= cellTmpCount) {
							cellTmpCount = tmpTmpCount;
						}
					}
					if (cellTmpCount >= 2) {
						for (int j = 0; j < seekFillList.Count; j++) {
							if (i != j && i < j && seekFillList [i] == seekFillList [j]) {
								duplicateIndexList.Add (i);
								duplicateIndexList.Add (j);
							}
						}
					}
				}
			}

			//重複しているステートメントの削除処理
			List<int> newDuplicateIndexList = new List<int> (duplicateIndexList);
			newDuplicateIndexList.Sort ();
			int[] distinctDuplicateIndexList = newDuplicateIndexList.Distinct ().ToArray ();
			foreach (var dcount in distinctDuplicateIndexList) {
				duplicateIndexCount++;
			}
			//逆順に削除する
			if (distinctDuplicateIndexList.Length >= 1) {
				for (int i = distinctDuplicateIndexList.Length - 1; i >= 0; i--) {
					int delIndex = distinctDuplicateIndexList [i];
					seekFillStartPosList.RemoveAt (delIndex);
					seekFillList.RemoveAt (delIndex);
				}
			}

			if (fixedKeyList.Count >= 1) {
				for (int i = fixedKeyList.Count - 1; i >= 0; i--) {
					int fixedIndex = fixedKeyList [i];
					for (int j = seekFillList.Count - 1; j >= 0; j--) {
						int tmpSeekFill = seekFillList [j];
						if (fixedIndex == tmpSeekFill) {
							seekFillStartPosList.RemoveAt (j);
							seekFillList.RemoveAt (j);
						}
					}
				}
			}

			//最小値検索スタート
			//全ボードのRuleを取得
			List<int> minTrueList = new List<int> ();
			List<int> minTrueActionList = new List<int> ();
			int minTrueCount = 0;
			int minTrueAction = -1;

			// Run-length encodes the whole line, one entry per stretch of equal state. Cells N N M
			// M M B give lengths [2,3,1] with states [normal, maru, batsu]. minTrueAction -1 means
			// no stretch has started, and an empty line leaves both lists empty.
			for (int i = 0; i < TileArr.Length; i++) {
				if (minTrueAction == -1) {
					minTrueCount = minTrueCount + 1;
					minTrueAction = TileArr [i];
				} else if (minTrueAction != TileArr [i]) {
					minTrueList.Add (minTrueCount);
					minTrueActionList.Add (minTrueAction);
					minTrueCount = 1;
					minTrueAction = TileArr [i];
				} else {
					minTrueCount = minTrueCount + 1;
				}
			}
			// The last stretch is added after the loop because no change of state closes it.
			if (minTrueCount >= 1) {
				minTrueList.Add (minTrueCount);
				minTrueActionList.Add (minTrueAction);
			}

			//最小値検索スタート2
			List<int> minMaruMinRuleList = new List<int> ();
			List<int> minMaruMinRuleList2 = new List<int> ();
			List<int> minMaruBeforBatsuList = new List<int> ();
			List<int> minMaruBeforBatsuList2 = new List<int> ();
			bool maruFlag = true;
			int maruCount = -1;
			int maruCount2 = -1;

			// First attempt: each key in order looks for the next maru stretch of exactly its
			// length after the last one used (maruCount). With keys [2,1] and stretches [N1, M2,
			// N1, M1], key 2 takes stretch 1 and key 1 takes stretch 3.
			for (int KCount = 0; KCount < KeyArr.Length; KCount++) {
				int tmpMaruMinAct = KeyArr [KCount];
				for (int minCount = 0; minCount < minTrueList.Count; minCount++) {
					int minTrueN = minTrueList [minCount];
					int minTrueA = minTrueActionList [minCount];
					if (maruCount < minCount && tmpMaruMinAct == minTrueN && minTrueA == (int)tileManager.state.maru) {
						minMaruMinRuleList.Add (tmpMaruMinAct);
						maruCount = minCount;
						break;
					}
				}
			}

			//確定だったときのみ登録する（最後に一致しているか？を確認する）
			if (KeyArr.Length == minMaruMinRuleList.Count) {
				for (int i = 0; i < KeyArr.Length; i++) {
					if (KeyArr [i] != minMaruMinRuleList [i]) {
						maruFlag = false;
					}
				}
			} else {
				maruFlag = false;
			}

			//確定ではなかったとき
			if (!maruFlag) {
				minMaruMinRuleList.Clear ();
			}

			//確定ではなかったとき
			if (!maruFlag) {
				// Left-to-right scan: each key, from the first, claims the earliest stretch the
				// rules below allow. maruCount is the last stretch claimed, and maruCount2 the
				// last key already placed together with its predecessor. An entry -key marks a key
				// placed on blank cells; a positive entry is the length of the maru stretch
				// matched. Every placement except an exact maru match also adds the key index to
				// minMaruBeforBatsuList.
				maruCount = -1;
				//←からの処理
				for (int i = 0; i < KeyArr.Length; i++) {
					int tmpKey = KeyArr [i];
					// A key already placed together with the previous key in one blank end stretch
					// is recorded as negative without searching.
					if (maruCount2 >= i) {
						minMaruBeforBatsuList.Add (i);
						minMaruMinRuleList.Add (-tmpKey);
						continue;
					}
					for (int minCount = 0; minCount < minTrueList.Count; minCount++) {
						int minTrueN = minTrueList [minCount];
						int minTrueA = minTrueActionList [minCount];
						//調査済みの位置は飛ばす
						if (maruCount >= minCount) {
							continue;
						}
						//先頭か最後尾
						if (minCount == 0 || minCount == minTrueList.Count - 1) {
							// At either end of the line, a blank stretch at least one cell longer
							// than the key takes it, unless the key count equals the maru run
							// count. If the next key plus a one-cell gap also fits, that key is
							// marked as placed too. Example: keys [1,2] and a leading blank
							// stretch of 4 give 1 + 2 + 1 <= 4, so both keys are placed.
							if (tmpKey <= minTrueN - 1 && minTrueA == (int)tileManager.state.normal && KeyArr.Length != offsetList.Count) {
								if (i + 1 <= KeyArr.Length - 1 && tmpKey + KeyArr [i + 1] + 1 <= minTrueN) {
									minMaruBeforBatsuList.Add (i);
									minMaruMinRuleList.Add (-tmpKey);
									maruCount = minCount;
									maruCount2 = i + 1;
									break;
								} else {
									minMaruBeforBatsuList.Add (i);
									minMaruMinRuleList.Add (-tmpKey);
									maruCount = minCount;
									break;
								}
							}
						}
						//先頭か最後尾で、現在のvalueがminTrueN以下の場合
						if (minCount == 0 || minCount == minTrueList.Count - 1) {
							if (tmpKey <= minTrueN && minTrueA == (int)tileManager.state.normal) {
								int minTmpTrue;		//先頭は次、最後尾は前
								// Looks at the neighbouring stretch inside the line: the next one
								// for the first stretch, the previous one for the last. It uses 0
								// when the line is a single stretch.
								if (minCount == 0 && minTrueActionList.Count >= 2) {
									minTmpTrue = minTrueActionList [minCount + 1];
								} else if (minCount == minTrueList.Count - 1 && minCount != 0) {
									minTmpTrue = minTrueActionList [minCount - 1];
								} else {
									minTmpTrue = 0;
								}
								if (minTmpTrue == 0) {
									minMaruBeforBatsuList.Add (i);
									minMaruMinRuleList.Add (-tmpKey);
									maruCount = minCount;
									break;
								} else if (minTmpTrue == (int)tileManager.state.maru) {
									int ijk = 0;
									//先頭は次、最後尾は前を見る
									if (minCount == 0) {
										ijk = ijk + 1;
									}
									if (minCount == minTrueList.Count - 1) {
										ijk = ijk - 1;
									}
									if (tmpKey == minTrueN) {
										//ちょうどの場合の条件
										if (tmpKey == minTrueList [minCount + ijk]) {
											continue;
										} else if (tmpKey > minTrueList [minCount + ijk]) {
											minMaruBeforBatsuList.Add (i);
											minMaruMinRuleList.Add (-tmpKey);
											maruCount = minCount + ijk;
											continue;
										}
									} else {
										minMaruBeforBatsuList.Add (i);
										minMaruMinRuleList.Add (-tmpKey);
										maruCount = minCount + ijk;
										break;
									}
								}
							}
						}
						//先頭と最後尾以外
						if (minCount != 0 && minCount != minTrueList.Count - 1) {
							// Inside the line, a blank stretch must be at least two cells longer
							// than the key to hold it with a gap on each side. This too applies
							// only when the key count and maru run count differ.
							if (tmpKey <= minTrueN - 2 && minTrueA == (int)tileManager.state.normal && KeyArr.Length != offsetList.Count) {
								//情報を登録してbreak
								minMaruBeforBatsuList.Add (i);
								minMaruMinRuleList.Add (-tmpKey);
								maruCount = minCount;
								break;
							}
						}

						//先頭と最後尾以外
						if (minCount != 0 && minCount != minTrueList.Count - 1) {
							if (tmpKey <= minTrueN && minTrueA == (int)tileManager.state.normal) {
								// Otherwise the blank stretch needs one spare cell for each maru
								// neighbour, since the key may not touch it. Example: a blank
								// stretch of 3 between two maru stretches holds a key of at most
								// 1.
								int minTrueBefore = minTrueActionList [minCount - 1];
								int minTrueAfter = minTrueActionList [minCount + 1];
								int minTrueDiff = 0;
								//現在がまだの場合は前後を見る
								if (minTrueBefore == (int)tileManager.state.maru) {
									minTrueDiff++;
								}
								if (minTrueAfter == (int)tileManager.state.maru) {
									minTrueDiff++;
								}
								//マルが登録されている条件でtmpKeyの数が足りていたらバツスタート
								if (tmpKey <= minTrueN - minTrueDiff) {
									minMaruBeforBatsuList.Add (i);
									minMaruMinRuleList.Add (-tmpKey);
									maruCount = minCount;
									break;
								}
							}
						}

						//ちょうどの場合
						if (tmpKey == minTrueN && minTrueA == (int)tileManager.state.maru) {
							minMaruMinRuleList.Add (minTrueN);
							maruCount = minCount;
							break;
						}

						//tmpKeyの数が足りていたらマルスタート
						if (tmpKey < minTrueN && minTrueA == (int)tileManager.state.maru) {
							minMaruBeforBatsuList.Add (i);
							minMaruMinRuleList.Add (minTrueN);
							maruCount = minCount;
							break;
						}
						// A key longer than this stretch may span it and the next one. For a blank
						// stretch the two lengths must add up to exactly the key; for a maru
						// stretch they must reach at least the key. If the next stretch is the
						// last, the key claims both. With two or more stretches after the next, it
						// claims up to the one after next when that one is batsu or blank, or when
						// the next is blank with a spare cell. With exactly one, nothing is
						// claimed.
						if (tmpKey > minTrueN) {
							//次のまだの場所に次のkey分が置けなかったらバツ
							if (minTrueA == (int)tileManager.state.maru || minTrueA == (int)tileManager.state.normal) {
								int tmpMinCount = minCount;
								int tmpR = (minTrueList.Count - 1) - (tmpMinCount + 1);
								if (tmpR >= 0) {
									//Keyがnormal分入らなかったら、リストの繰り上げ
									if (minTrueA == (int)tileManager.state.normal && tmpKey >= minTrueList [tmpMinCount + 1] + minTrueN || minTrueA == (int)tileManager.state.maru) {
										if (tmpKey <= minTrueList [tmpMinCount + 1] + minTrueN) {
											if (minTrueActionList [tmpMinCount + 1] == (int)tileManager.state.maru || minTrueActionList [tmpMinCount + 1] == (int)tileManager.state.normal) {
												//最後尾の場合
												if (tmpR == 0) {
													minMaruBeforBatsuList.Add (i);
													minMaruMinRuleList.Add (-tmpKey);
													maruCount = minCount + 1;
													break;
												} else if (tmpR > 1) {
													if (minTrueActionList [tmpMinCount + 1 + 1] == (int)tileManager.state.batsu || minTrueActionList [tmpMinCount + 1 + 1] == (int)tileManager.state.normal || minTrueActionList [tmpMinCount + 1] == (int)tileManager.state.normal && tmpKey <= minTrueList [tmpMinCount + 1] + minTrueN - 1) {
														minMaruBeforBatsuList.Add (i);
														minMaruMinRuleList.Add (-tmpKey);
														maruCount = minCount + 1 + 1;
														break;
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}

				//→からの処理
				maruCount = minTrueList.Count;
				maruCount2 = KeyArr.Length;
				for (int i = KeyArr.Length - 1; i >= 0; i--) {
					int tmpKey = KeyArr [i];
					// A key already placed together with the following key in one blank end
					// stretch is recorded without searching.
					if (maruCount2 <= i) {
						minMaruBeforBatsuList2.Add (i);
						minMaruMinRuleList2.Insert (0, -tmpKey);
						continue;
					}
					for (int minCount = minTrueList.Count - 1; minCount >= 0; minCount--) {
						int minTrueN = minTrueList [minCount];
						int minTrueA = minTrueActionList [minCount];
						//調査済みの位置は飛ばす
						if (maruCount <= minCount) {
							continue;
						}
						//先頭か最後尾
						if (minCount == 0 || minCount == minTrueList.Count - 1) {
							if (tmpKey <= minTrueN - 1 && minTrueA == (int)tileManager.state.normal && KeyArr.Length != offsetList.Count) {
								if (i - 1 >= 0 && tmpKey + KeyArr [i - 1] + 1 <= minTrueN) {
									minMaruBeforBatsuList2.Add (i);
									minMaruMinRuleList2.Insert (0, -tmpKey);
									maruCount = minCount;
									maruCount2 = i - 1;
									break;
								} else {
									minMaruBeforBatsuList2.Add (i);
									minMaruMinRuleList2.Insert (0, -tmpKey);
									maruCount = minCount;
									break;
								}
							}
						}
						//先頭か最後尾で、現在のvalueがminTrueN以下の場合
						if (minCount == 0 || minCount == minTrueList.Count - 1) {
							if (tmpKey <= minTrueN && minTrueA == (int)tileManager.state.normal) {
								int minTmpTrue;		//先頭は次、最後尾は前
								if (minCount == 0 && minTrueActionList.Count >= 2) {
									minTmpTrue = minTrueActionList [minCount + 1];
								} else if (minCount == minTrueList.Count - 1 && minCount != 0) {
									minTmpTrue = minTrueActionList [minCount - 1];
								} else {
									minTmpTrue = 0;
								}
								if (minTmpTrue == 0) {
									minMaruBeforBatsuList2.Add (i);
									minMaruMinRuleList2.Insert (0, -tmpKey);
									maruCount = minCount;
									break;
								} else if (minTmpTrue == (int)tileManager.state.maru) {
									int ijk = 0;
									//先頭は次、最後尾は前を見る
									if (minCount == 0) {
										ijk = ijk + 1;
									}
									if (minCount == minTrueList.Count - 1) {
										ijk = ijk - 1;
									}
									if (tmpKey == minTrueN) {
										//ちょうどの場合の条件
										if (tmpKey == minTrueList [minCount + ijk]) {
											continue;
										} else if (tmpKey > minTrueList [minCount + ijk]) {
											minMaruBeforBatsuList2.Add (i);
											minMaruMinRuleList2.Insert (0, -tmpKey);
											maruCount = minCount + ijk;
											continue;
										}
									} else {
										minMaruBeforBatsuList2.Add (i);
										minMaruMinRuleList2.Insert (0, -tmpKey);
										maruCount = minCount + ijk;
										break;
									}
								}
							}
						}
						//先頭と最後尾以外
						if (minCount != 0 && minCount != minTrueList.Count - 1) {
							if (tmpKey <= minTrueN - 2 && minTrueA == (int)tileManager.state.normal && KeyArr.Length != offsetList.Count) {
								//情報を登録してbreak
								minMaruBeforBatsuList2.Add (i);
								minMaruMinRuleList2.Insert (0, -tmpKey);
								maruCount = minCount;
								break;
							}
						}

						//先頭と最後尾以外
						if (minCount != 0 && minCount != minTrueList.Count - 1) {
							if (tmpKey <= minTrueN && minTrueA == (int)tileManager.state.normal) {
								int minTrueBefore = minTrueActionList [minCount - 1];
								int minTrueAfter = minTrueActionList [minCount + 1];
								int minTrueDiff = 0;
								//現在がまだの場合は前後を見る
								if (minTrueBefore == (int)tileManager.state.maru) {
									minTrueDiff++;
								}
								if (minTrueAfter == (int)tileManager.state.maru) {
									minTrueDiff++;
								}
								//マルが登録されている条件でtmpKeyの数が足りていたらバツスタート
								if (tmpKey <= minTrueN - minTrueDiff) {
									minMaruBeforBatsuList2.Add (i);
									minMaruMinRuleList2.Insert (0, -tmpKey);
									maruCount = minCount;
									break;
								}
							}
						}

						//ちょうどの場合
						if (tmpKey == minTrueN && minTrueA == (int)tileManager.state.maru) {
							//Insertが必要
							minMaruMinRuleList2.Insert (0, minTrueN);
							maruCount = minCount;
							break;
						}

						//tmpKeyの数が足りていたらマルスタート
						if (tmpKey < minTrueN && minTrueA == (int)tileManager.state.maru) {
							minMaruBeforBatsuList2.Add (i);
							minMaruMinRuleList2.Insert (0, minTrueN);
							maruCount = minCount;
							break;
						}
						if (tmpKey > minTrueN) {
							//次のまだの場所に次のkey分が置けなかったらバツ
							if (minTrueA == (int)tileManager.state.maru || minTrueA == (int)tileManager.state.normal) {
								int tmpMinCount = minCount;
								// tmpR is the index of the previous stretch, so 0 means it is the
								// first. Claiming two stretches back needs tmpR above 1, and tmpR
								// 1 claims nothing.
								int tmpR = tmpMinCount - 1;
								//要素数を超えない
								if (0 <= tmpR) {
									//Keyがnormal分入らなかったら、リストの繰り上げ
									if (minTrueA == (int)tileManager.state.normal && tmpKey >= minTrueList [tmpMinCount - 1] + minTrueN || minTrueA == (int)tileManager.state.maru) {
										if (tmpKey <= minTrueList [tmpMinCount - 1] + minTrueN) {
											if (minTrueActionList [tmpMinCount - 1] == (int)tileManager.state.maru || minTrueActionList [tmpMinCount - 1] == (int)tileManager.state.normal) {
												//先頭の場合
												if (tmpR == 0) {
													minMaruBeforBatsuList2.Add (i);
													minMaruMinRuleList2.Insert (0, -tmpKey);
													maruCount = minCount - 1;
													break;
												} else if (tmpR > 1) {
													if (minTrueActionList [tmpMinCount - 1 - 1] == (int)tileManager.state.batsu || minTrueActionList [tmpMinCount - 1 - 1] == (int)tileManager.state.normal || minTrueActionList [tmpMinCount - 1] == (int)tileManager.state.normal && tmpKey <= minTrueList [tmpMinCount - 1] + minTrueN - 1) {
														minMaruBeforBatsuList2.Add (i);
														minMaruMinRuleList2.Insert (0, -tmpKey);
														maruCount = minCount - 1 - 1;
														break;
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}

			//TrueルールとFalseルールの合致
			int startMaru2 = 0;
			// Merges the left scan with the keys. A key index is added when the scan stored no
			// entry for it or a different value. It is also added on an exact match if an earlier
			// negative entry, kept in startMaru2, was at least as large. When the first attempt
			// matched every key, startMaru2 stays 0 and no index is added.
			for (int i = 0; i < KeyArr.Length; i++) {
				//最初のルールIndexと同じだったら
				if (i <= minMaruMinRuleList.Count - 1) {
					int keyTmp1 = KeyArr [i];
					int ruleTmp1 = minMaruMinRuleList [i];
					if (minMaruMinRuleList [i] <= 0) {
						startMaru2 = minMaruMinRuleList [i] * -1;
					}
					if (keyTmp1 == ruleTmp1) {
						if (startMaru2 >= keyTmp1) {
							minMaruBeforBatsuList.Add (i);
						}
					} else {
						minMaruBeforBatsuList.Add (i);
					}
				} else {
					minMaruBeforBatsuList.Add (i);
				}
			}

			//Right側の場合
			startMaru2 = 0;
			// The same merge from the right: diffCount walks minMaruMinRuleList2 from its end
			// while i walks the keys from theirs. After a full first match this list is empty, so
			// every key index goes into minMaruBeforBatsuList2.
			int diffCount = 0;
			for (int i = KeyArr.Length - 1; i >= 0; i--) {
				//最後のルールIndexと同じだったら
				if (0 <= minMaruMinRuleList2.Count - 1 - diffCount) {
					int keyTmp2 = KeyArr [i];
					int ruleTmp2 = minMaruMinRuleList2 [minMaruMinRuleList2.Count - 1 - diffCount];
					if (minMaruMinRuleList2 [minMaruMinRuleList2.Count - 1 - diffCount] <= 0) {
						startMaru2 = minMaruMinRuleList2 [minMaruMinRuleList2.Count - 1 - diffCount] * -1;
					}
					if (keyTmp2 == ruleTmp2) {
						if (startMaru2 >= keyTmp2) {
							minMaruBeforBatsuList2.Add (i);
						}
					} else {
						minMaruBeforBatsuList2.Add (i);
					}
				} else {
					minMaruBeforBatsuList2.Add (i);
				}
				diffCount++;
			}

			//重複しているIndexを探して残す
			for (int i = 0; i < minMaruBeforBatsuList.Count; i++) {
				for (int j = 0; j < minMaruBeforBatsuList2.Count; j++) {
					if (minMaruBeforBatsuList [i] == minMaruBeforBatsuList2 [j]) {
						fixedKeyList.Add (minMaruBeforBatsuList [i]);
						break;
					}
				}
			}

			//重複しているIndexで塗りリストのIndexを削除する
			if (fixedKeyList.Count >= 1) {
				for (int i = fixedKeyList.Count - 1; i >= 0; i--) {
					int delIndex = fixedKeyList [i];
					for (int j = seekFillStartPosList.Count - 1; j >= 0; j--) {
						int seekIndex = seekFillStartPosList [j];
						if (delIndex == seekIndex) {
							seekFillStartPosList.RemoveAt (j);
							seekFillList.RemoveAt (j);
						}
					}
				}
			}

			//----重複チェック終了----

			//----リスト内容チェック----
			if (KeyArr.Length >= 3) {
				bool zeroL = false;
				bool zeroR = false;
				for (int i = 0; i < seekFillStartPosList.Count; i++) {
					int tmpSeekList = seekFillStartPosList [i];
					if (tmpSeekList == 0) {
						zeroL = true;
					}
					if (tmpSeekList == KeyArr.Length - 1) {
						zeroR = true;
					}
				}
				//左右共にリストが含まれていた場合
				if (zeroL && zeroR) {
					int tmpFL = 0;
					int tmpFR = 0;
					// tmpFL and tmpFR are the first and last maru stretches. Both stay 0 when the
					// line has no maru.
					for (int i = 0; i < minTrueActionList.Count; i++) {
						int tmpTrueAction = minTrueActionList [i];
						if (tmpTrueAction == (int)tileManager.state.maru) {
							tmpFL = i;
							break;
						}
					}
					//後ろから探す
					for (int i = minTrueActionList.Count - 1; i >= 0; i--) {
						int tmpTrueAction = minTrueActionList [i];
						if (tmpTrueAction == (int)tileManager.state.maru) {
							tmpFR = i;
							break;
						}
					}
					int valueNL = 0;
					int valueBL = 0;
					int valueFL = 0;
					int valueFR = 0;
					int valueFML = 0;
					int valueFBL = 0;
					int valueFNL = 0;
					int vF = 0;
					// Stretches are classed as before the first maru (0), the first or last maru
					// itself (1), after the last maru (3), or between them (2). Blank and batsu
					// lengths outside go into valueNL; between them, batsu, maru and blank lengths
					// are summed separately.
					for (int i = 0; i < minTrueList.Count; i++) {
						int tmp = minTrueList [i];
						int tmpAction = minTrueActionList [i];
						//最初のマルの場合
						if (tmpFL == i) {
							vF = 1;
							valueFL = tmp;
						}
						//最後のマルの場合
						else if (tmpFR == i) {
							vF = 1;
							valueFR = tmp;
						}
						else if (tmpFL > i) {
							vF = 0;
						} else if (tmpFR < i) {
							vF = 3;
						} else if (tmpFL < i && tmpFR > i) {
							vF = 2;
						}
						if (vF == 1) {
						} else if (vF == 0) {
							if (tmpAction == (int)tileManager.state.normal || tmpAction == (int)tileManager.state.batsu) {
								valueNL = valueNL + tmp;
							}
						} else if (vF == 3) {
							if (tmpAction == (int)tileManager.state.normal || tmpAction == (int)tileManager.state.batsu) {
								valueNL = valueNL + tmp;
							}
						} else if (vF == 2) {
							if (tmpAction == (int)tileManager.state.batsu) {
								valueFBL = valueFBL + tmp;
							} else if (tmpAction == (int)tileManager.state.maru) {
								valueFML = valueFML + tmp;
							} else if (tmpAction == (int)tileManager.state.normal) {
								valueFNL = valueFNL + tmp;
							}
						}
					}
					// bar is XL minus the first and last maru stretch lengths and the outer blank
					// and batsu cells.
					int bar = XL - valueFL - valueFR - valueNL - valueBL;
					//キーの全体数から最初と最後を引いた数
					int len = KeyArr.Length - 2;
					//最初と最後を除くKeyの値
					int sumDandan = 0;
					for (int i = 0; i < KeyArr.Length; i++) {
						if (i == 0 || i == KeyArr.Length - 1) {
							continue;
						}
						sumDandan = sumDandan + KeyArr [i];
					}
					// sumDandan is the total of the middle keys. sumDandan2 is their count plus
					// one, the number of gaps needed between them and the two end keys.
					int sumDandan2 = len + 1;
					bool success = false;
					// Passes when the middle maru cells do not exceed the middle keys, and the
					// inner blank and batsu cells can supply the middle keys' remaining cells plus
					// any gaps not already given by batsu. Example: XL 6, keys [1,2,1], cells M N
					// M M N M give valueFL 1, valueFR 1, valueFML 2, valueFNL 2, bar 4, resultBF 0
					// and resultT 2. Then 2 - 0 - 2 = 0, so it passes.
					if (bar >= valueFML + valueFBL + valueFNL && sumDandan >= valueFML) {
						int resultBF = sumDandan - valueFML;
						int resultT = sumDandan2 - valueFBL;
						if (resultT <= 0) {
							resultT = 0;
						}
						if (0 <= valueFNL + valueFBL - resultBF - resultT) {
							success = true;
						}
					}

					//確定ではなかったとき
					if (!success) {
						seekFillStartPosList.Clear ();
					}
				}
			}
			//----リスト内容チェック終わり----

			//ターゲットのキーにバツをつける
			for (int i = 0; i < seekFillStartPosList.Count; i++) {
				// Each remaining candidate marks its key tile: qTile_left_yPos_k in the row pass,
				// qTile_top_xPos_k in the column pass. A key index listed twice marks the same
				// tile again.
				String strObject = "qTile_left_" + yPos + "_" + seekFillStartPosList [i];
				if (!seekRow) {
					strObject = "qTile_top_" + xPos + "_" + seekFillStartPosList [i];
				}
				this.tileManager.setQTileBatsu (strObject, true);
			}
			//2回目以降はfalse
			seekRow = false;
		}
		sw.Stop();	// 停止
		TimeSpan ts = sw.Elapsed;

	}
	//Undo&Redoによるバツ印の再実行
	public void setUsedNumberByUndoRedo(List<String> beforeList, List<String> afterList){
		// Collects (x, y) for every cell whose character differs between the before and after
		// strings. Each string is one row, index j, with one character per column.
		List<int> sList = new List<int> ();
		List<int> eList = new List<int> ();

		//前後差分のある座標を出す
		for (int j = 0; j < beforeList.Count; j++) {
			// afterList must be at least as long as beforeList, and each string at least xLineMax
			// characters, or the indexing and Substring calls throw.
			if (beforeList [j] != afterList [j]) {
				for (int i = 0; i < this.puzzleLoad.xLineMax; i++) {
					String z = beforeList [j].Substring (i, 1);
					String a = afterList [j].Substring (i, 1);

					if (z != a) {
						sList.Add (i);
						eList.Add (j);
					}
				}
			}
		}
		// For each changed cell, tileManager.clearQTileBatsu is called before setUsedNumber
		// recomputes that cell's row and column. A row with several changed cells is therefore
		// analysed once per cell.
		for (int i = 0; i < sList.Count; i++) {
			this.tileManager.clearQTileBatsu (sList [i], eList [i]);
			setUsedNumber (sList [i], eList [i]);
		}
	}



	//『０』 のキーを判定してバツ印を自動で付与する
	public void fillQTileZero(){
		// Whole-board pass over every zero key. The key tile is first shown crossed, then switched
		// back to the plain number if any cell of its line holds maru. Row cells are tile_x_row,
		// with x below xLineMax.
		for (int j = 0; j < this.puzzleLoad.xLineMax; j++) {
			for (int k = 0; k < this.puzzleLoad.xLineQuestionList [j].Count; k++) {
				String str = "qTile_left_" + j + "_" + k;
				GameObject qTile = this.rowKeyMat.transform.Find (str).gameObject;
				int tmp = this.puzzleLoad.getLeftQtileNum (j, k);
				// errorFlag stays true only when the line has no maru. With auto-batsu on, every
				// cell of that line is then set to batsu.
				bool errorFlag = true;
				if (tmp == 0) {
					//数字自動スイッチバツオン
					qTile.transform.Find ("num_" + tmp + "_check").gameObject.SetActive(true);
					qTile.transform.Find ("num_" + tmp).gameObject.SetActive(false);
					qTile.transform.Find ("batsu").gameObject.SetActive(true);
					//１つでもまるがあったら、その数字をアクティブにしてフラグを落とす
					for (int l = 0; l < this.puzzleLoad.xLineMax; l++) {
						String strT = "tile_" + l + "_" + j;
						GameObject tileI = this.playMat.transform.Find (strT).gameObject;
						if (tileI.transform.Find ("maru").gameObject.activeSelf) {
							errorFlag = false;
							qTile.transform.Find ("num_" + tmp + "_check").gameObject.SetActive (false);
							qTile.transform.Find ("num_" + tmp).gameObject.SetActive (true);
							qTile.transform.Find ("batsu").gameObject.SetActive (false);
						}
					}
					//自動バツ付けがオンなら行をバツで埋める
					if (errorFlag && this.configManager.getAutoBatsu ()) {
						for (int l = 0; l < this.puzzleLoad.xLineMax; l++) {
							String strT = "tile_" + l + "_" + j;
							GameObject target = this.playMat.transform.Find (strT).gameObject;
							target.transform.Find ("normal").gameObject.SetActive(false);
							target.transform.Find ("maru").gameObject.SetActive(false);
							target.transform.Find ("batsu").gameObject.SetActive(true);
						}
					}
				}
			}
		}
		// Column keys get the same treatment, reading tile_column_y for y below yLineMax.
		for (int j = 0; j < this.puzzleLoad.yLineMax; j++) {
			for (int k = 0; k < this.puzzleLoad.yLineQuestionList [j].Count; k++) {
				String str = "qTile_top_" + j + "_" + k;
				GameObject qTile = this.colKeyMat.transform.Find (str).gameObject;
				int tmp = this.puzzleLoad.getTopQtileNum (j, k);
				bool errorFlag = true;
				if (tmp == 0) {
					//数字自動スイッチバツオン
					qTile.transform.Find ("num_" + tmp + "_check").gameObject.SetActive(true);
					qTile.transform.Find ("num_" + tmp).gameObject.SetActive(false);
					qTile.transform.Find ("batsu").gameObject.SetActive(true);
					//１つでもまるがあったら、その数字をアクティブにしてフラグを落とす
					for (int l = 0; l < this.puzzleLoad.yLineMax; l++) {
						String strT = "tile_" + j + "_" + l;
						GameObject tileI = this.playMat.transform.Find (strT).gameObject;
						if (tileI.transform.Find ("maru").gameObject.activeSelf) {
							errorFlag = false;
							qTile.transform.Find ("num_" + tmp + "_check").gameObject.SetActive (false);
							qTile.transform.Find ("num_" + tmp).gameObject.SetActive (true);
							qTile.transform.Find ("batsu").gameObject.SetActive (false);
						}
					}
					//自動バツ付けがオンなら列をバツで埋める
					if (errorFlag && this.configManager.getAutoBatsu ()) {
						for (int l = 0; l < this.puzzleLoad.yLineMax; l++) {
							String strT = "tile_" + j + "_" + l;
							GameObject target = this.playMat.transform.Find (strT).gameObject;
							target.transform.Find ("normal").gameObject.SetActive(false);
							target.transform.Find ("maru").gameObject.SetActive(false);
							target.transform.Find ("batsu").gameObject.SetActive(true);
						}
					}
				}
			}
		}
	}
		
	//指定した行・列の『ゼロ』キーを判定する
	public void targetFillQTileZero(int xPos, int yPos){
		//x軸方向のQtile
		for (int j = 0; j < this.puzzleLoad.xLineMax; j++) {
			//指定された行のみ捜査する
			if (j == yPos) {
				// Only row yPos is processed; the loop over j just locates it, so a yPos outside
				// 0..xLineMax-1 processes no row.
				for (int k = 0; k < this.puzzleLoad.xLineQuestionList [j].Count; k++) {
					String str = "qTile_left_" + j + "_" + k;
					GameObject qTile = this.rowKeyMat.transform.Find (str).gameObject;
					int tmp = this.puzzleLoad.getLeftQtileNum (j, k);
					// errorFlag drops when a maru cell is found, except when auto-batsu is on and
					// that cell's normal child is active at the same time. secondErrorFlag drops
					// on any maru cell.
					bool errorFlag = true;
					bool secondErrorFlag = true;
					if (tmp == 0) {
						//１つでもまるがあったら、その数字をアクティブにしてフラグを落とす
						for (int l = 0; l < this.puzzleLoad.xLineMax; l++) {
							String strT = "tile_" + l + "_" + j;
							GameObject tileI = this.playMat.transform.Find (strT).gameObject;
							if (tileI.transform.Find ("maru").gameObject.activeSelf) {
								GameObject tileNormal = tileI.transform.Find ("normal").gameObject;
								//自動バツ付けがtrueで、normalがtrueの場合は処理しない
								if (this.configManager.getAutoBatsu () && tileNormal.activeSelf) {									
								} else {
									errorFlag = false;
									qTile.transform.Find ("num_" + tmp + "_check").gameObject.SetActive (false);
									qTile.transform.Find ("num_" + tmp).gameObject.SetActive (true);
									qTile.transform.Find ("batsu").gameObject.SetActive (false);
								}
							}
							if (tileI.transform.Find ("maru").gameObject.activeSelf) {
								secondErrorFlag = false;
							}
						}
						//自動バツ付けがオンなら行をバツで埋める
						if (this.configManager.getAutoBatsu () && errorFlag) {
							for (int l = 0; l < this.puzzleLoad.xLineMax; l++) {
								String strT = "tile_" + l + "_" + j;
								GameObject target = this.playMat.transform.Find (strT).gameObject;
								target.transform.Find ("normal").gameObject.SetActive(false);
								target.transform.Find ("maru").gameObject.SetActive(false);
								target.transform.Find ("batsu").gameObject.SetActive(true);
							}
							qTile.transform.Find ("num_" + tmp + "_check").gameObject.SetActive(true);
							qTile.transform.Find ("num_" + tmp).gameObject.SetActive(false);
							qTile.transform.Find ("batsu").gameObject.SetActive(true);
						}
						// When the row had no maru at all, the key tile is shown crossed even with
						// auto-batsu off. The flag was computed before the fill above changed any
						// cell.
						if (secondErrorFlag) {
							qTile.transform.Find ("num_" + tmp + "_check").gameObject.SetActive (true);
							qTile.transform.Find ("num_" + tmp).gameObject.SetActive (false);
							qTile.transform.Find ("batsu").gameObject.SetActive (true);
						}
					}
				}
			}
		}
		for (int j = 0; j < this.puzzleLoad.yLineMax; j++) {
			// Column xPos gets the same handling, with cells named tile_xPos_y.
			if (j == xPos) {
				for (int k = 0; k < this.puzzleLoad.yLineQuestionList [j].Count; k++) {
					String str = "qTile_top_" + j + "_" + k;
					GameObject qTile = this.colKeyMat.transform.Find (str).gameObject;
					int tmp = this.puzzleLoad.getTopQtileNum (j, k);
					bool errorFlag = true;
					bool secondErrorFlag = true;
					if (tmp == 0) {
						//１つでもまるがあったら、その数字をアクティブにしてフラグを落とす
						for (int l = 0; l < this.puzzleLoad.yLineMax; l++) {
							String strT = "tile_" + j + "_" + l;
							GameObject tileI = this.playMat.transform.Find (strT).gameObject;
							if (tileI.transform.Find ("maru").gameObject.activeSelf) {
								GameObject tileNormal = tileI.transform.Find ("normal").gameObject;
								if (this.configManager.getAutoBatsu () && tileNormal.activeSelf) {
								} else {
									errorFlag = false;
									qTile.transform.Find ("num_" + tmp + "_check").gameObject.SetActive (false);
									qTile.transform.Find ("num_" + tmp).gameObject.SetActive (true);
									qTile.transform.Find ("batsu").gameObject.SetActive (false);
								}
							}
							if (tileI.transform.Find ("maru").gameObject.activeSelf) {
								secondErrorFlag = false;
							}
						}
						//自動バツ付けがオンなら列をバツで埋める
						if (this.configManager.getAutoBatsu () && errorFlag) {
							for (int l = 0; l < this.puzzleLoad.yLineMax; l++) {
								String strT = "tile_" + j + "_" + l;
								GameObject target = this.playMat.transform.Find (strT).gameObject;
								target.transform.Find ("normal").gameObject.SetActive(false);
								target.transform.Find ("maru").gameObject.SetActive(false);
								target.transform.Find ("batsu").gameObject.SetActive(true);
							}
							qTile.transform.Find ("num_" + tmp + "_check").gameObject.SetActive(true);
							qTile.transform.Find ("num_" + tmp).gameObject.SetActive(false);
							qTile.transform.Find ("batsu").gameObject.SetActive(true);
						}
						if (secondErrorFlag) {
							qTile.transform.Find ("num_" + tmp + "_check").gameObject.SetActive (true);
							qTile.transform.Find ("num_" + tmp).gameObject.SetActive (false);
							qTile.transform.Find ("batsu").gameObject.SetActive (true);
						}
					}
				}
			}
		}
	}

}
