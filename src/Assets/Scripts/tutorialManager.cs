/*
 * Runs the step machine for the tutorial puzzle: seven explanation pages, a start popup, four
 * board-guide steps and an end state. checkTutorialStart must run before the rest, because it
 * finds the UI objects, fetches components if Start has not run yet and sets the first step.
 * showStep then shows the window, popup or guide for the current step and sets the back-key state.
 * Board steps advance when checkBoardStep, called from tutorialTouch or on mouse release in
 * LateUpdate, sees the step's goal met, and a solved board ends the tutorial from any board step.
 */
using UnityEngine;
using UnityEngine.UI;

//
// チュートリアル(twi_05_01)の進行を管理するクラス
// スクリプトオブジェクトに playGame, tileManager, multiTouch, backKeyManager などと一緒に付ける。
// 説明ウィンドウには tutorialFlick(フリックでページ送り)とボタン(タップで次へ: pushTutorialWin)が付き、
// ウィンドウとガイドのスキップボタンは pushTutorialWinSkip を呼ぶ(どちらもシーンのインスペクタで設定)。
//
// ステップ
//   0     : チュートリアルではない / 未開始
//   1〜7  : 説明ウィンドウ(UI.Tutorial/window)のページ。フリック・タップでめくる、スキップ可
//   40    : 「解いてみましょう」のYesポップアップ
//   41〜44: 盤面でのガイド(UI.Tutorial/guide)。tutorialTouch のたびに条件を見て進める
//   45    : 終了(クリア、またはガイドをスキップ)
//
public class tutorialManager : MonoBehaviour {

	private const int STEP_NONE = 0;
	private const int STEP_PAGE_FIRST = 1;
	private const int STEP_PAGE_LAST = 7;
	private const int STEP_START_POPUP = 40;	// 盤面ガイド開始のポップアップ
	private const int STEP_TAP = 41;			// ペンでマスをタップ
	private const int STEP_FILL = 42;			// ほかのマスを塗る(tile_1_1, tile_4_1 は tileManager がなぞり塗りを拒否)
	private const int STEP_BATSU = 43;			// ×を付ける
	private const int STEP_FINISH = 44;			// 残りを塗って完成
	private const int STEP_END = 45;

	// バックキーの状態(backKeyManager 参照)
	private const int BACKKEY_TUTORIAL_WINDOW = 3;
	private const int BACKKEY_TUTORIAL_GUIDE = 6;
	private const int BACKKEY_TUTORIAL_NEXT = 7;

	private DPCommon dpcommon;
	private tileManager tileManager;
	private backKeyManager backKeyManager;

	/// <summary>
	/// Only setTutorialFlag changes this; ending the tutorial changes the step but leaves the flag
	/// as it is.
	/// </summary>
	private bool tutorialFlag = false;
	private int tutorialStep = STEP_NONE;

	private GameObject windowObj;	// 説明ウィンドウ
	private GameObject guideObj;	// 盤面ガイド

	void Awake() {
		dpcommon = DPCommon.getInstance();
	}

	void Start() {
		tileManager = GetComponent<tileManager>();
		backKeyManager = GetComponent<backKeyManager>();
	}

	// ドラッグで塗った後は tutorialTouch が呼ばれないので、指を離したときにも判定する
	void LateUpdate() {
		// GetMouseButtonUp is true only in the frame of release, so each release checks the board
		// once.
		if(tutorialFlag && tutorialStep >= STEP_TAP && tutorialStep <= STEP_FINISH && Input.GetMouseButtonUp(0)) {
			checkBoardStep();
		}
	}

	public void setTutorialFlag(bool flag) {
		tutorialFlag = flag;
	}

	public bool getTutorialFlag() {
		return tutorialFlag;
	}

	public int getTutorialStep() {
		return tutorialStep;
	}

