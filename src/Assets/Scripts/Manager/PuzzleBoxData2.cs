/*
 * Draws a random puzzle ID for a slot from master data, with normal and boss puzzles handled
 * separately. The constructor counts master entries per rate. Each gacha call then picks a step by
 * checking, for rising rate limits, how many puzzles are still neither set on a slot nor cleared.
 * It builds a pool of candidate IDs for the rates that step allows and draws one uniformly. The
 * chosen step is stored in a field that the pool builder reads, so the step must be set before the
 * pool is built. Helpers also join and split "id#stars" strings and log per-rate progress.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PuzzleBoxData2 : MonoBehaviour
{
	//マスターデータ
	private List<MasterData> masterData;

	//ガチャステップ(通常パズル)
	private int puzzleSelectStep;
	//ガチャステップ(ボスパズル)
	private int bossPuzzleSelectStep;

	//通常パズル全マスター
	private int[] allPuzzleCountRate = new int[12];
	//ボスパズル全マスター
	private int[] allBossPuzzleCountRate = new int[7];

	/// <summary>
	/// The counts are taken once here; entries added to the list later do not change the rate
	/// tables.
	/// </summary>
	public PuzzleBoxData2 (List<MasterData> masterData)
	{
		this.masterData = masterData;
		CountMasterData();
	}

	private void CountMasterData()
	{
		foreach (MasterData masterData in this.masterData) {
			if (masterData.puzzleType == PuzzleType.Boss) {
				allBossPuzzleCountRate [masterData.rate]++;
			} else {
				// Rates above 10 share the last bucket, so puzzles of rate 12 or 13 both add to
				// index 11.
				if (masterData.rate >= 11) {
					allPuzzleCountRate [11]++;
					continue;
				}
				allPuzzleCountRate [masterData.rate]++;
			}
		}

		Debug.Log ("Puzzle count rate 1=" +  allPuzzleCountRate[1] +
				   ", 2=" +  allPuzzleCountRate[2] +
				   ", 3=" +  allPuzzleCountRate[3] +
				   ", 4=" +  allPuzzleCountRate[4] +
				   ", 5=" + allPuzzleCountRate[5] +
				   ", 6=" + allPuzzleCountRate[6] +
				   ", 7=" + allPuzzleCountRate[7] +
				   ", 8=" + allPuzzleCountRate[8] +
				   ", 9=" + allPuzzleCountRate[9] +
				   ", 10=" + allPuzzleCountRate[10] +
				   ", 11=" + allPuzzleCountRate[11]
		);

		Debug.Log ("Boss Puzzle count rate 1=" +  allBossPuzzleCountRate[1] +
				   ", 2=" +  allBossPuzzleCountRate[2] +
				   ", 3=" +  allBossPuzzleCountRate[3] +
				   ", 4=" +  allBossPuzzleCountRate[4] +
				   ", 5=" + allBossPuzzleCountRate[5] +
				   ", 6=" + allBossPuzzleCountRate[6]
		);
	}

	public string GachaNormal (PlayerData player, SlotData selectedSlot, PuzzleClearData clearData)
	{
		// The step goes into a field rather than a parameter, because GetGachaBox reads it from
		// there.
		puzzleSelectStep = ChoicePuzzleSelectStep (player, selectedSlot, clearData);

		List<string> box = GetGachaBox (player, clearData);
		string puzzleId  = ExtractPuzzleId (box);

		String dbgStr = String.Format ("ガチャ結果: puzzleId = [{0}]", puzzleId);
		Debug.Log (dbgStr);

		return puzzleId;
	}

	//ボスパズルガチャ
	public string GachaBoss (PlayerData player, PuzzleClearData clearData)
	{
		bossPuzzleSelectStep = ChoiceBossPuzzleSelectStep (player, clearData);

		List<string> box = GetBossGachaBox (player, clearData);
		string puzzleId  = ExtractPuzzleId (box);

		return puzzleId;
	}

	/// <summary>
	/// Returns the first step whose condition is not yet met. All-complete gives 10 and tutorial
	/// gives 1. Otherwise each check covers rates 1 up to a limit with an allowed leftover, for
	/// example rates up to 5 with at most 3 open. Step numbers and rate limits do not line up: step
	/// 6 checks rates up to 7, and step 7 checks up to 8 with 8 open allowed.
	/// </summary>
	private int ChoicePuzzleSelectStep (PlayerData player, SlotData selectedSlot, PuzzleClearData clearData)
	{
		if (player.allCompleteFlag) {
			return (10);
		}

		if (player.tutorialFlag) {
			return (1);
		}

		//STEP2
		if (!CheckConditionFor (2, 0, player, clearData)) {
			return (2);
		}

		//STEP3
		if (!CheckConditionFor (3, 0, player, clearData)) {
			return (3);
		}

		//STEP4
		if (!CheckConditionFor (4, 0, player, clearData)) {
			return (4);
		}

		//STEP5
		if (!CheckConditionFor (5, 3, player, clearData)) {
			return (5);
		}

		//STEP6
		if (!CheckConditionFor (7, 0, player, clearData)) {
			return (6);
		}

		//STEP7
		if (!CheckConditionFor (8, 8, player, clearData)) {
			return (7);
		}

		//STEP8
		if (!CheckConditionFor (9, 0, player, clearData)) {
			return (8);
		}

		//STEP9
		return (9);
	}

	//ボスパズル用
	private int ChoiceBossPuzzleSelectStep (PlayerData player, PuzzleClearData clearData)
	{
		// The boss checks cover rates 1, then up to 3 and up to 4, each allowing 3 open puzzles,
		// then up to 5 with none allowed.
		if (player.allCompleteFlag) {
			return (6);
		}

		//STEP1
		if (!CheckConditionFor (1, 3, player, clearData, 1)) {
			return (1);
		}

		//STEP2
		if (!CheckConditionFor (3, 3, player, clearData, 1)) {
			return (2);
		}

		//STEP3
		if (!CheckConditionFor (4, 3, player, clearData, 1)) {
			return (3);
		}

		//STEP4
		if (!CheckConditionFor (5, 0, player, clearData, 1)) {
			return (4);
		}

		//STEP5
		return (5);
	}

	/// <summary>
	/// Sums master counts and set-or-cleared counts over rates 1..condRate and is true when at most
	/// condValue puzzles remain. Example: 10 normal puzzles of rates 1–5 with 8 set or cleared
	/// gives 10 - 8 = 2, which is at most 3, so the step-5 check passes. Mode 0 uses the normal
	/// table and mode 1 the boss table.
	/// </summary>
	private bool CheckConditionFor (int condRate, int condValue, PlayerData player, PuzzleClearData clearData, int mode = 0)
	{
		int setted = 0;
		int allCount = 0;

		for (int rate = 1; rate <= condRate; rate++) {
			setted += CountClearAndSelectedPuzzle (rate, player, clearData, mode);
			if (mode == 0) {
				allCount += allPuzzleCountRate [rate];
			} else if (mode == 1) {
				allCount += allBossPuzzleCountRate [rate];
			}
		}

		if (allCount - setted <= condValue) {
			return (true);
		}
		return (false);
	}

	/// <summary>
	/// Counts puzzles of exactly this rate, first among slots with setFlag and then in the clear
	/// list, filtered to normal (mode 0) or boss (mode 1). A puzzle that is both set and cleared
	/// adds one in each loop.
	/// </summary>
	private int CountClearAndSelectedPuzzle (int rate, PlayerData player, PuzzleClearData clearData, int mode = 0)
	{
		int value = 0;
		//選択済みパズルのカウント
		foreach (SlotData slot in player.SlotItems()) {
			//ボスパズルかどうか
			if (mode == 0 && slot.puzzleType == PuzzleType.Boss) {
				continue;
			} else if (mode == 1 && slot.puzzleType != PuzzleType.Boss) {
				continue;
			}

			if (slot.puzzleRate == rate && slot.setFlag) {
				value++;
			}
		}

		//クリア済みパズルのカウント
		foreach (Dictionary<string, string> info in clearData.getClearDataList()) {
			// Each clear entry's rate and type come from its master record, looked up by ID.
			MasterData master = MasterLoader.FindMasterDataByPuzzleId (masterData, info ["puzzleId"]);

			if (mode == 0 && master.puzzleType == PuzzleType.Boss) {
				continue;
			} else if (mode == 1 && master.puzzleType != PuzzleType.Boss) {
				continue;
			}

			// Rates are matched exactly here, so rates above 11 count only when asked for by their
			// own number, as GachaDebug does for 12 and 13.
			if (rate == master.rate) {
				value++;
			}
		}

		return(value);
	}

	/// <summary>
	/// Maps the stored step to the rates whose pool is offered. Steps 1–5 use their own rate, step
	/// 6 mixes rates 5–7, step 7 uses rate 8, step 8 mixes 8 and 9, step 9 uses 10, and step 10
	/// offers every normal puzzle not on a slot. Any other step value leaves the box empty.
	/// </summary>
	private List<string> GetGachaBox (PlayerData player, PuzzleClearData clearData)
	{
		List<string> puzzleBox = new List<string> ();
		switch (puzzleSelectStep) {
			case 1:
				puzzleBox = MakeGachaBox (1, player, clearData);
				break;
			case 2:
				puzzleBox = MakeGachaBox (2, player, clearData);
				break;
			case 3:
				puzzleBox = MakeGachaBox (3, player, clearData);
				break;
			case 4:
				puzzleBox = MakeGachaBox (4, player, clearData);
				break;
			case 5:
				puzzleBox = MakeGachaBox (5, player, clearData);
				break;
			case 6:
				puzzleBox = MakeGachaBox (5, player, clearData);
				puzzleBox.AddRange (MakeGachaBox (6, player, clearData));
				puzzleBox.AddRange (MakeGachaBox (7, player, clearData));
				break;
			case 7:
				puzzleBox = MakeGachaBox (8, player, clearData);
				break;
			case 8:
				puzzleBox = MakeGachaBox (8, player, clearData);
				puzzleBox.AddRange (MakeGachaBox (9, player, clearData));
				break;
			case 9:
				puzzleBox = MakeGachaBox (10, player, clearData);
				break;
			case 10:
				puzzleBox = MakeGachaBox (11, player, clearData, true);
				break;
		}
				
		return (puzzleBox);
	}

	/// <summary>
	/// Boss pools widen step by step: step 2 offers rates 1–3, step 3 adds 4 and step 4 adds 5.
	/// Step 5 uses rate 6 alone and step 6 uses every boss puzzle.
	/// </summary>
	private List<string> GetBossGachaBox (PlayerData player, PuzzleClearData clearData)
	{
		List<string> puzzleBox = new List<string> ();
		switch (bossPuzzleSelectStep) {
		case 1:
			puzzleBox = MakeBossGachaBox (1, clearData);
			break;
		case 2:
			puzzleBox = MakeBossGachaBox (1, clearData);
			puzzleBox.AddRange (MakeBossGachaBox (2, clearData));
			puzzleBox.AddRange (MakeBossGachaBox (3, clearData));
			break;
		case 3:
			puzzleBox = MakeBossGachaBox (1, clearData);
			puzzleBox.AddRange (MakeBossGachaBox (2, clearData));
			puzzleBox.AddRange (MakeBossGachaBox (3, clearData));
			puzzleBox.AddRange (MakeBossGachaBox (4, clearData));
			break;
		case 4:
			puzzleBox = MakeBossGachaBox (1, clearData);
			puzzleBox.AddRange (MakeBossGachaBox (2, clearData));
			puzzleBox.AddRange (MakeBossGachaBox (3, clearData));
			puzzleBox.AddRange (MakeBossGachaBox (4, clearData));
			puzzleBox.AddRange (MakeBossGachaBox (5, clearData));
			break;
		case 5:
			puzzleBox = MakeBossGachaBox (6, clearData);
			break;
		case 6:
			puzzleBox = MakeBossGachaBox (7, clearData, true);
			break;
		}

		return (puzzleBox);
	}

	/// <summary>
	/// Boss puzzles and IDs already set on a slot are dropped first. In free play everything left
	/// is kept, cleared or not; otherwise only uncleared puzzles of exactly this rate are kept.
	/// </summary>
	private List<string> MakeGachaBox (int rate, PlayerData player, PuzzleClearData clearData, bool freePlayFlag = false)
	{
		List<string> box = new List<string> ();
		foreach (MasterData master in masterData) {
			//ボスパズルは通常ガチャではとらない
			if (master.puzzleType == PuzzleType.Boss) {
				continue;
			}

			//選択済みパズルは取らない
			if (player.CheckSetOnSlot (master.puzzleId)) {
				continue;
			}

			//最終ステップの自由ふるまいステージの時
			if (freePlayFlag) {
				box.Add (master.puzzleId);
				continue;
			}

			if (master.rate == rate) {
				//クリア済みパズルは取らない
				if (clearData.CheckClear (master.puzzleId)) {
					continue;
				}
				box.Add (master.puzzleId);
			}
		}

		return (box);
	}

	/// <summary>
	/// 星数込みのパズルIDに変換する
	/// </summary>
	/// <returns>星数込みのパズルID</returns>
	/// <param name="puzzleId">パズルID</param>
	/// <param name="starNumber">星数</param>
	public string JoinStarNumberToPuzzleId (string puzzleId, int starNumber)
	{
		// For example, ID "p01" with 3 stars becomes "p01#3".
		return (puzzleId + "#" + (starNumber.ToString ()));
	}

	/// <summary>
	/// 星数込みのパズルIDから星数部分を分離する
	/// </summary>
	/// <returns>KeyValuePaieインスタンス[key = パズルID, value = 星数]</returns>
	/// <param name="starNumberJoinedPuzzleId">星数込みパズルID</param>
	public KeyValuePair<string, int> SplitStarNumberToPuzzleId (string starNumberJoinedPuzzleId)
	{
		string[] puzzleIdAndStarNumberArray = starNumberJoinedPuzzleId.Split ('#');
		// An ID that itself contains '#' splits into more than two parts and is rejected; a star
		// part that is not a number makes int.Parse throw.
		if (puzzleIdAndStarNumberArray.Length != 2) {
			throw new DPCLogicalException ("illegal parameter starNumberJoinedPuzzleId = " + starNumberJoinedPuzzleId);
		}

		return (new KeyValuePair<string, int> (puzzleIdAndStarNumberArray [0], int.Parse (puzzleIdAndStarNumberArray [1])));
	}

	/// <summary>
	/// Unlike the normal pool, this one does not leave out puzzles already set on a slot.
	/// </summary>
	private List<string> MakeBossGachaBox (int rate, PuzzleClearData clearData, bool freePlayFlag = false)
	{
		List<string> box = new List<string> ();
		foreach (MasterData master in masterData) {

			if (master.puzzleType == PuzzleType.Boss) {

				//最終ステップの自由ふるまいステージの時
				if (freePlayFlag) {
					box.Add (master.puzzleId);
					continue;
				}

				if (master.rate == rate) {					
					//クリア済みパズルは取らない
					if (clearData.CheckClear (master.puzzleId)) {
						continue;
					}

					box.Add (master.puzzleId);
				}
			}
		}

		return (box);
	}

	private string ExtractPuzzleId (List<string> box)
	{
		// The integer Range excludes its upper bound, so each index 0..Count-1 is equally likely;
		// an empty box makes the indexer throw.
		string puzzleId = box [UnityEngine.Random.Range (0, box.Count)];

		return (puzzleId);
	}

	/// <summary>
	/// Logs set-or-cleared over master count for each rate and returns the three log lines.
	/// </summary>
	public string[] GachaDebug (PlayerData player, PuzzleClearData clearData)
	{
		int setted1 = CountClearAndSelectedPuzzle (1, player, clearData);
		int setted2 = CountClearAndSelectedPuzzle (2, player, clearData);
		int setted3 = CountClearAndSelectedPuzzle (3, player, clearData);
		int setted4 = CountClearAndSelectedPuzzle (4, player, clearData);
		int setted5 = CountClearAndSelectedPuzzle (5, player, clearData);
		int setted6 = CountClearAndSelectedPuzzle (6, player, clearData);
		int setted7 = CountClearAndSelectedPuzzle (7, player, clearData);
		int setted8 = CountClearAndSelectedPuzzle (8, player, clearData);
		int setted9 = CountClearAndSelectedPuzzle (9, player, clearData);
		int setted10 = CountClearAndSelectedPuzzle (10, player, clearData);
		int setted11 = CountClearAndSelectedPuzzle (11, player, clearData);
		int setted12 = CountClearAndSelectedPuzzle (12, player, clearData);
		int setted13 = CountClearAndSelectedPuzzle (13, player, clearData);
		// Folds rates 12 and 13 into 11 to match the constructor's bucket; normal rates above 13
		// are not added here.
		setted11 += (setted12 + setted13);

		string message1;
		string message2;

		message1 = string.Format ("Gacha Normal r1={0}/{1}, r2={2}/{3}, r3={4}/{5}, r4={6}/{7}, r5={8}/{9}", 
			setted1, allPuzzleCountRate [1], setted2, allPuzzleCountRate [2], setted3, allPuzzleCountRate [3],
			setted4, allPuzzleCountRate [4], setted5, allPuzzleCountRate [5]);
		Debug.Log (message1);
		message2 = string.Format ("Gacha Normal r6={0}/{1}, r7={2}/{3}, r8={4}/{5}, r9={6}/{7}, r10={8}/{9}, r11={10}/{11}", 
			setted6, allPuzzleCountRate [6], setted7, allPuzzleCountRate [7], setted8, allPuzzleCountRate [8],
			setted9, allPuzzleCountRate [9], setted10, allPuzzleCountRate [10], setted11, allPuzzleCountRate [11]);
		Debug.Log (message2);

		int setted1B = CountClearAndSelectedPuzzle (1, player, clearData, 1);
		int setted2B = CountClearAndSelectedPuzzle (2, player, clearData, 1);
		int setted3B = CountClearAndSelectedPuzzle (3, player, clearData, 1);
		int setted4B = CountClearAndSelectedPuzzle (4, player, clearData, 1);
		int setted5B = CountClearAndSelectedPuzzle (5, player, clearData, 1);
		int setted6B = CountClearAndSelectedPuzzle (6, player, clearData, 1);

		string message3;
		message3 = string.Format ("Gacha Boss r1={0}/{1}, r2={2}/{3}, r3={4}/{5}, r4={6}/{7}, r5={8}/{9}, r6={10}/{11}", 
			setted1B, allBossPuzzleCountRate [1], setted2B, allBossPuzzleCountRate [2], setted3B, allBossPuzzleCountRate [3],
			setted4B, allBossPuzzleCountRate [4], setted5B, allBossPuzzleCountRate [5], setted6B, allBossPuzzleCountRate [6]);
		Debug.Log (message3);

		return (new string[]{ message1, message2, message3});
	}
}
