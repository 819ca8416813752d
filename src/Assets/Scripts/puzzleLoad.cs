/*
 * Loads one square nonogram answer from a Resources text asset and derives the run-length clues
 * for each row and column. puzzleLoader resets every public field first, then reads, validates and
 * converts the file. It fills the sizes, clue lists and answer rows and sets loadedFlag only on
 * full success; any failure logs an error and leaves the fields empty with loadedFlag false. The
 * debug helpers list the puzzle IDs from MasterLoader's data that have a problem file, and split
 * those IDs on underscores to build dropdown choices.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

// 盤面ロード
//
// Resources の問題ファイル(puzzle/problems/<puzzleId>)を読み込んで、
// 答えと行・列のカンマーク(数字ヒント)を作る。
//
// 問題ファイルの形式:
//   1行が盤面の1行(上から順)。1文字が1マス(左から順)で、'1' = 塗る、'0' = 塗らない。
//   行の数と文字数は同じ(正方形: 5, 10, 15 のどれか)。空行は読み飛ばす。
//   例(5x5):
//     01110
//     11011
//     ...
// カンマークは答えから作る: 塗るマスの連続数を左から右(行)・上から下(列)の順に並べ、
// 1マスも塗らないラインは 0 ひとつ。
public class puzzleLoad : MonoBehaviour {

	// 問題ファイルの置き場所(Resources 以下)
	public const string PROBLEM_PATH = "puzzle/problems/";

	// 1ラインに置けるカンマークの数(盤面のカンマーク欄は6つ)
	public const int QTILE_MAX = 6;

	// カンマークの数字の最大(num_0 ～ num_15 の画像がある)
	public const int QTILE_NUMBER_MAX = 15;

	// 読み込みが終わったかどうか(getloadedFlag() と同じ値)
	public bool loadedFlag = false;

	// 行(横のライン)の数・列(縦のライン)の数。盤面は正方形なので同じ値になる
	public int xLineMax = 0;
	public int yLineMax = 0;

	// 行ごとのカンマーク(左から右) [行][i]
	public List<List<int>> xLineQuestionList = new List<List<int>>();

	// 列ごとのカンマーク(上から下) [列][i]
	public List<List<int>> yLineQuestionList = new List<List<int>>();

	// 答え [行][0] が行の文字列('1' = 塗る、'0' = 塗らない)
	public List<string[]> LineAnswer = new List<string[]>();

	// 盤面ロード
	public void puzzleLoader(string path) {

		loadedFlag = false;
		xLineMax = 0;
		yLineMax = 0;
		xLineQuestionList = new List<List<int>>();
		yLineQuestionList = new List<List<int>>();
		LineAnswer = new List<string[]>();

		TextAsset problemFile = Resources.Load<TextAsset>(path);
		if(problemFile == null) {
			Debug.LogError("puzzleLoad: 問題ファイルがありません: " + path);
			return;
		}

		// 答えの行を集める
		List<string> rows = new List<string>();
		StringReader reader = new StringReader(problemFile.text);
		while(reader.Peek() > -1) {
			// Trim also removes the carriage return of Windows line endings and any spaces around
			// the digits.
			string line = reader.ReadLine().Trim();
			if(line.Length == 0) {
				continue;
			}
			rows.Add(line);
		}

		// 形式チェック
		int size = rows.Count;
		// The row count fixes the size, and each row must then have exactly that many characters.
		if(size != 5 && size != 10 && size != 15) {
			Debug.LogError("puzzleLoad: 盤面の大きさは 5, 10, 15 のどれかです: " + path + " " + size + "行");
			return;
		}
		for(int y=0;y<size;y++) {
			if(rows[y].Length != size) {
				Debug.LogError("puzzleLoad: 盤面が正方形ではありません: " + path + " " + (y+1) + "行目");
				return;
			}
			for(int x=0;x<size;x++) {
				char c = rows[y][x];
				if(c != '0' && c != '1') {
					Debug.LogError("puzzleLoad: 0と1以外の文字があります: " + path + " " + (y+1) + "行目");
					return;
				}
			}
		}

		// 行のカンマーク(左から右)
		List<List<int>> rowQuestion = new List<List<int>>();
		for(int y=0;y<size;y++) {
			rowQuestion.Add(makeQuestion(rows[y]));
		}

		// 列のカンマーク(上から下)
		List<List<int>> colQuestion = new List<List<int>>();
		for(int x=0;x<size;x++) {
			char[] col = new char[size];
			for(int y=0;y<size;y++) {
				col[y] = rows[y][x];
			}
			colQuestion.Add(makeQuestion(new string(col)));
		}

		// 盤面のカンマーク欄に収まるか
		if(!checkQuestion(rowQuestion, path, "行") || !checkQuestion(colQuestion, path, "列")) {
			return;
		}

		xLineMax = size;
		yLineMax = size;
		xLineQuestionList = rowQuestion;
		yLineQuestionList = colQuestion;
		for(int y=0;y<size;y++) {
			// Each answer row is wrapped in a one-element array, so a single cell is
			// LineAnswer[y][0][x].
			LineAnswer.Add(new string[] { rows[y] });
		}

		loadedFlag = true;
	}

	// ラインの答えからカンマークを作る(塗るマスの連続数、なければ0ひとつ)
	private List<int> makeQuestion(string line) {
		List<int> question = new List<int>();
		// Example: "0110111" gives [2, 3], "11111" gives [5] and "00000" gives [0], so every line
		// gets at least one clue.
		int count = 0;
		for(int i=0;i<line.Length;i++) {
			if(line[i] == '1') {
				count++;
			} else if(count > 0) {
				question.Add(count);
				count = 0;
			}
		}
		if(count > 0) {
			question.Add(count);
		}
		if(question.Count == 0) {
			question.Add(0);
		}
		return question;
	}

	// カンマークが欄に収まるかチェック
	private bool checkQuestion(List<List<int>> questionList, string path, string lineName) {
		for(int i=0;i<questionList.Count;i++) {
			if(questionList[i].Count > QTILE_MAX) {
				Debug.LogError("puzzleLoad: カンマークが" + QTILE_MAX + "個を超えています: " + path + " " + lineName + i);
				return false;
			}
			foreach(int num in questionList[i]) {
				if(num > QTILE_NUMBER_MAX) {
					Debug.LogError("puzzleLoad: カンマークが" + QTILE_NUMBER_MAX + "を超えています: " + path + " " + lineName + i);
					return false;
				}
			}
		}
		return true;
	}

	// 読み込みが終わったかどうか
	public bool getloadedFlag() {
		return loadedFlag;
	}

	// 行(左側)のカンマーク row行目の i番目
	public int getLeftQtileNum(int row, int i) {
		// row and i are list indices and must be in range; every loaded line holds at least one
		// clue, so index 0 always exists after a successful load.
		return xLineQuestionList[row][i];
	}

	// 列(上側)のカンマーク col列目の i番目
	public int getTopQtileNum(int col, int i) {
		return yLineQuestionList[col][i];
	}

	// ---- デバッグ用(debugDropdown) ----
	// パズルIDは <id>_<A>_<B> (例: twi_05_01)。マスターにあって問題ファイルのあるものから作る

	// 問題ファイルのあるパズルIDの一覧(マスターの順)
	private List<string> getExistPuzzleIdList() {
		List<string> ret = new List<string>();
		foreach(MasterData data in MasterLoader.getInstance().getMasterDataList(0, false)) {
			// MasterData can repeat a puzzleId; only the first occurrence is kept, so master order
			// is preserved.
			if(ret.Contains(data.puzzleId)) {
				continue;
			}
			// Each candidate costs a Resources.Load, and every debug list method rebuilds this
			// list on each call.
			if(Resources.Load<TextAsset>(PROBLEM_PATH + data.puzzleId) == null) {
				continue;
			}
			ret.Add(data.puzzleId);
		}
		return ret;
	}

	// パズルIDの part 番目(0: id, 1: A, 2: B)を重複なしで集める
	private string[] getPuzzleIdPartList(int part, bool sort) {
		List<string> ret = new List<string>();
		foreach(string puzzleId in getExistPuzzleIdList()) {
			string[] parts = puzzleId.Split('_');
			// IDs that do not split into exactly three parts are left out of these lists, although
			// getFileNameList still includes them.
			if(parts.Length != 3) {
				continue;
			}
			if(!ret.Contains(parts[part])) {
				ret.Add(parts[part]);
			}
		}
		if(sort) {
			// Ordinal order depends on zero-padded numbers: "05" sorts before "10", but an
			// unpadded "5" would sort after "15".
			ret.Sort(StringComparer.Ordinal);
		}
		return ret.ToArray();
	}

	// id 部分の一覧(twi, act, ...)
	public string[] getFileIdList() {
		return getPuzzleIdPartList(0, false);
	}

	// A 部分の一覧(01, 05, 10, 15)
	public string[] getFileNumAList() {
		return getPuzzleIdPartList(1, true);
	}

	// B 部分の一覧(01, 02, ...)
	public string[] getFileNumBList() {
		return getPuzzleIdPartList(2, true);
	}

	// 問題ファイルの一覧(Resources のパス、ファイル名がパズルID)
	public string[] getFileNameList() {
		List<string> ret = new List<string>();
		foreach(string puzzleId in getExistPuzzleIdList()) {
			ret.Add(PROBLEM_PATH + puzzleId);
		}
		return ret.ToArray();
	}
}