	// パズル読み込み後、盤面の初期化前に呼ばれる
	public void checkTutorialStart() {
		if(tileManager == null) {
			tileManager = GetComponent<tileManager>();
		}
		if(backKeyManager == null) {
			backKeyManager = GetComponent<backKeyManager>();
		}

		Transform tutorialUi = GameObject.Find("UI.Tutorial").transform;
		windowObj = tutorialUi.Find("window").gameObject;
		guideObj = tutorialUi.Find("guide").gameObject;

		if(tutorialFlag) {
			windowObj.transform.Find("button.skip/Text").GetComponent<Text>().text = MultiTextManager.GetText("tukey08");
			guideObj.transform.Find("button.skip/Text").GetComponent<Text>().text = MultiTextManager.GetText("tukey08");
			tutorialStep = STEP_PAGE_FIRST;
			showStep();
		} else {
			// With the flag false, every public step method returns early and both panels stay
			// hidden.
			tutorialStep = STEP_NONE;
			windowObj.SetActive(false);
			guideObj.SetActive(false);
		}
	}

	// 次のステップへ(フリック左、ページのタップ、ポップアップのYes、バックキー7、盤面の条件達成)
	public void nextStep() {
		if(!tutorialFlag) {
			return;
		}

		// Trace: page 7 goes to 40, popup 40 goes to guide 41, and guides advance up to 44; step
		// 44 ends only through a solved board or skip.
		if(tutorialStep >= STEP_PAGE_FIRST && tutorialStep < STEP_PAGE_LAST) {
			tutorialStep++;
		} else if(tutorialStep == STEP_PAGE_LAST) {
			tutorialStep = STEP_START_POPUP;
		} else if(tutorialStep >= STEP_START_POPUP && tutorialStep < STEP_FINISH) {
			tutorialStep++;
		} else {
			// 未開始、最後のガイド(クリアで終了)、終了後は何もしない
			return;
		}

		showStep();
	}

	// 前のページへ(フリック右)。最初のページで止まる
	public void backStep() {
		if(!tutorialFlag) {
			return;
		}

		if(tutorialStep > STEP_PAGE_FIRST && tutorialStep <= STEP_PAGE_LAST) {
			tutorialStep--;
			showStep();
		}
	}

	// スキップボタン、バックキー(3, 6)
	public void pushTutorialWinSkip() {
		if(!tutorialFlag) {
			return;
		}

		// At step 40, the popup, skip does nothing.
		if(tutorialStep >= STEP_PAGE_FIRST && tutorialStep <= STEP_PAGE_LAST) {
			// 説明ウィンドウを閉じて盤面へ
			soundManager.instance.Play("SE_CANCEL");
			tutorialStep = STEP_START_POPUP;
			showStep();
		} else if(tutorialStep >= STEP_TAP && tutorialStep <= STEP_FINISH) {
			// 盤面ガイドを終える(チュートリアルの制限はクリアまで続く)
			soundManager.instance.Play("SE_CANCEL");
			endTutorial();
		}
	}

	// マスをタップした後に multiTouch から呼ばれる
	public void tutorialTouch() {
		if(!tutorialFlag) {
			return;
		}
		if(tutorialStep >= STEP_TAP && tutorialStep <= STEP_FINISH) {
			checkBoardStep();
		}
	}

	// ステップに合わせて表示を切り替える
	private void showStep() {
		if(tutorialStep >= STEP_PAGE_FIRST && tutorialStep <= STEP_PAGE_LAST) {
			// 説明ウィンドウ
			windowObj.SetActive(true);
			guideObj.SetActive(false);
			// Page steps map directly to the keys tukey01 to tukey07 and show a page counter such
			// as 3/7.
			windowObj.transform.Find("text").GetComponent<Text>().text = MultiTextManager.GetText("tukey" + tutorialStep.ToString("D2"));
			windowObj.transform.Find("page").GetComponent<Text>().text = tutorialStep + "/" + STEP_PAGE_LAST;
			// The absober object stays on through the pages and the popup, and goes off only half
			// a second after step 41 is shown.
			tileManager.absoberObj.SetActive(true);
			backKeyManager.setBackKeyStatus(BACKKEY_TUTORIAL_WINDOW);

		} else if(tutorialStep == STEP_START_POPUP) {
			// 盤面ガイド開始のポップアップ(Yes か バックキーで nextStep)
			windowObj.SetActive(false);
			guideObj.SetActive(false);
			tileManager.absoberObj.SetActive(true);
			dpcommon.ShowPopupYes(
				MultiTextManager.GetText("tukey09"),false,new DPCommon.onClosePopupYes(nextStep),false
				,DPCommon.POPUP_POSITION_CENTER,DPCommon.POPUP_ALIGN_CENTER
			);
			backKeyManager.setBackKeyStatus(BACKKEY_TUTORIAL_NEXT);

		} else if(tutorialStep >= STEP_TAP && tutorialStep <= STEP_FINISH) {
			// 盤面ガイド
			windowObj.SetActive(false);
			guideObj.SetActive(true);
			// Guide text keys are the step minus 31: step 41 shows tukey10, 42 shows tukey11, 43
			// shows tukey12 and 44 shows tukey13.
			guideObj.transform.Find("text").GetComponent<Text>().text = MultiTextManager.GetText("tukey" + (tutorialStep - STEP_TAP + 10).ToString("D2"));
			if(tutorialStep == STEP_TAP) {
				// ポップアップを閉じたタップが盤面に届かないように少し待つ
				Invoke("delayOffAbsober", 0.5f);
			}
			backKeyManager.setBackKeyStatus(BACKKEY_TUTORIAL_GUIDE);
		}
	}

	// 盤面ガイドの達成条件を見る
	private void checkBoardStep() {
		// The solved check comes first, so finishing the board during any guide step jumps
		// straight to step 45.
		if(tileManager.checkAnswer()) {
			// クリア(結果画面と pgkey29 は playResult が出す)
			endTutorial();
			return;
		}

		bool clear = false;
		if(tutorialStep == STEP_TAP) {
			// Step 41 passes once any tile shows a maru; step 44 has no goal here and ends only
			// through the solved check above.
			clear = countTile("maru") >= 1;
		} else if(tutorialStep == STEP_FILL) {
			clear = checkFillExceptLast();
		} else if(tutorialStep == STEP_BATSU) {
			clear = countTile("batsu") >= 1;
		}

		if(clear) {
			nextStep();
		}
	}

	// ガイドを閉じて終了
	private void endTutorial() {
		// The back key returns to the normal play value 1, PlayGameCommon.
		tutorialStep = STEP_END;
		windowObj.SetActive(false);
		guideObj.SetActive(false);
		backKeyManager.setBackKeyStatus(BackKeyStatus.PlayGameCommon);
	}

	// ○(maru)か×(batsu)が付いているマスの数
	private int countTile(string mark) {
		int count = 0;
		for(int y=0;y<tileManager.tile_y_max;y++) {
			for(int x=0;x<tileManager.tile_x_max;x++) {
				// Tiles are looked up by the name tile_x_y; a missing tile or mark child would
				// throw.
				Transform tile = tileManager.playMat.transform.Find("tile_"+x+"_"+y);
				if(tile.Find(mark).gameObject.activeSelf) {
					count++;
				}
			}
		}
		return count;
	}

	// tile_1_1, tile_4_1 以外の答えのマスに○が付いたか
	private bool checkFillExceptLast() {
		for(int y=0;y<tileManager.tile_y_max;y++) {
			for(int x=0;x<tileManager.tile_x_max;x++) {
				string tileName = "tile_"+x+"_"+y;
				// These two cells are excluded, so step 42 can pass while they are still unfilled.
				if(tileName == "tile_1_1" || tileName == "tile_4_1") {
					continue;
				}
				// Only cells that judgeAnswerTile reports as 1 are required, so with no such cells
				// the method returns true.
				if(!tileManager.judgeAnswerTile(tileName,1)) {
					continue;
				}
				if(!tileManager.playMat.transform.Find(tileName).Find("maru").gameObject.activeSelf) {
					return false;
				}
			}
		}
		return true;
	}

	private void delayOffAbsober() {
		tileManager.absoberObj.SetActive(false);
	}

	// 説明ウィンドウのタップで次へ(フリックでのページ送りは tutorialFlick が nextStep / backStep を呼ぶ)
	public void pushTutorialWin() {
		if(tutorialFlag && tutorialStep >= STEP_PAGE_FIRST && tutorialStep <= STEP_PAGE_LAST) {
			// Page taps play SE_SELECT, while skips play SE_CANCEL.
			soundManager.instance.Play("SE_SELECT");
			nextStep();
		}
	}
}
