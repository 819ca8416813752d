/*
 * Runs a grid puzzle board whose rows and columns carry lists of clue numbers. It builds tile
 * objects named "tile_x_y" under playMat and clue slot objects under rowKeyMat and colKeyMat, and
 * finds them again by name. A tile's state is simply which of its "normal", "maru" or "batsu"
 * children is active. During a drag, movePointer frames a run of tiles. On release, frameHitTile
 * applies the current gameBtn mode to the framed tiles, resets the clue marks of the touched
 * lines, records used numbers, auto-fills crosses and checks hit lines. The board is encoded as
 * one string per row of '3' (blank), '1' (circle) and '0' (cross); the undo list, the PlayerPrefs
 * save and load, and doUndo/doRedo all share this encoding. Start must look up the sibling
 * components before initBasic builds the board from puzzleLoad's sizes and clue lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Expects puzzleLoad, usedNumberKeyManager, playerPointTile, kakudaiBtn, tutorialManager,
/// configManager, hintManager, backKeyManager and pauseManager on the same GameObject, because
/// Start fetches each of them with GetComponent.
/// </summary>
public class tileManager : MonoBehaviour {

	// タイルの状態(undo・セーブの文字列と同じ値: 0=×, 1=○, 3=空白)
	public enum state { batsu = 0, maru = 1, normal = 3 }

	/// <summary>
	/// Filled in Awake from DPCommon.getInstance. Awake runs before Start, so the reference is
	/// already set when Start calls initialize on it.
	/// </summary>
	private DPCommon dpcommon;

	public debugText debugTextObj;

	public GameObject tilePrefab;		// マンマークタイル
	public GameObject qTilePrefab;		// カンマークタイル
	public GameObject countGuidePrefab;	// 答え合わせ
	public GameObject hitLinePrefab;	// ラインヒット
	public GameObject yosePrefab;		// 寄せヒント

	public GameObject playMat;			// マンマークタイルを格納箱の親
	public GameObject rowKeyMat;		// カンマークタイルを格納箱の親
	public GameObject colKeyMat;		// カンマークタイルを格納箱の親
	public GameObject gameBtnObj;		// オモチャ箱のボタン
	public GameObject fenceLineObj0;	// 問題盤を囲む壁
	public GameObject fenceLineObj1;	// 問題盤を囲む壁
	public GameObject fenceLineObj2;	// 問題盤を囲む壁
	public GameObject fenceLineObj3;	// 問題盤を囲む壁
	public GameObject countANumber;		// 何マス塗ったか

	public Sprite answerMaruSprite;		// マルのスプライト差し替え用
	public Sprite answerBatsuSprite;	// バツのスプライト差し替え用
	public Sprite tileBg2Sprite;		// マンマークタイルの青色ベースに差し替え用
	public Sprite tileBatsu2Sprite;		// バツてんに丸をする格子模様よう
	public Sprite answerQTileBgSprite;	// 答えあわせようの数字オブジェクト差し替え用

	/// <summary>
	/// Switched on together with each support popup that initBasic opens, and switched off half a
	/// second after the popup's Yes callback through pushPopupYes and delayOffAbsober.
	/// </summary>
	public GameObject absoberObj;

	/// <summary>
	/// Scratch reference reused by initTile and changeQTileBg to swap sprites; it carries no
	/// meaning between calls.
	/// </summary>
	private SpriteRenderer tileRenderer;	// タイルレンダー差し替え用

	/// <summary>
	/// These five fields are static, so every tileManager instance shares them. hitTile and
	/// dragHitTile refill them with the children of the tile just hit, and changeTile acts on
	/// whatever tile they last pointed at.
	/// </summary>
	static GameObject normalObj;		// マウスオーバータイルのオブジェクト
	static GameObject maruObj;			// マウスオーバータイルのオブジェクト
	static GameObject batsuObj;			// マウスオーバータイルのオブジェクト
	static GameObject frameOnObj;		// マウスオーバータイルのオブジェクト
	static GameObject frameOffObj;		// マウスオーバータイルのオブジェクト

	public int tile_x_max;				// 横マス数
	public int tile_y_max;				// 縦マス数
	public int qTile_depth_max;			// カンマーク格納数

	/// <summary>
	/// Read only by fillTileBatsu; when it is false, completed clue lines never auto-fill their
	/// blank tiles with crosses.
	/// </summary>
	public bool autoBatsuFlag;			// 自動でバツてんをするかのフラグ

	/// <summary>
	/// Static holder for the tile whose "pointer" child is showing during a drag. movePointer sets
	/// it and plays SE_DRAG when it goes from null to a tile or moves to a new tile; deletePointer
	/// hides the pointer and resets it to null.
	/// </summary>
	static GameObject lastPointrtObj;

	/// <summary>
	/// Number of steps back from the newest undo entry. The board on screen is undoList[Count - 1 -
	/// undoPos], so 0 means the newest entry is shown and nothing can be redone.
	/// </summary>
	private int undoPos;				// Undoする位置
	/// <summary>
	/// Set by every method that edits tiles. addUndoList ignores non-forced calls while it is false
	/// and clears it again after storing a snapshot.
	/// </summary>
	private bool isHitTile;				// 何か変化したか
	/// <summary>
	/// True from setCountGuideMode until stopCountGuideMode; the stop method skips all of its work
	/// while this is false.
	/// </summary>
	private bool countGuideMode;		// 遷移勧誘が働いているか
	/// <summary>
	/// Seconds of fade still to run. initPuzzleFadeOut sets it, and doPuzzleFadeOut lowers it by
	/// the frame time on each call.
	/// </summary>
	private float currentFadeTime;		// フェードアウト時間

	/// <summary>
	/// Board snapshots from createUndoData, oldest first; each entry holds one '3'/'1'/'0' string
	/// per row.
	/// </summary>
	List<List<string>> undoList = new List<List<string>>();		// アンドゥを格納するリスト
	/// <summary>
	/// addUndoList removes the oldest entry once the list reaches MAX_UNDO + 1 entries, so at most
	/// 255 snapshots stay stored.
	/// </summary>
	private int MAX_UNDO = 255;									// アンドゥ最大数

	/// <summary>
	/// -1 means no row guides are shown. getYTileName compares the newly found row with this value
	/// and clears every guide when the row changes.
	/// </summary>
	private int showLeftYoseLine = -1;		// 寄せを表示している行
	private int showTopYoseLine = -1;		// 寄せを表示している列
	/// <summary>
	/// Empty until movePointer sees the first clearly horizontal ("yoko") or vertical ("tate")
	/// movement. frameHitTile empties it on release, so one drag keeps one direction from start to
	/// end.
	/// </summary>
	private string slideDir = string.Empty;	// ドラッグの方向
	/// <summary>
	/// Length of the whole fade in seconds; doPuzzleFadeOut divides the remaining time by it to get
	/// the alpha.
	/// </summary>
	private float puzzleFadeTime = 3f;		// フェードアウトにかける時間

	// デバッグ用の答えデータ
	private int[,] answerTileArr;

	private puzzleLoad puzzleLoad;
	private usedNumberKeyManager usedNumberKeyManager;
	private playerPointTile playerPointTile;
	private kakudaiBtn kakudaiBtn;
	private tutorialManager tutorialManager;
	private previewManager previewManager;

	private PuzzleData puzzleData;
	private configManager configManager;
	private gameBtn gameBtn;
	private PuzzleClock puzzleClock;
	private hintManager hintManager;
	private backKeyManager backKeyManager;
	private pauseManager pauseManager;

	/// <summary>
	/// Looked up in Start under UI.PuzzleFooter/undo_redo. addUndoList, doUndo and doRedo switch
	/// these buttons' interactable flags to match the position in undoList.
	/// </summary>
	Button undoBtn;
	Button redoBtn;

	// パズル開始時の基本処理
	void Start () {

		// Collaborators come from two places. Most are components on this GameObject; the rest are
		// reached through fixed hierarchy names under UI.PuzzleFooter, UI.PuzzleHeader and
		// preview, so renaming those scene objects makes Start throw on the lookup.
		dpcommon.initialize(true);

		puzzleLoad = GetComponent<puzzleLoad>();
		usedNumberKeyManager = GetComponent<usedNumberKeyManager>();
		playerPointTile = GetComponent<playerPointTile>();
		kakudaiBtn = GetComponent<kakudaiBtn>();
		tutorialManager = GetComponent<tutorialManager>();
		previewManager = GameObject.Find("preview").GetComponent<previewManager>();
		puzzleData = DataManager.getPuzzleData(true);
		configManager = GetComponent<configManager>();
		gameBtn = GameObject.Find("UI.PuzzleFooter").transform.Find("tool").transform.Find("Button_maru").gameObject.transform.GetComponent<gameBtn>();
		puzzleClock = GameObject.Find("UI.PuzzleHeader").transform.Find("UI.Count").gameObject.transform.GetComponent<PuzzleClock>();
		hintManager = GetComponent<hintManager>();
		backKeyManager = GetComponent<backKeyManager>();
		pauseManager = GetComponent<pauseManager>();
		undoBtn = GameObject.Find("UI.PuzzleFooter").transform.Find("undo_redo").Find("Button_undo").GetComponent<Button>();
		redoBtn = GameObject.Find("UI.PuzzleFooter").transform.Find("undo_redo").Find("Button_redo").GetComponent<Button>();

		// Both buttons start disabled, because undo only becomes possible once addUndoList holds
		// at least two snapshots.
		undoBtn.interactable = false;
		redoBtn.interactable = false;

	}

	/// <summary>
	/// Fetches the DPCommon singleton early so that Start can use it; Awake runs before Start.
	/// </summary>
	void Awake() {
		dpcommon = DPCommon.getInstance();
	}

	// 土台となる処理
	public void initBasic() {

		// Copies the board size from puzzleLoad. Every later step reads these values, and initTile
		// must come first because the clue slots and hit lines are positioned from tiles that it
		// creates.
		tile_x_max = puzzleLoad.xLineMax;
		tile_y_max = puzzleLoad.yLineMax;
		// Each line of clues gets six slots. setPuzzleQTile also counts empty slots as 6 minus the
		// number of clues, so both places must agree.
		qTile_depth_max = 6;

		initTile(tile_x_max,tile_y_max);

		// Hit-line permission flags, filled by setLineEffectFlag and read by checkHitline.
		tateLineEffectOk = new bool[puzzleLoad.xLineMax];
		yokoLineEffectOk = new bool[puzzleLoad.yLineMax];

		string str_0_0 = "tile_0_0";
		GameObject tile_0_0 = colKeyMat.transform.gameObject;

		// カンマークタイルを初期化
		initQTileTop(tile_x_max,qTile_depth_max);
		// The arguments are given in (depth, lines) order, so six slots are made for each of
		// tile_x_max rows. setPuzzleQTile must then write the clue numbers before loadPlayGameData
		// restores the player's crosses, because setQTileNumber switches every slot's batsu child
		// off.
		initQTileLeft(qTile_depth_max,tile_x_max);

		// カンマークタイルに値を入れていく
		setPuzzleQTile();

		// プレイ途中データがあったら入れる
		loadPlayGameData();

		// おすすめパズル用
		previewManager.initPreviewManager(puzzleData.puzzleId,"normal");

		// UI
		if(dpcommon.dpcLanguage.Equals("Japanese")) {
		} else {
			// For any language other than Japanese, the header recommendation button gets an
			// English sprite loaded from Resources.
			GameObject.Find("UI.PuzzleHeader").transform.Find("button.osusume").Find("image").gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("Home/Texture/osusume01_en");
		}

		// 土台の用意ができたので表示完了
		addUndoList(createUndoData(),true);

		// 遷移勧誘
		initCountGuideMode();

		// ヒットライン処理
		initHitline();

		// x2ボタンの初期化
		kakudaiBtn.setShowBtn(puzzleLoad.xLineMax);
		// These calls pass puzzleLoad.xLineMax, the board width, so the enlarge button, the play
		// mat and the clue number sizes are chosen from the width alone.
		kakudaiBtn.initKakudaiBtnQtile();

		// 2倍ボタン時に使う2倍の大きさで、プレイマットを調整
		kakudaiBtn.adjustPlayMatSize(puzzleLoad.xLineMax);

		// 2倍ボタン時に使う2倍の大きさで、答えあわせのQタイル数字を調整
		kakudaiBtn.chengeQTileNumberSize(puzzleLoad.xLineMax);

		// プレイヤーの最後にドラッグしたタイルを記録しておくようのタイルを初期化
		playerPointTile.initPlayerPointTile(puzzleLoad.xLineMax);

		// デバッグ用の答えデータを作る
		setAnswerData();

		// 使用設定を初期化
		configManager.initConfig();

		// あまっている数字を詰めておく
		usedNumberKeyManager.fillQTileZero();

		// カウントをどっちに置くか
		if(configManager.getTimer() == true) {
			// The timer setting decides whether UI.Count is placed last or first among its
			// siblings in UI.PuzzleHeader.
			GameObject.Find("UI.PuzzleHeader").transform.Find("UI.Count").gameObject.transform.SetAsLastSibling();
		} else {
			GameObject.Find("UI.PuzzleHeader").transform.Find("UI.Count").gameObject.transform.SetAsFirstSibling();
		}

		// タッチの操作性(指を離すときのフラグが違う)
		if(configManager.getFingerControl() == true) {

		} else {

			// 通常プレイ時はスタートはマルにしておく
			if(tutorialManager.getTutorialFlag() == false) {
				gameBtn.changeTool();
			}
		}

		// 範囲外にドラッグしたときの補正
		if(tutorialManager.getTutorialFlag() == false) {
			// Outside the tutorial, rayCast is enabled and the back key is set to the common
			// in-game status; in the tutorial both are left as they were.
			rayCast.setWorkingFlag(true);
			backKeyManager.setBackKeyStatus(BackKeyStatus.PlayGameCommon);
		} else {
		}

		// チュートリアル時
		if(tutorialManager.getTutorialFlag()) {
			gameBtn.setDefaultBtnType();
		}

		// タイマー
		puzzleClock.Init(puzzleData.puzzleId,"GAME_TIME_",true);
		// The clock is keyed by this puzzle's id with the "GAME_TIME_" prefix and starts counting
		// at once.
		puzzleClock.TimerStart();

		// ヒント
		hintManager.initHint();

		// チュートリアル終わっていたらサポーター
		if(tutorialManager.getTutorialFlag() == false) {
			// One start counter per board width is kept in PlayerPrefs. It is raised once per
			// non-tutorial start of that width and capped at 100, so the popup chain below only
			// fires on the first few starts. For example, the fifth start of a 5-wide board stores
			// 5, which matches no branch.
			int nupVal5 = PlayerPrefs.GetInt("SAVE_PLAYSUPPORTPOPUP_5",0);
			int nupVal10 = PlayerPrefs.GetInt("SAVE_PLAYSUPPORTPOPUP_10",0);
			int nupVal15 = PlayerPrefs.GetInt("SAVE_PLAYSUPPORTPOPUP_15",0);

			// 5だった場合
			if(tile_x_max == 5) {
				nupVal5++;
				if(nupVal5 >= 100) {
					nupVal5 = 100;
				}
				PlayerPrefs.SetInt("SAVE_PLAYSUPPORTPOPUP_5",nupVal5);
				PlayerPrefs.Save();
			} else if(tile_x_max == 10) { // 10だった場合
				nupVal10++;
				if(nupVal10 >= 100) {
					nupVal10 = 100;
				}
				PlayerPrefs.SetInt("SAVE_PLAYSUPPORTPOPUP_10",nupVal10);
				PlayerPrefs.Save();
			} else if(tile_x_max == 15) { // 15だった場合
				nupVal15++;
				if(nupVal15 >= 100) {
					nupVal15 = 100;
				}
				PlayerPrefs.SetInt("SAVE_PLAYSUPPORTPOPUP_15",nupVal15);
				PlayerPrefs.Save();
			}

			// At most one popup opens per start: on starts one to four of 5-wide boards, one and
			// two of 10-wide boards, and one and two of 15-wide boards. Each popup also sets
			// back-key status 11 and shows absoberObj until pushPopupYes hides it.
			if (nupVal5 == 1 && puzzleLoad.xLineMax == 5) {
				dpcommon.ShowPopupYes(
					MultiTextManager.GetText("pgkey40"),false,new DPCommon.onClosePopupYes(pushPopupYes),false
					,DPCommon.POPUP_POSITION_CENTER,DPCommon.POPUP_ALIGN_CENTER
				);
				backKeyManager.setBackKeyStatus(11);
				absoberObj.SetActive(true);
			} else if (nupVal5 == 2 && puzzleLoad.xLineMax == 5) {
				dpcommon.ShowPopupYes(
					MultiTextManager.GetText("pgkey41"),false,new DPCommon.onClosePopupYes(pushPopupYes),false
					,DPCommon.POPUP_POSITION_CENTER,DPCommon.POPUP_ALIGN_CENTER
				);
				absoberObj.SetActive(true);
				backKeyManager.setBackKeyStatus(11);
			} else if (nupVal5 == 3 && puzzleLoad.xLineMax == 5) {
				dpcommon.ShowPopupYes(
					MultiTextManager.GetText("pgkey42"),false,new DPCommon.onClosePopupYes(pushPopupYes),false
					,DPCommon.POPUP_POSITION_CENTER,DPCommon.POPUP_ALIGN_CENTER
				);
				absoberObj.SetActive(true);
				backKeyManager.setBackKeyStatus(11);
			} else if (nupVal5 == 4 && puzzleLoad.xLineMax == 5) {
				dpcommon.ShowPopupYes(
					MultiTextManager.GetText("pgkey43"),false,new DPCommon.onClosePopupYes(pushPopupYes),false
					,DPCommon.POPUP_POSITION_CENTER,DPCommon.POPUP_ALIGN_CENTER
				);
				absoberObj.SetActive(true);
				backKeyManager.setBackKeyStatus(11);
			} else if (nupVal10 == 1 && puzzleLoad.xLineMax == 10) {
				dpcommon.ShowPopupYes(
					MultiTextManager.GetText("pgkey44"),false,new DPCommon.onClosePopupYes(pushPopupYes),false
					,DPCommon.POPUP_POSITION_CENTER,DPCommon.POPUP_ALIGN_CENTER
				);
				absoberObj.SetActive(true);
				backKeyManager.setBackKeyStatus(11);
			} else if (nupVal10 == 2 && puzzleLoad.xLineMax == 10) {
				dpcommon.ShowPopupYes(
					MultiTextManager.GetText("pgkey42"),false,new DPCommon.onClosePopupYes(pushPopupYes),false
					,DPCommon.POPUP_POSITION_CENTER,DPCommon.POPUP_ALIGN_CENTER
				);
				absoberObj.SetActive(true);
				backKeyManager.setBackKeyStatus(11);
			} else if (nupVal15 == 1 && puzzleLoad.xLineMax == 15) {
				dpcommon.ShowPopupYes(
					MultiTextManager.GetText("pgkey45"),false,new DPCommon.onClosePopupYes(pushPopupYes),false
					,DPCommon.POPUP_POSITION_CENTER,DPCommon.POPUP_ALIGN_CENTER
				);
				absoberObj.SetActive(true);
				backKeyManager.setBackKeyStatus(11);
			} else if (nupVal15 == 2 && puzzleLoad.xLineMax == 15) {
				dpcommon.ShowPopupYes(
					MultiTextManager.GetText("pgkey46"),false,new DPCommon.onClosePopupYes(pushPopupYes),false
					,DPCommon.POPUP_POSITION_CENTER,DPCommon.POPUP_ALIGN_CENTER
				);
				absoberObj.SetActive(true);
				backKeyManager.setBackKeyStatus(11);
			}
		}

		// When the stored player data still has its tutorial flag set, the pause button is hidden.
		PlayerData playerData = DataManager.getPlayerData(true);
		if(playerData.tutorialFlag == true) {
			pauseManager.showPauseBtn(false);
		}

        MasterLoader loader = MasterLoader.getInstance();
        MasterData masterData = loader.GetMasterDataByPuzzleId(puzzleData.puzzleId);
        // Boss and MidBoss puzzles share the BG_BOSS_01 track; every other puzzle type plays
        // BG_NORMAL_01.
        if (masterData.puzzleType == PuzzleType.Boss) {
			soundManager.instance.Play("BG_BOSS_01");
		} else if (masterData.puzzleType == PuzzleType.MidBoss) {
			soundManager.instance.Play("BG_BOSS_01");
		} else {
			soundManager.instance.Play("BG_NORMAL_01");
		}
	}

	// タイルにマンマークを生成
	public void initTile(int count_x,int count_y) {

		// Creates count_x × count_y tiles named "tile_x_y". The rest of the class has no other
		// index than these names, so the format must not change.
		for(int y=0;y<count_y;y++) {
			for(int x=0;x<count_x;x++) {

				Vector2 pos = new Vector2(0.0f,0.0f);
				GameObject tileObj = Instantiate (tilePrefab,pos,Quaternion.identity);
				tileObj.transform.parent = playMat.transform;
				tileObj.name = "tile_"+x+"_"+y;

				// Each new tile starts blank, with only "normal" and "frame_off" active.
				tileObj.transform.Find("maru").gameObject.SetActive(false);
				tileObj.transform.Find("batsu").gameObject.SetActive(false);
				tileObj.transform.Find("frame_on").gameObject.SetActive(false);
				tileObj.transform.Find("frame_off").gameObject.SetActive(true);
				tileObj.transform.Find("pointer").gameObject.SetActive(false);

				// 乗り換え案内へようマルを無効化
				tileObj.transform.Find("maru1").gameObject.SetActive(false);

				// The size of the "normal" sprite is the grid pitch. The offset always centres a
				// 15-cell span, so smaller boards start from the same top-left corner as a 15-wide
				// one. With a pitch of 1, tile_0_0 lands at local (-7.0, 8.0) and tile_1_1 at
				// (-6.0, 7.0).
				float rx = tileObj.transform.Find("normal").gameObject.GetComponent<SpriteRenderer>().bounds.size.x;
				float ry = tileObj.transform.Find("normal").gameObject.GetComponent<SpriteRenderer>().bounds.size.y;


				// タイルを等間隔に配置していく
				tileObj.transform.localPosition = new Vector2(-(rx*15)/2 + rx*x + rx/2
                                                              , (ry*15)/2 - ry*y + ry/2);

				// 交互に別の色を入れる
				if(x % 2 == 0) {
					// Even-numbered columns get the alternate background and cross sprites, which
					// gives the board stripes by column.
					tileRenderer = tileObj.transform.Find("normal").gameObject.GetComponent<SpriteRenderer>();
					tileRenderer.sprite = tileBg2Sprite;

					tileRenderer = tileObj.transform.Find("batsu").gameObject.GetComponent<SpriteRenderer>();
					tileRenderer.sprite = tileBatsu2Sprite;
				}
			}
		}
	}

    // タイルにレイキャストで当たったとき
    // クリックだったらスプライトを差し替えたり、ドラッグだったり
    public void hitTile(RaycastHit2D hitTile) {

		// 何か変化があったので、次に書き込み出来るように準備
		isHitTile = true;

		// 当たったオブジェクトの全情報を変数に格納しておく
		normalObj = hitTile.transform.Find("normal").gameObject;
		// The children are kept in the static fields so that changeTile can act on this same tile
		// later.
		maruObj = hitTile.transform.Find("maru").gameObject;
		batsuObj = hitTile.transform.Find("batsu").gameObject;
		frameOnObj = hitTile.transform.Find("frame_on").gameObject;
		frameOffObj = hitTile.transform.Find("frame_off").gameObject;

		// まるボタンが押されてる状況で触った
		string seKey = string.Empty;
		// Mode 1 turns a blank or crossed tile into a circle, mode 2 turns any tile into a cross,
		// and mode 3 returns it to blank. setLineEffectFlag is only called when a circle appears
		// or disappears, since only those changes can allow a hit line.
		int number = gameBtnObj.GetComponent<gameBtn>().getMode();
		if(number == 1) {
			seKey = "SE_PAINT";
			// マウスオーバーした予定のタイルが真っ白だったら
			if(normalObj.activeSelf == true) {
				normalObj.SetActive(false);
				maruObj.SetActive(true);
				setLineEffectFlag(hitTile.collider.name);
			} else {
				// 既にマルを書いてあったら何もしない
				if(maruObj.activeSelf == true) {

				} else {
					// バツが書いてあったらマルを書く
					if(batsuObj.activeSelf == true) {
						batsuObj.SetActive(false);
						maruObj.SetActive(true);
						setLineEffectFlag(hitTile.collider.name);
					}
				}
			}
		} else if(number == 2) {
			// バツボタンが押されてる状況で触った
			seKey = "SE_XMARK";
			// マウスオーバーした予定のタイルが真っ白だったら
			if(normalObj.activeSelf == true) {
				batsuObj.SetActive(true);
				normalObj.SetActive(false);
			} else if(maruObj.activeSelf == true) {
				batsuObj.SetActive(true);
				maruObj.SetActive(false);
				setLineEffectFlag(hitTile.collider.name);
			} else if(batsuObj.activeSelf == true) {
			}
		} else if(number == 3) {
			// 消しゴムボタンが押されてる状況で触った
			seKey = "SE_ERASE";
			// 真っ白だったら待機
			if(normalObj.activeSelf == true) {

			} else if(maruObj.activeSelf == true) {
				maruObj.SetActive(false);
				normalObj.SetActive(true);
				setLineEffectFlag(hitTile.collider.name);
			} else if(batsuObj.activeSelf == true) {
				batsuObj.SetActive(false);
				normalObj.SetActive(true);
			}
		}

		// The sound for the mode plays even when the tile did not change; for any other mode value
		// the key stays empty.
		int seChannel = USnd.AudioManager.Play(seKey,-1f);

	}

	// ドラッグ用(デバッグ用)
	void changeTile() {
		// Acts on the tile most recently stored by hitTile or dragHitTile. In mode 2 it cycles
		// blank to cross, circle to cross and cross back to blank, so repeated calls toggle the
		// cross.
		int number = gameBtnObj.GetComponent<gameBtn>().getMode();
		if(number == 1) {
			if(normalObj.activeSelf == true) {
				normalObj.SetActive(false);
				maruObj.SetActive(true);
			} else {
				if(maruObj.activeSelf == true) {

				} else {
					if(batsuObj.activeSelf == true) {
						normalObj.SetActive(false);
						maruObj.SetActive(true);
					}
				}
			}
		} else if(number == 2) {
			if(normalObj.activeSelf == true) {
				batsuObj.SetActive(true);
				normalObj.SetActive(false);
			} else if(maruObj.activeSelf == true) {
				batsuObj.SetActive(true);
				maruObj.SetActive(false);
			} else if(batsuObj.activeSelf == true) {
				normalObj.SetActive(true);
				batsuObj.SetActive(false);
			}
		}
	}

	// タイルにレイキャストで当たったとき
	// クリックだったらスプライトを差し替えたり、ドラッグだったり
	public void dragHitTile(RaycastHit2D hitTile,bool showing = true) {

		// 何か変化があったので、次に書き込み出来るように準備
		isHitTile = true;

		// 当たったオブジェクトの全情報を変数に格納しておく
		normalObj = hitTile.transform.Find("normal").gameObject;
		maruObj = hitTile.transform.Find("maru").gameObject;
		batsuObj = hitTile.transform.Find("batsu").gameObject;
		frameOnObj = hitTile.transform.Find("frame_on").gameObject;
		frameOffObj = hitTile.transform.Find("frame_off").gameObject;

		// 枠線を表示させる
		if(showing == true) {
			// Only the frame_on marker changes here. The framed tiles receive their new content
			// together in frameHitTile when the drag ends.
			if(frameOnObj.activeSelf == false) {
				frameOnObj.SetActive(true);
			}
		} else {
			// 枠線を消す処理
			if(frameOnObj.activeSelf == true) {
				frameOnObj.SetActive(false);
			}
		}
	}

	// ドラッグで触れたタイル(枠表示が付いてるタイル)が、マウスアップをしたときに何段階かに分けて処理実行スクリプト
	public void frameHitTile(int count_x,int count_y) {

		// 何か変化があったので、次に書き込み出来るように準備
		isHitTile = true;

		// Records the last mode actually applied, 1 to 3, so that a single sound can be chosen
		// once after both passes.
		int setNumber = 0;

		float rx;
		float ry;

		// The mode is read once, so every framed tile in this release gets the same tool even if
		// the button changes meanwhile.
		int actNumber = gameBtnObj.GetComponent<gameBtn>().getMode();
		// Clearing the direction here lets the next drag choose horizontal or vertical afresh in
		// movePointer.
		slideDir = string.Empty;

		// タイルにスライドしてきた内容物を反映
		for(int y=0;y<count_y;y++) {
			for(int x=0;x<count_x;x++) {
				string tileName = "tile_"+x+"_"+y;
				GameObject tileObj = playMat.transform.Find(tileName).gameObject;

				// First pass: every tile still marked with frame_on gets the tool's state, forced
				// to exactly one active child. clearQTileBatsu then resets the clue marks of that
				// tile's row and column, so stale crosses cannot survive an edit.
				if(tileObj.transform.Find("frame_on").gameObject.activeSelf == true) {

					// チュートリアル時の判定
					if(tutorialManager.getTutorialFlag()) {
						// In the tutorial, tiles where the tool does not match the answer are
						// skipped. The second pass repeats the same tests so that skipped tiles
						// get no side effects either.
						bool found = judgeAnswerTile(tileObj.gameObject.name,actNumber);
						if(found == false) {
							continue;
						}

						// チュートリアルのこの段階では塗らせない場所はスルー
						if(tutorialManager.getTutorialStep() == 42 && actNumber == 1 
							&& (tileName == "tile_1_1" || tileName == "tile_4_1")) {
							continue;
						}

					}

					// マルモードだったらマルを書く
					if(actNumber == 1) {
						// Circle mode calls setLineEffectFlag only when a blank or crossed tile
						// becomes a circle; an existing circle is simply set again.
						if(tileObj.transform.Find("normal").gameObject.activeSelf == true) {
							setLineEffectFlag(tileName);
						} else {
							// 既にマルを書いてあったら何もしない
							if(tileObj.transform.Find("maru").gameObject.activeSelf == true) {

							} else {
								// バツが書いてあったらマルを書く
								if(tileObj.transform.Find("batsu").gameObject.activeSelf == true) {
									setLineEffectFlag(tileName);
								}
							}
						}

						tileObj.transform.Find("normal").gameObject.SetActive(false);
						tileObj.transform.Find("maru").gameObject.SetActive(true);
						tileObj.transform.Find("batsu").gameObject.SetActive(false);

						setNumber = 1;

					} else if(actNumber == 2) {
						// バツモード
						if(tileObj.transform.Find("normal").gameObject.activeSelf == true) {
						} else if(tileObj.transform.Find("maru").gameObject.activeSelf == true) {
							setLineEffectFlag(tileName);
						} else if(tileObj.transform.Find("batsu").gameObject.activeSelf == true) {

						}

						tileObj.transform.Find("normal").gameObject.SetActive(false);
						tileObj.transform.Find("maru").gameObject.SetActive(false);
						tileObj.transform.Find("batsu").gameObject.SetActive(true);

						setNumber = 2;

					} else if(actNumber == 3) {
						// けしゴムモード
						if(tileObj.transform.Find("normal").gameObject.activeSelf == true) {
						} else if(tileObj.transform.Find("maru").gameObject.activeSelf == true) {
							setLineEffectFlag(tileName);
						} else if(tileObj.transform.Find("batsu").gameObject.activeSelf == true) {

						}

						tileObj.transform.Find("normal").gameObject.SetActive(true);
						tileObj.transform.Find("maru").gameObject.SetActive(false);
						tileObj.transform.Find("batsu").gameObject.SetActive(false);

						setNumber = 3;

					}

					// カンマークでの影響
					clearQTileBatsu(x,y);

				}

			}
		}

		// 変更があった場所にあわせて再計算して表示
		for(int y=0;y<count_y;y++) {
			// Second pass, run after every framed tile has its new state. It removes the frames
			// and the pointer, then calls setUsedNumber, fillTileBatsu and checkHitline in that
			// order. The last two decide from the batsu marks on the clue tiles, so they read
			// those marks after setUsedNumber has run for the tile.
			for(int x=0;x<count_x;x++) {
				string tileName = "tile_"+x+"_"+y;
				GameObject tileObj = playMat.transform.Find(tileName).gameObject;

				if(tileObj.transform.Find("frame_on").gameObject.activeSelf == true) {
					tileObj.transform.Find("frame_on").gameObject.SetActive(false);
					tileObj.transform.Find("frame_off").gameObject.SetActive(true);
					tileObj.transform.Find("pointer").gameObject.SetActive(false);

					// チュートリアル時の判定
					if(tutorialManager.getTutorialFlag()) {
						bool found = judgeAnswerTile(tileObj.gameObject.name,actNumber);
						if(found == false) {
							continue;
						}

						// チュートリアルのこの段階では塗らせない場所はスルー
						if(tutorialManager.getTutorialStep() == 42 && actNumber == 1 
							&& (tileName == "tile_1_1" || tileName == "tile_4_1")) {
							continue;
						}
					}

					// 使われている問題数字を記録
					usedNumberKeyManager.setUsedNumber(x,y);

					// マス埋め補正
					fillTileBatsu(x,y);

					// ヒットライン処理
					checkHitline(x,y);
				}
			}
		}

		// タイルを塗る種類に応じて効果音を流す
		if(setNumber != 0) {
			// One sound plays per release, chosen by the last mode applied. Nothing plays when no
			// tile was framed or the tutorial skipped all of them.
			if(setNumber == 1) {
				soundManager.instance.Play("SE_PAINT");
			} else if(setNumber == 2) {
				soundManager.instance.Play("SE_XMARK");
			} else if(setNumber == 3) {
				soundManager.instance.Play("SE_ERASE");
			}
		}

	}

	// 指定したタイルを答えの状態に切り替えるスクリプト
	public void changeAnswerTile(string tileNames) {

		// 何か変化があったので、次に書き込み出来るように準備
		isHitTile = true;

		// Resets every line permission first, so only tiles changed in this call can trigger hit
		// lines.
		clearLineEffectFlag();

		// Takes comma-separated tile names, for example "tile_2_3,tile_4_3". Each name is split
		// into x and y, and answerTileArr must already be filled by setAnswerData.
		string[] tmpArr = tileNames.Split(',');

		int num = 0;

		// タイルにスライドしてきた内容物を反映
		foreach(string data in tmpArr) {
			int x = int.Parse(getTileNumberX(data));
			int y = int.Parse(getTileNumberY(data));

			int answer = answerTileArr[x,y];

			bool changePossible = false;

			string tileName = data;
			GameObject tileObj = playMat.transform.Find(tileName).gameObject;

			// 答えが0だった場合
			if(answer == 0 && tileObj.transform.Find("batsu").gameObject.activeSelf == false) {
				tileObj.transform.Find("normal").gameObject.SetActive(false);
				tileObj.transform.Find("maru").gameObject.SetActive(false);
				tileObj.transform.Find("batsu").gameObject.SetActive(true);

				setLineEffectFlag(tileName);

				changePossible = true;

			} else if(answer == 1 && tileObj.transform.Find("maru").gameObject.activeSelf == false) {
				tileObj.transform.Find("normal").gameObject.SetActive(false);
				tileObj.transform.Find("maru").gameObject.SetActive(true);
				tileObj.transform.Find("batsu").gameObject.SetActive(false);

				setLineEffectFlag(tileName);

				changePossible = true;
			}

			if(changePossible == true) {
				// カンマークでの影響
				clearQTileBatsu(x,y);

				// 使われている問題数字を記録
				usedNumberKeyManager.setUsedNumber(x,y);

				// マス埋め補正
				fillTileBatsu(x,y);

				// ヒットライン処理
				checkHitline(x,y);
			}

			num++;
		}

	}

	// カンマークタイルを生成
	public void initQTileTop(int count_x,int count_y) {

		// For each board column, creates count_y clue slots named "qTile_top_x_slot" under
		// colKeyMat and initialises them with -1. The column x is read from tile_x_0, so initTile
		// must already have run.
		for(int x=0;x<count_x;x++) {

			string tileName = "tile_"+x+"_0";

			GameObject tileObj = playMat.transform.Find(tileName).gameObject;
			Vector2 tileObjpos = tileObj.transform.position;


			for(int y=0;y<count_y;y++) {

				Vector2 pos = new Vector2(0.0f,0.0f);
				GameObject qTileObj = Instantiate (qTilePrefab,pos,Quaternion.identity);
				qTileObj.transform.parent = colKeyMat.transform;
				qTileObj.name = "qTile_top_"+x+"_"+y;

				// 初期化値(-1:非表示 -2:非描画 >=0:答えを入れておく)
				setQTileNumber(qTileObj,-1);

				float rx = qTileObj.transform.Find("num_0").gameObject.GetComponent<SpriteRenderer>().bounds.size.x;
				float ry = qTileObj.transform.Find("num_0").gameObject.GetComponent<SpriteRenderer>().bounds.size.y;

				float rx2 = qTileObj.transform.Find("base").gameObject.GetComponent<SpriteRenderer>().bounds.size.x;
				float ry2 = qTileObj.transform.Find("num_0").gameObject.GetComponent<SpriteRenderer>().bounds.size.y;


				// The base offset is six number heights plus half a height, and the stack rises by
				// one height per slot with a fixed +0.9 shift. For example, with heights of 0.5
				// the offset is 3.25, slot 0 sits at world y 4.15 and slot 1 at 4.65.
				// setPuzzleQTile moves the used slots again later.
				float yosetOffset = ry2 * 1 * 6 + ry/2;
				// タイルを等間隔に配置していく
				qTileObj.transform.position = new Vector2(tileObjpos.x ,ry*y*1 + yosetOffset + 2 - 1.1f);

			}
		}
	}

	// カンマークタイルを生成
	public void initQTileLeft(int count_x,int count_y) {

		float rx;
		float ry;

		float xOffset;

		// qTileの土台となるタイルを呼び出す
		GameObject qTile_top_0_0 = colKeyMat.transform.Find("qTile_top_0_0").gameObject;

		// 横の数だけ数字を表示させる(yは最大値を取るように埋めている)
		for(int y=0;y<count_y;y++) {
			// For each row y, creates count_x slots named "qTile_left_y_slot" under rowKeyMat and
			// initialises them with -2. The row's world y is taken from tile_0_y.
			string tileName = "tile_0_"+y;
			GameObject tileObj = playMat.transform.Find(tileName).gameObject;
			Vector2 tileObjpos = tileObj.transform.position;

			// xが最大値を取った数字をもとに土台へさせる
			for(int x=0;x<count_x;x++) {

				Vector2 pos = new Vector2(0.0f,0.0f);
				GameObject qTileObj = Instantiate (qTilePrefab,pos,Quaternion.identity);
				qTileObj.transform.parent = rowKeyMat.transform;
				qTileObj.name = "qTile_left_"+y+"_"+x;

				// 初期化値(-1:非表示 -2:非描画 >=0:答えを入れておく)
				setQTileNumber(qTileObj,-2);

				rx = qTileObj.transform.Find("num_0").gameObject.GetComponent<SpriteRenderer>().bounds.size.x;
				ry = qTileObj.transform.Find("num_0").gameObject.GetComponent<SpriteRenderer>().bounds.size.y;

				float rx2 = qTileObj.transform.Find("num_0").gameObject.GetComponent<SpriteRenderer>().bounds.size.x;
				float ry2 = qTileObj.transform.Find("num_0").gameObject.GetComponent<SpriteRenderer>().bounds.size.y;

				// Slots start six widths plus half a width to the left of x = 0 and step
				// rightwards, shifted a further 0.2. With widths of 0.5, xOffset is -3.25, so slot
				// 0 sits at x -3.45 and slot 5 at -0.95.
				xOffset = rx2*-1*6 - rx/2;

				// タイルを等間隔に配置していく
				qTileObj.transform.position = new Vector2(rx*x*1 + xOffset - 0.2f,tileObjpos.y);

			}
		}
	}

	// カンマークタイルに値を入れるスクリプト
	public void setQTileNumber(GameObject qTileOjb,int number) {
		// 一回全部消す
		qTileOjb.transform.Find("base").gameObject.SetActive(true);
		// Resets the slot to show the base only: batsu, hit, num_skycloor and every num_0..num_15
		// digit and "_check" variant are switched off. Any number from 0 to 15 then turns on its
		// digit, while -1 and -2 leave just the base; only those sixteen digit children exist to
		// be found.
		qTileOjb.transform.Find("batsu").gameObject.SetActive(false);
		qTileOjb.transform.Find("num_0").gameObject.SetActive(false);
		qTileOjb.transform.Find("num_1").gameObject.SetActive(false);
		qTileOjb.transform.Find("num_2").gameObject.SetActive(false);
		qTileOjb.transform.Find("num_3").gameObject.SetActive(false);
		qTileOjb.transform.Find("num_4").gameObject.SetActive(false);
		qTileOjb.transform.Find("num_5").gameObject.SetActive(false);
		qTileOjb.transform.Find("num_6").gameObject.SetActive(false);
		qTileOjb.transform.Find("num_7").gameObject.SetActive(false);
		qTileOjb.transform.Find("num_8").gameObject.SetActive(false);
		qTileOjb.transform.Find("num_9").gameObject.SetActive(false);
		qTileOjb.transform.Find("num_10").gameObject.SetActive(false);
		qTileOjb.transform.Find("num_11").gameObject.SetActive(false);
		qTileOjb.transform.Find("num_12").gameObject.SetActive(false);
		qTileOjb.transform.Find("num_13").gameObject.SetActive(false);
		qTileOjb.transform.Find("num_14").gameObject.SetActive(false);
		qTileOjb.transform.Find("num_15").gameObject.SetActive(false);

		qTileOjb.transform.Find("num_0_check").gameObject.SetActive(false);
		qTileOjb.transform.Find("num_1_check").gameObject.SetActive(false);
		qTileOjb.transform.Find("num_2_check").gameObject.SetActive(false);
		qTileOjb.transform.Find("num_3_check").gameObject.SetActive(false);
		qTileOjb.transform.Find("num_4_check").gameObject.SetActive(false);
		qTileOjb.transform.Find("num_5_check").gameObject.SetActive(false);
		qTileOjb.transform.Find("num_6_check").gameObject.SetActive(false);
		qTileOjb.transform.Find("num_7_check").gameObject.SetActive(false);
		qTileOjb.transform.Find("num_8_check").gameObject.SetActive(false);
		qTileOjb.transform.Find("num_9_check").gameObject.SetActive(false);
		qTileOjb.transform.Find("num_10_check").gameObject.SetActive(false);
		qTileOjb.transform.Find("num_11_check").gameObject.SetActive(false);
		qTileOjb.transform.Find("num_12_check").gameObject.SetActive(false);
		qTileOjb.transform.Find("num_13_check").gameObject.SetActive(false);
		qTileOjb.transform.Find("num_14_check").gameObject.SetActive(false);
		qTileOjb.transform.Find("num_15_check").gameObject.SetActive(false);

		qTileOjb.transform.Find("hit").gameObject.SetActive(false);
		qTileOjb.transform.Find("num_skycloor").gameObject.SetActive(false);

		// 数字を表示する
		if(number >= 0) {
			string numberStr = "num_"+number;
			qTileOjb.transform.Find(numberStr).gameObject.SetActive(true);
		}
	}

	// カンマークタイルに読み込んだ値を入れる
	public void setPuzzleQTile() {

		// 読み込みが終わっていなければ何もしない
		if(puzzleLoad.loadedFlag == false) {
			// Nothing is placed before puzzleLoad reports that loading has finished.
			return;
		}

		// Slot width and height are measured from the first left slot. For boards 5 or 10 wide,
		// the pitch is scaled to two thirds and shifted by three pitches; other widths use the
		// full size with no shift.
		GameObject qTile_left_0_0 = rowKeyMat.transform.Find("qTile_left_0_0").gameObject;
		float rx = qTile_left_0_0.transform.Find("num_0").gameObject.GetComponent<SpriteRenderer>().bounds.size.x;
		float ry = qTile_left_0_0.transform.Find("base").gameObject.GetComponent<SpriteRenderer>().bounds.size.y;

		// 3文字でも収まるように調整用のオフセット値
		float rx2;
		float ry2;
		float offsetCount;

		if(puzzleLoad.xLineMax == 5) {
			rx2 = rx/1.5f;
			ry2 = ry/1.5f;
			offsetCount = 3;
		} else if(puzzleLoad.xLineMax == 10) {
			rx2 = rx/1.5f;
			ry2 = ry/1.5f;
			offsetCount = 3;
		} else {
			rx2 = rx/1.0f;
			ry2 = ry/1.0f;
			offsetCount = 0;
		}

		// Row clues are right-aligned. The row's start moves right by one pitch for each of its
		// empty slots, so with six slots, two clues and a pitch of 0.4, the start moves by 1.6 and
		// clues 0 and 1 land 2.8 and 3.2 past it once the 1.2 shift is added.
		for(int x=0;x<puzzleLoad.xLineMax;x++) {

			// 空き枠の数を取得
			float count_0 = 6 - puzzleLoad.xLineQuestionList[x].Count;

			string tileName = "qTile_left_"+x+"_"+0;
			GameObject tileObj = rowKeyMat.transform.Find(tileName).gameObject;
			Vector3 tileObjpos = tileObj.transform.position;

			tileObjpos.x += count_0 * rx2;

			for(int qCount=0;qCount<puzzleLoad.xLineQuestionList[x].Count;qCount++) {
				string qTileName = "qTile_left_"+x+"_"+qCount;
				GameObject qTileOjb = rowKeyMat.transform.Find(qTileName).gameObject;
				setQTileNumber(qTileOjb,puzzleLoad.xLineQuestionList[x][qCount]);

				Vector3 pos = tileObjpos;
				pos.x = pos.x + (qCount * rx2) + (offsetCount * rx2);
				qTileOjb.transform.position = pos;

			}

		}

		// Column clues work the same way vertically: the start moves down by one pitch for each
		// empty slot, and the clues stack downward from there. Slots beyond the clue count keep
		// their blank base.
		for(int y=0;y<puzzleLoad.yLineMax;y++) {

			// 空き枠の数を取得
			float count_0 = 6 - puzzleLoad.yLineQuestionList[y].Count;

			string tileName = "qTile_top_"+y+"_"+0;
			GameObject tileObj = colKeyMat.transform.Find(tileName).gameObject;
			Vector3 tileObjpos = tileObj.transform.position;

			tileObjpos.y -= count_0 * ry2;

			for(int qCount=0;qCount<puzzleLoad.yLineQuestionList[y].Count;qCount++) {
				string qTileName = "qTile_top_"+y+"_"+qCount;
				GameObject qTileOjb = colKeyMat.transform.Find(qTileName).gameObject;
				setQTileNumber(qTileOjb,puzzleLoad.yLineQuestionList[y][qCount]);

				Vector3 pos = tileObjpos;
				pos.y = pos.y - (qCount * ry2) - (offsetCount * ry2);
				qTileOjb.transform.position = pos;
			}
		}
	}

	// 行カウントの数字にバツてんをつける
	public void setQTileBatsu(string findName,bool setStatus) {

		GameObject Qtile;
		GameObject QtileObj;

		// Names look like "qTile_left_R_S" or "qTile_top_C_S". Part 1 picks the parent object, and
		// parts 2 and 3 give the line and slot used to look up the clue value.
		string[] tmpName = findName.Split('_');

		if(tmpName[1] == "left") {
			Qtile = rowKeyMat;
		} else {
			Qtile = colKeyMat;
		}

		QtileObj = Qtile.transform.Find(findName).gameObject;

		QtileObj.transform.Find("batsu").gameObject.SetActive(setStatus);

		int qTileNumber = 0;
		if(tmpName[1] == "left") {
			qTileNumber = puzzleLoad.getLeftQtileNum(int.Parse(tmpName[2]),int.Parse(tmpName[3]));
		} else {
			qTileNumber = puzzleLoad.getTopQtileNum(int.Parse(tmpName[2]),int.Parse(tmpName[3]));
		}

		// The plain digit is hidden and its "_check" variant shown, for the clue value that
		// puzzleLoad gives for this slot.
		QtileObj.transform.Find("num_"+qTileNumber+"_check").gameObject.SetActive(true);
		QtileObj.transform.Find("num_"+qTileNumber+"").gameObject.SetActive(false);

	}

	// 自分の座標で一致してるカンマーク欄を除去
	public void clearQTileBatsu(int xPos,int yPos) {

		// カンマークを消す
		for(int k=0;k<puzzleLoad.xLineMax;k++) {
			// The loops run over every line but only act where the index equals yPos or xPos. So
			// exactly row yPos's left clues and column xPos's top clues lose their crosses and get
			// their plain digits back.
			if(k == yPos) {
				for(int s=0;s<puzzleLoad.xLineQuestionList[k].Count;s++) {
					string tileName = "qTile_left_"+k+"_"+s;
					GameObject tileObj = rowKeyMat.transform.Find(tileName).gameObject;
					tileObj.transform.Find("batsu").gameObject.SetActive(false);
					int qNum = puzzleLoad.getLeftQtileNum(k,s);
					tileObj.transform.Find("num_"+qNum+"_check").gameObject.SetActive(false);
					tileObj.transform.Find("num_"+qNum+"").gameObject.SetActive(true);
				}
			}
		}

		for(int k=0;k<puzzleLoad.yLineMax;k++) {
			if(k == xPos) {
				for(int s=0;s<puzzleLoad.yLineQuestionList[k].Count;s++) {
					string tileName = "qTile_top_"+k+"_"+s;
					GameObject tileObj = colKeyMat.transform.Find(tileName).gameObject;
					tileObj.transform.Find("batsu").gameObject.SetActive(false);
					int qNum = puzzleLoad.getTopQtileNum(k,s);
					tileObj.transform.Find("num_"+qNum+"_check").gameObject.SetActive(false);
					tileObj.transform.Find("num_"+qNum+"").gameObject.SetActive(true);
				}
			}
		}

		// hit判定されたカンマークを戻す
		for(int k=0;k<puzzleLoad.xLineMax;k++) {
			if(k == yPos) {
				for(int s=0;s<puzzleLoad.xLineQuestionList[k].Count;s++) {
					string tileName = "qTile_left_"+k+"_"+s;
					GameObject tileObj = rowKeyMat.transform.Find(tileName).gameObject;

					tileObj.transform.Find("batsu").gameObject.SetActive(false);

					int qNum = puzzleLoad.getLeftQtileNum(k,s);

					tileObj.transform.Find("num_"+qNum+"_check").gameObject.SetActive(false);
					tileObj.transform.Find("num_"+qNum+"").gameObject.SetActive(true);
				}
			}
		}

		for(int k=0;k<puzzleLoad.yLineMax;k++) {
			if(k == xPos) {
				for(int s=0;s<puzzleLoad.yLineQuestionList[k].Count;s++) {
					string tileName = "qTile_top_"+k+"_"+s;
					GameObject tileObj = colKeyMat.transform.Find(tileName).gameObject;

					tileObj.transform.Find("batsu").gameObject.SetActive(false);

					int qNum = puzzleLoad.getTopQtileNum(k,s);

					tileObj.transform.Find("num_"+qNum+"_check").gameObject.SetActive(false);
					tileObj.transform.Find("num_"+qNum+"").gameObject.SetActive(true);
				}
			}
		}
	}

	// ポインタを移動させる
	public Vector3? movePointer(Vector3 startPos,Vector3 endPos) {

		RaycastHit2D find1;
		RaycastHit2D find2;

		Vector2 pos;
		RaycastHit2D hitTile;

		// スタートと終了をレイキャストで取得してからやる
		pos = Camera.main.ScreenToWorldPoint(startPos);
		// Both the start and end screen points are converted to world space and hit-tested. Unless
		// both land on an object tagged "tile", the method returns null and changes nothing.
		hitTile = rayCast.checkHitObj(pos);

		// なんかあたったらスプライトを差し替えたり
		if (hitTile.collider != null) {
			if(hitTile.collider.tag == "tile") {
				find1 = hitTile;
			} else {
				return null;
			}
		} else {

			return null;
		}

		pos = Camera.main.ScreenToWorldPoint(endPos);
		hitTile = rayCast.checkHitObj(pos);

		// なんかあたったらスプライトを差し替えたり
		if (hitTile.collider != null) {
			if(hitTile.collider.tag == "tile") {
				find2 = hitTile;
			} else {
				return null;
			}
		} else {

			return null;
		}

		// レイキャストできちんと当たった先を見つけることが出来なかったら何もせず帰って待つ

		if(find1 == null && find2 == null) {
			return null;
		}

		string searchKey = "tile_";

		// ドラッグ中座標の誤認識を回避しておく
		// 移動量が基準を超えた場合は固定する
		Vector2 comparePos_0 = endPos - startPos;
		// The drag vector picks the direction: mostly horizontal gives "yoko", mostly vertical
		// gives "tate", and an exact diagonal picks neither. The direction is only set while
		// slideDir is empty, so the first decisive move fixes it. For example, a drag of (30, 10)
		// normalises to about (0.95, 0.32), giving "yoko".
		if (Mathf.Abs(comparePos_0.normalized.x) > Mathf.Abs(comparePos_0.normalized.y)) {
			if(slideDir == string.Empty) {
				slideDir = "yoko";
			}
		} else if (Mathf.Abs(comparePos_0.normalized.x) < Mathf.Abs(comparePos_0.normalized.y)) {
			if(slideDir == string.Empty) {
				slideDir = "tate";
			}
		}

		// The pointer target keeps the start tile's line. With "yoko" it takes the row from the
		// start and the column from the end, so a drag from tile_2_3 to tile_5_4 targets tile_5_3.
		// With "tate" it keeps the start's column.
		if(slideDir == "yoko") {
			searchKey += getTileNumberX(find2.transform.gameObject.name)+"_"+getTileNumberY(find1.transform.gameObject.name);
		} else {
			searchKey += getTileNumberX(find1.transform.gameObject.name)+"_"+getTileNumberY(find2.transform.gameObject.name);
		}

		GameObject targetObj = playMat.transform.Find(searchKey).gameObject;
		// The pointer only moves, with SE_DRAG, when the target differs from the tile that already
		// shows it.
		if(targetObj.transform.Find("pointer").gameObject.activeSelf == false) {
			targetObj.transform.Find("pointer").gameObject.SetActive(true);

			if(lastPointrtObj == null) {
				lastPointrtObj = targetObj.gameObject;
				soundManager.instance.Play("SE_DRAG");
			}

			if(targetObj.gameObject.name != lastPointrtObj.gameObject.name) {
				lastPointrtObj.transform.Find("pointer").gameObject.SetActive(false);
				lastPointrtObj = targetObj.gameObject;
				soundManager.instance.Play("SE_DRAG");
			}
		}

		// The range runs along the locked axis, from the start index to the pointer index, ordered
		// low to high so that a backwards drag works the same.
		int tileNum = puzzleLoad.xLineMax;
		int tileNum_x_start = int.Parse(getTileNumberX(find1.transform.gameObject.name));
		int tileNum_x_end = int.Parse(getTileNumberX(lastPointrtObj.transform.gameObject.name));
		if(slideDir == "tate") {
			tileNum = puzzleLoad.yLineMax;
			tileNum_x_start = int.Parse(getTileNumberY(find1.transform.gameObject.name));
			tileNum_x_end = int.Parse(getTileNumberY(lastPointrtObj.transform.gameObject.name));
		}

		int minVal;
		int maxVal;
		if(tileNum_x_start <= tileNum_x_end) {
			minVal = tileNum_x_start;
			maxVal = tileNum_x_end;
		} else {
			minVal = tileNum_x_end;
			maxVal = tileNum_x_start;
		}

		int comeSame = 0;

		// When no direction has been fixed yet, the pointer is shown but no frames are drawn and
		// null is returned.
		if (slideDir == string.Empty) {
			return null;
		}

		// 　始点と終点に基づいて、指定タイルが欲しい物だったらフレームの線を表示
		for(int i=0;i<tileNum;i++) {

			// Frames every tile on the start's row or column whose index is between minVal and
			// maxVal, and removes frames from the rest of that line. comeSame counts the framed
			// tiles, so a drag from x 2 to x 5 frames four tiles.
			string tileName = string.Empty;

			if(slideDir == "yoko") {
				tileName = "tile_"+i+"_"+getTileNumberY(find1.transform.gameObject.name);
			} else {
				tileName = "tile_"+getTileNumberX(find1.transform.gameObject.name)+"_"+i;
			}

			GameObject tileObj = playMat.transform.Find(tileName).gameObject;

			if(minVal <= i && i <= maxVal) {
				if(tileObj.transform.Find("frame_on").gameObject.activeSelf == false) {
					tileObj.transform.Find("frame_on").gameObject.SetActive(true);
				}
				comeSame++;
			} else {
				if(tileObj.transform.Find("frame_on").gameObject.activeSelf == true) {
					tileObj.transform.Find("frame_on").gameObject.SetActive(false);
				}
			}

		}

		// Shows the framed count next to the pointer, then returns the pointer tile's screen
		// position.
		showCountANumber(comeSame,lastPointrtObj.transform.position);

		// ポインタの座標を戻り値として返す
		return Camera.main.WorldToScreenPoint(lastPointrtObj.transform.position);

	}

	// ポインターを消す
	public void deletePointer() {
		// Safe to call repeatedly; after the first call the field is null and nothing happens.
		if(lastPointrtObj != null) {
			lastPointrtObj.transform.Find("pointer").gameObject.SetActive(false);
			lastPointrtObj = null;
		}
	}

	// 座標を取得する処理
	public string getTileNumberX(string name) {
		// Splits on '_' and returns part 1, so "tile_3_7" gives "3"; getTileNumberY returns part
		// 2, "7". Callers parse the result with int.Parse, so a name must follow the "prefix_x_y"
		// pattern.
		string tmpstr = name;
		string[] tmpArr = tmpstr.Split('_');
		return tmpArr[1];
	}
	public string getTileNumberY(string name) {
		string tmpstr = name;
		string[] tmpArr = tmpstr.Split('_');
		return tmpArr[2];
	}

	// 指定行の最終オブジェクト取得
	public GameObject getQTileLeftLastObject(string x_str) {

		// Among row x_str's clue slots, picks the one with the largest world x, with later slots
		// winning ties, and returns it. With setPuzzleQTile's layout this is the rightmost clue of
		// the row.
		int gameObjectCount = int.Parse(x_str);

		GameObject qObjLast;
		GameObject qObj;

		int? selected = null;

		float max_x = 0;

		string workQObjName;

		for(int i=0;i<puzzleLoad.xLineQuestionList[gameObjectCount].Count;i++) {

			workQObjName = "qTile_left_"+x_str+"_"+i;
			qObj = rowKeyMat.transform.Find(workQObjName).gameObject;

			// GameObjectが空だった場合抜ける
			if(qObj == null) {
				break;
			}

			if(selected == null) {
				selected = i;
				max_x = qObj.transform.position.x;
			} else {
				if(max_x <= qObj.transform.position.x) {
					selected = i;
					max_x = qObj.transform.position.x;
				}
			}
		}

		workQObjName = "qTile_left_"+x_str+"_"+selected;

		qObjLast = rowKeyMat.transform.Find(workQObjName).gameObject;
		return qObjLast;
	}

	// 指定列の最終オブジェクト取得
	public GameObject getQTileTopLastObject(string y_str) {

		// The same search for column y_str's clue slots, picking the lowest world y, with later
		// slots winning ties.
		int gameObjectCount = int.Parse(y_str);

		GameObject qObjLast;
		GameObject qObj;

		int? selected = null;

		float max_y = 0;

		string workQObjName;

		for(int i=0;i<puzzleLoad.yLineQuestionList[gameObjectCount].Count;i++) {

			workQObjName = "qTile_top_"+y_str+"_"+i;
			qObj = colKeyMat.transform.Find(workQObjName).gameObject;

			// GameObjectが空だった場合抜ける
			if(qObj == null) {
				break;
			}

			if(selected == null) {
				selected = i;
				max_y = qObj.transform.position.y;
			} else {
				if(max_y >= qObj.transform.position.y) {
					selected = i;
					max_y = qObj.transform.position.y;
				}
			}
		}

		workQObjName = "qTile_top_"+y_str+"_"+selected;

		qObjLast = colKeyMat.transform.Find(workQObjName).gameObject;
		return qObjLast;

	}

	// 回答したかチェック
	public bool checkAnswer() {
		// Each row is rebuilt as '1' for a circle and '0' for a blank or cross, then compared with
		// the row's answer string; the first mismatch ends the check. A row showing circle, cross,
		// blank, circle, circle becomes "10011", so blanks and crosses count the same.
		bool found = false;

		found = true;

		for(int y=0;y<puzzleLoad.yLineMax;y++) {

			string workMat = string.Empty;
			for(int x=0;x<puzzleLoad.xLineMax;x++) {
				string tileName = "tile_"+x+"_"+y;
				GameObject tileObj = playMat.transform.Find(tileName).gameObject;

				if(tileObj.transform.Find("normal").gameObject.activeSelf == true) {
					workMat = workMat + "0";
				} else if(tileObj.transform.Find("maru").gameObject.activeSelf == true) {
					workMat = workMat + "1";
				} else if(tileObj.transform.Find("batsu").gameObject.activeSelf == true) {
					workMat = workMat + "0";
				}
			}

			if(workMat != puzzleLoad.LineAnswer[y][0]) {
				found = false;
				break;
			}

		}

		return found;
	}

	// playMatの状態からアンドゥ用データを作る
	public List<string> createUndoData() {

		// Encodes each row as '3' for blank, '1' for circle and '0' for cross, the same encoding
		// that savePlayGameData, doUndo, doRedo and loadPlayGameData use. Building a snapshot also
		// saves the board and updates the preview, even if addUndoList then discards the snapshot.
		List<string> workData = new List<string>();

		for(int y=0;y<puzzleLoad.yLineMax;y++) {

			string workStr = string.Empty;

			for(int x=0;x<puzzleLoad.xLineMax;x++) {
				string tileName = "tile_"+x+"_"+y;

				GameObject tileObj = playMat.transform.Find(tileName).gameObject;

				// 登録する値を変える
				if(tileObj.transform.Find("normal").gameObject.activeSelf == true) {
					workStr = workStr + "3";
				} else if(tileObj.transform.Find("maru").gameObject.activeSelf == true) {
					workStr = workStr + "1";
				} else if(tileObj.transform.Find("batsu").gameObject.activeSelf == true) {
					workStr = workStr + "0";
				}

			}

			workData.Add(workStr);
		}

		// プレイマットの状態でsave
		savePlayGameData();

		// おすすめの保存
		previewManager.updatePreviewManager(previewManager.loadPuzzleId,"normal");

		return workData;
	}

	// アンドゥーを追加(引数に今の状態を入れて、アンドゥするかどうかの差分チェック)
	public void addUndoList(List<string> newList,bool forced = false) {

		// 押していないタッチにフラグの処理を走らせないようにさせる
		if(isHitTile == false && forced == false) {
			// A non-forced call without an edit since the last snapshot stores nothing.
			// initBasic's forced call stores the starting board as the first entry, which the
			// comparison below needs, and undo never goes past it.
			return;
		}

		// 状態が変わってるかチェック
		bool found = false;

		// 強制セーブしないなら前のデータと比較する
		if(forced == false) {
			// The new board is compared row by row with the entry now on screen, not with the
			// newest entry, so after an undo any real edit counts as a change.
			for(int i=0;i<newList.Count;i++) {
				if(newList[i].Equals(undoList[undoList.Count - 1 - undoPos][i]) == false) {
					found = true;
					break;
				}
			}

			// 何も記入されずに指が離れた動作はここで返す
			if(found == false) {
				return;
			}
		}

		// An edit made after undos drops the entries that could have been redone. With Count 10
		// and undoPos 3, indices 7 to 9 are removed, leaving the shown entry 6 last before the new
		// one is added.
		if (undoPos != 0) {

			// 現在地から新しい盤への数だけ削除して、新しい盤を挿入
			int start = undoList.Count - undoPos;
			undoList.RemoveRange(start,undoPos);
			redoBtn.interactable = false;
		}

		// フラグの初期化
		isHitTile = false;
		undoPos = 0;
		undoList.Add(newList);

		// 巻き戻し情報と、やり直し情報はMAXで255
		if(undoList.Count >= MAX_UNDO + 1) {
			// Removes the oldest snapshot once the list holds 256, keeping at most 255.
			undoList.RemoveAt(0);
		}

		// undo用
		// チュートリアル時は押せないように制御を入れる
		if(undoList.Count >= 2 && tutorialManager.getTutorialFlag() == false) {
			// Undo is offered once there are at least two snapshots, and never during the
			// tutorial.
			undoBtn.interactable = true;
		}

	}

	// ⇦ボタンが押されるとユーザが記録した昔のゲームデータが出てくるのでそれを入れる
	public void doUndo() {

		// チュートリアル時の制御
		if(tutorialManager.getTutorialFlag()) {
			return;
		}
			
		// undoPos is raised by one but capped at Count - 1, the oldest entry. With 3 entries,
		// repeated presses give 1, 2, 2.
		undoPos++;

		if(undoPos >= undoList.Count - 1) {
			undoPos = undoList.Count - 1;
		}

		// 効果音
		soundManager.instance.Play("SE_CANCEL");

		// 戻りの上限、進の上限
		if (undoList.Count - 1 - (undoPos + 1) == 0) {

		} else if (undoList.Count - 1 - (undoPos + 1) <= -1) {
			// When undoPos has reached Count - 1 (for example 2 with 3 entries, giving 2 - 3 =
			// -1), there is nothing older to show, so undo is disabled.
			undoBtn.interactable = false;
			redoBtn.interactable = true;
		}

		redoBtn.interactable = true;

		// リストの情報を元にplayMatを編集
		for(int y=0;y<puzzleLoad.yLineMax;y++) {

			// Rewrites every tile from the chosen snapshot and also clears frames and pointers
			// left from a drag.
			string playMatData = undoList[undoList.Count - 1 - undoPos][y];

			for(int x=0;x<puzzleLoad.xLineMax;x++) {

				string workMat = playMatData.Substring(x,1);

				string tileName = "tile_"+x+"_"+y;
				GameObject tileObj = playMat.transform.Find(tileName).gameObject;

				tileObj.transform.Find("frame_on").gameObject.SetActive(false);
				tileObj.transform.Find("frame_off").gameObject.SetActive(true);
				tileObj.transform.Find("pointer").gameObject.SetActive(false);

				if(workMat == "0") {
					tileObj.transform.Find("normal").gameObject.SetActive(false);
					tileObj.transform.Find("maru").gameObject.SetActive(false);
					tileObj.transform.Find("batsu").gameObject.SetActive(true);
				} else if(workMat == "1") {
					tileObj.transform.Find("normal").gameObject.SetActive(false);
					tileObj.transform.Find("maru").gameObject.SetActive(true);
					tileObj.transform.Find("batsu").gameObject.SetActive(false);
				} else if(workMat == "3") {
					tileObj.transform.Find("normal").gameObject.SetActive(true);
					tileObj.transform.Find("maru").gameObject.SetActive(false);
					tileObj.transform.Find("batsu").gameObject.SetActive(false);
				}

			}
		}

		// Saves the board and updates the preview, then gives the usedNumberKeyManager the
		// next-newer entry and the restored one so that it can compare them.
		savePlayGameData();

		// おすすめの保存
		previewManager.updatePreviewManager(previewManager.loadPuzzleId,"normal");

		// 使用済み数字の判定(ひとつ新しい盤情報と現在の盤情報を比較する)
		usedNumberKeyManager.setUsedNumberByUndoRedo(undoList[undoList.Count - 1 - undoPos + 1],undoList[undoList.Count - 1 - undoPos]);
	}

	// ⇨ボタンが押されるとユーザが記録した昔のゲームデータが出てくるのでそれを入れる
	public void doRedo() {

		// チュートリアル時の制御
		if(tutorialManager.getTutorialFlag()) {
			return;
		}
			
		// undoPos is lowered but not below 0. At 0 the newest entry is shown, so redo is disabled.
		undoPos--;

		if(undoPos <= 0) {
			undoPos = 0;
		}

		// 戻りの上限、進の上限
		if (undoPos == 0) {
			redoBtn.interactable = false;
		}

		if(undoList.Count >= 2) {
			undoBtn.interactable = true;
		}

		// The sound comes from the first tile that the snapshot changes: SE_XMARK for a new cross,
		// SE_PAINT for a circle, SE_ERASE for a blank. The test runs before the tile is rewritten;
		// if nothing differs, the key stays empty.
		string seKey = string.Empty;


		// リストの情報を元にplayMatを編集
		for(int y=0;y<puzzleLoad.yLineMax;y++) {

			string playMatData = undoList[undoList.Count - 1 - undoPos][y];

			for(int x=0;x<puzzleLoad.xLineMax;x++) {

				string workMat = playMatData.Substring(x,1);

				string tileName = "tile_"+x+"_"+y;
				GameObject tileObj = playMat.transform.Find(tileName).gameObject;

				tileObj.transform.Find("frame_on").gameObject.SetActive(false);
				tileObj.transform.Find("frame_off").gameObject.SetActive(true);
				tileObj.transform.Find("pointer").gameObject.SetActive(false);

				if(seKey == string.Empty) {
					if(workMat == "0" && tileObj.transform.Find("batsu").gameObject.activeSelf == true) {
					} else if(workMat == "1" && tileObj.transform.Find("maru").gameObject.activeSelf == true) {
					} else if(workMat == "3" && tileObj.transform.Find("normal").gameObject.activeSelf == true) {
					} else {
						if(workMat == "0") {
							seKey = "SE_XMARK";
						} else if(workMat == "1") {
							seKey = "SE_PAINT";
						} else if(workMat == "3") {
							seKey = "SE_ERASE";
						} else {
							seKey = "SE_PAINT";
						}
					}
				}

				if(workMat == "0") {
					tileObj.transform.Find("normal").gameObject.SetActive(false);
					tileObj.transform.Find("maru").gameObject.SetActive(false);
					tileObj.transform.Find("batsu").gameObject.SetActive(true);
				} else if(workMat == "1") {
					tileObj.transform.Find("normal").gameObject.SetActive(false);
					tileObj.transform.Find("maru").gameObject.SetActive(true);
					tileObj.transform.Find("batsu").gameObject.SetActive(false);
				} else if(workMat == "3") {
					tileObj.transform.Find("normal").gameObject.SetActive(true);
					tileObj.transform.Find("maru").gameObject.SetActive(false);
					tileObj.transform.Find("batsu").gameObject.SetActive(false);
				}

			}
		}

		// Saves the board and updates the preview, then passes the next-older entry and the
		// restored one to usedNumberKeyManager.
		savePlayGameData();

		// おすすめの保存
		previewManager.updatePreviewManager(previewManager.loadPuzzleId,"normal");

		// 使用済み数字の判定(ひとつ古い盤情報と現在の盤情報を比較する)
		usedNumberKeyManager.setUsedNumberByUndoRedo(undoList[undoList.Count - 1 - undoPos - 1],undoList[undoList.Count - 1 - undoPos]);

		// 効果音
		soundManager.instance.Play(seKey);

	}

	// マス埋め補正
	public void fillTileBatsu(int xPos,int yPos) {

		// Only works when autoBatsuFlag is on and the tutorial is not running.
		if(autoBatsuFlag) {
			if(tutorialManager.getTutorialFlag() == false) {

				// 指定の方向にある問題用のフラグを立てる
				bool yFlag = true;
				// A line counts as complete when every clue slot in its list shows batsu; a line
				// with no clues passes, because the loop never clears its flag.
				bool xFlag = true;

				// 縦確認用
				for(int i=0;i<puzzleLoad.xLineQuestionList[yPos].Count;i++) {
					string tileName = "qTile_left_"+yPos+"_"+i;
					GameObject tileObj = rowKeyMat.transform.Find(tileName).gameObject;

					if(tileObj.transform.Find("batsu").gameObject.activeSelf == false) {
						yFlag = false;
						break;
					}
				}

				// 横確認用
				for(int i=0;i<puzzleLoad.yLineQuestionList[xPos].Count;i++) {
					string tileName = "qTile_top_"+xPos+"_"+i;
					GameObject tileObj = colKeyMat.transform.Find(tileName).gameObject;

					if(tileObj.transform.Find("batsu").gameObject.activeSelf == false) {
						xFlag = false;
						break;
					}
				}

				// 条件を満たしたので縦バツ埋め
				if(yFlag) {
					// For a complete row, every blank tile becomes a cross; circles and existing
					// crosses stay. The column block below does the same for column xPos.
					for(int i=0;i<puzzleLoad.xLineMax;i++) {

						string tileName = "tile_"+i+"_"+yPos;
						GameObject tileObj = playMat.transform.Find(tileName).gameObject;

						if(tileObj.transform.Find("normal").gameObject.activeSelf == true) {
							tileObj.transform.Find("normal").gameObject.SetActive(false);
							tileObj.transform.Find("batsu").gameObject.SetActive(true);
						}
					}
				}

				// 条件を満たしたので横バツ埋め
				if(xFlag) {
					for(int i=0;i<puzzleLoad.yLineMax;i++) {

						string tileName = "tile_"+xPos+"_"+i;
						GameObject tileObj = playMat.transform.Find(tileName).gameObject;

						if(tileObj.transform.Find("normal").gameObject.activeSelf == true) {
							tileObj.transform.Find("normal").gameObject.SetActive(false);
							tileObj.transform.Find("batsu").gameObject.SetActive(true);
						}
					}
				}
			}
		}
	}

	// 座標から行・列の番号を求める処理
	public int getYTileName(Vector2 vec) {

		// Starts from the last row and scans column 0 from the top, returning the first row whose
		// tile centre is below the point. With row centres 8, 7 and 6 and a point at y 6.4, row 2
		// is returned; a point below every row keeps the last row.
		int found = puzzleLoad.yLineMax - 1;

		// 際を計算 lastPosは最下層取る予定
		for(int y=0;y<puzzleLoad.yLineMax;y++) {

			string tileName = "tile_"+0+"_"+y;
			GameObject tileObj = playMat.transform.Find(tileName).gameObject;

			Vector2 tilePos1 = Camera.main.ScreenToWorldPoint(tileObj.transform.position);
			Vector2 tilePos2 = Camera.main.ScreenToWorldPoint(vec);

			if(tileObj.transform.position.y < vec.y) {
				found = y;
				break;
			}

		}

		// 寄せが複数表示されないよう、行が変わったら一回消す
		if(showLeftYoseLine != -1 && showLeftYoseLine != found) {
			// Moving to a different row clears every guide first, so only one row's guides are
			// shown at a time.
			allClearYose();
		}

		showLeftYoseLine = found;

		return found;

	}
	public int getXTileName(Vector2 vec) {

		// Starts from the last column and returns the first column whose tile centre is to the
		// right of the point. With centres -7, -6 and -5 and a point at x -6.3, column 1 is
		// returned.
		int found = puzzleLoad.xLineMax - 1;

		// 際を計算 firstPosは最左のタイルを取る予定
		for(int x=0;x<puzzleLoad.xLineMax;x++) {

			string tileName = "tile_"+x+"_"+0;
			GameObject tileObj = playMat.transform.Find(tileName).gameObject;

			Vector2 tilePos1 = Camera.main.ScreenToWorldPoint(tileObj.transform.position);
			Vector2 tilePos2 = Camera.main.ScreenToWorldPoint(vec);

			if(tileObj.transform.position.x > vec.x) {
				found = x;
				break;
			}
		}

		if(showTopYoseLine != -1 && showTopYoseLine != found) {
			allClearYose();
		}

		showTopYoseLine = found;

		return found;

	}

	// 横の寄せを表示する
	public void setYokoYose(int yPos) {

		// Copies row yPos's clue values, then places left guides by packing the clues from the
		// left with one gap between them, and right guides by packing them from the right. For a
		// 5-wide row with clues [2, 1], left guides go on x 0, 1 and 3, and right guides on x 4, 2
		// and 1.
		int listCount = puzzleLoad.xLineQuestionList[yPos].Count;
		int[] workCount = new int[listCount];

		for(int p=0;p<listCount;p++) {
			workCount[p] = puzzleLoad.xLineQuestionList[yPos][p];
		}

		// 出力用のパスを取る変数
		string tileName;

		int x = 0;

		// 左側
		for(int y=0;y<listCount;y++) {
			for(int p=0;p<workCount[y];p++) {
				tileName = "tile_"+x+"_"+yPos;
				GameObject tileObj = playMat.transform.Find(tileName).gameObject;

				// GameObject.Find looks the guide up by its global name, so an existing guide is
				// reused and only moved instead of duplicated.
				GameObject findObj = GameObject.Find("yoseLeft_"+x+"_"+yPos);
				if(findObj == null) {
					findObj = Instantiate (yosePrefab,tileObj.transform.position,Quaternion.identity);
					findObj.name = "yoseLeft_"+x+"_"+yPos;
					findObj.transform.parent = rowKeyMat.transform;
				} else {
					findObj = rowKeyMat.transform.Find("yoseLeft_"+x+"_"+yPos).gameObject;
				}

				// 位置の調整
				if(puzzleLoad.xLineMax == 15) {
					findObj.transform.position = new Vector2(tileObj.transform.position.x,tileObj.transform.position.y + 0.15f);
				} else if(puzzleLoad.xLineMax == 10) {
					findObj.transform.position = new Vector2(tileObj.transform.position.x - 0.10f,tileObj.transform.position.y + 0.30f);
				} else {
					findObj.transform.position = new Vector2(tileObj.transform.position.x - 0.20f,tileObj.transform.position.y + 0.50f);
				}

				// The negative scale flips the left guides to face the other way from the right
				// ones; the position nudge grows as the board gets smaller.
				findObj.transform.localScale = new Vector3(-0.8f,-0.5f,-0.5f);

				x++;
			}

			// 一つ空間をあける
			x++;
		}

		// The right side starts at the last column and walks the clues backwards from the last
		// one, so each run ends a gap before the next.
		x = puzzleLoad.xLineMax - 1;

		// 右側
		for(int y=listCount-1;y>=0;y--) {
			for(int p=0;p<workCount[y];p++) {
				tileName = "tile_"+x+"_"+yPos;
				GameObject tileObj = playMat.transform.Find(tileName).gameObject;

				GameObject findObj = GameObject.Find("yoseRight_"+x+"_"+yPos);
				if(findObj == null) {
					findObj = Instantiate (yosePrefab,tileObj.transform.position,Quaternion.identity);
					findObj.name = "yoseRight_"+x+"_"+yPos;
					findObj.transform.parent = rowKeyMat.transform;
				} else {
					findObj = rowKeyMat.transform.Find("yoseRight_"+x+"_"+yPos).gameObject;
				}

				// 位置の調整
				if(puzzleLoad.xLineMax == 15) {
					findObj.transform.position = new Vector2(tileObj.transform.position.x,tileObj.transform.position.y - 0.15f);
				} else if(puzzleLoad.xLineMax == 10) {
					findObj.transform.position = new Vector2(tileObj.transform.position.x + 0.10f,tileObj.transform.position.y - 0.30f);
				} else {
					findObj.transform.position = new Vector2(tileObj.transform.position.x + 0.20f,tileObj.transform.position.y - 0.50f);
				}

				findObj.transform.localScale = new Vector3(0.8f,0.5f,0.5f);

				x--;
			}

			// 一つ空間をあける
			x--;
		}

	}

	/// <summary>
	/// The same packing for column xPos: top guides from row 0 downwards and bottom guides from the
	/// last row upwards, rotated to point vertically. Clues [1, 2] in a 5-high column place top
	/// guides on y 0, 2 and 3, and bottom guides on y 4, 3 and 1.
	/// </summary>
	public void setTateYose(int xPos) {

		int listCount = puzzleLoad.yLineQuestionList[xPos].Count;
		int[] workCount = new int[listCount];

		for(int p=0;p<listCount;p++) {
			workCount[p] = puzzleLoad.yLineQuestionList[xPos][p];
		}

		// 上側
		int y = 0;

		for(int x=0;x<listCount;x++) {
			for(int p=0;p<workCount[x];p++) {

				// 出力用のパスを取る変数
				string tileName = "tile_"+xPos+"_"+y;
				GameObject tileObj = playMat.transform.Find(tileName).gameObject;

				GameObject findObj = GameObject.Find("yoseTop_"+xPos+"_"+y);
				if(findObj == null) {
					findObj = Instantiate (yosePrefab,tileObj.transform.position,Quaternion.identity);
					findObj.name = "yoseTop_"+xPos+"_"+y;
					findObj.transform.parent = colKeyMat.transform;
				} else {
					findObj = colKeyMat.transform.Find("yoseTop_"+xPos+"_"+y).gameObject;
				}

				//初期位置を設定
				if(puzzleLoad.xLineMax == 15) {
					findObj.transform.position = new Vector2(tileObj.transform.position.x - 0.20f,tileObj.transform.position.y + 0.10f);
				} else if(puzzleLoad.xLineMax == 10) {
					findObj.transform.position = new Vector2(tileObj.transform.position.x - 0.20f,tileObj.transform.position.y + 0.15f);
				} else {
					findObj.transform.position = new Vector2(tileObj.transform.position.x - 0.50f,tileObj.transform.position.y + 0.20f);
				}

				findObj.transform.localScale = new Vector3(-0.8f,-0.5f,-0.5f);
				findObj.transform.eulerAngles = new Vector3(0,0,-90);

				y++;
			}

			// 一つ空間をあける
			y++;
		}

		y = puzzleLoad.yLineMax - 1;

		for(int x=listCount-1;x>=0;x--) {
			for(int p=0;p<workCount[x];p++) {

				// 出力用のパスを取る変数
				string tileName = "tile_"+xPos+"_"+y;
				GameObject tileObj = playMat.transform.Find(tileName).gameObject;

				GameObject findObj = GameObject.Find("yoseBot_"+xPos+"_"+y);
				if(findObj == null) {
					findObj = Instantiate (yosePrefab,tileObj.transform.position,Quaternion.identity);
					findObj.name = "yoseBot_"+xPos+"_"+y;
					findObj.transform.parent = colKeyMat.transform;
				} else {
					findObj = colKeyMat.transform.Find("yoseBot_"+xPos+"_"+y).gameObject;
				}

				//初期位置を設定
				if(puzzleLoad.xLineMax == 15) {
					findObj.transform.position = new Vector2(tileObj.transform.position.x + 0.20f,tileObj.transform.position.y - 0.10f);
				} else if(puzzleLoad.xLineMax == 10) {
					findObj.transform.position = new Vector2(tileObj.transform.position.x + 0.20f,tileObj.transform.position.y - 0.15f);
				} else {
					findObj.transform.position = new Vector2(tileObj.transform.position.x + 0.50f,tileObj.transform.position.y - 0.20f);
				}

				findObj.transform.localScale = new Vector3(0.8f,0.5f,0.5f);
				findObj.transform.eulerAngles = new Vector3(0,0,270);

				y--;
			}

			// 一つ空間をあける
			y--;
		}

	}


	// 寄せを消す
	public void allClearYose() {
		// Forgets both shown lines, then searches every position for all four guide names and
		// destroys what it finds. GameObject.Find only returns active objects, so only active
		// guides are removed.
		showLeftYoseLine = -1;
		showTopYoseLine = -1;

		for(int y=0;y<puzzleLoad.yLineMax;y++) {
			for(int x=0;x<puzzleLoad.xLineMax;x++) {

				string tileName = "yoseLeft_"+x+"_"+y;
				GameObject tileObj = null;
				tileObj = GameObject.Find(tileName);
				if(tileObj != null) {
					Destroy(tileObj);
				}

				tileName = "yoseRight_"+x+"_"+y;
				tileObj = null;
				tileObj = GameObject.Find(tileName);
				if(tileObj != null) {
					Destroy(tileObj);
				}

				tileName = "yoseTop_"+x+"_"+y;
				tileObj = null;
				tileObj = GameObject.Find(tileName);
				if(tileObj != null) {
					Destroy(tileObj);
				}

				tileName = "yoseBot_"+x+"_"+y;
				tileObj = null;
				tileObj = GameObject.Find(tileName);
				if(tileObj != null) {
					Destroy(tileObj);
				}

			}
		}
	}

	// 何マス塗ったかカウント表示の初期化
	public void initCountANumber() {
		// Hides the count label together with its base and all sixteen digits.
		countANumber.SetActive(false);
		countANumber.transform.Find("base").gameObject.SetActive(false);
		countANumber.transform.Find("num_0").gameObject.SetActive(false);
		countANumber.transform.Find("num_1").gameObject.SetActive(false);
		countANumber.transform.Find("num_2").gameObject.SetActive(false);
		countANumber.transform.Find("num_3").gameObject.SetActive(false);
		countANumber.transform.Find("num_4").gameObject.SetActive(false);
		countANumber.transform.Find("num_5").gameObject.SetActive(false);
		countANumber.transform.Find("num_6").gameObject.SetActive(false);
		countANumber.transform.Find("num_7").gameObject.SetActive(false);
		countANumber.transform.Find("num_8").gameObject.SetActive(false);
		countANumber.transform.Find("num_9").gameObject.SetActive(false);
		countANumber.transform.Find("num_10").gameObject.SetActive(false);
		countANumber.transform.Find("num_11").gameObject.SetActive(false);
		countANumber.transform.Find("num_12").gameObject.SetActive(false);
		countANumber.transform.Find("num_13").gameObject.SetActive(false);
		countANumber.transform.Find("num_14").gameObject.SetActive(false);
		countANumber.transform.Find("num_15").gameObject.SetActive(false);
	}

	// 何マス塗ったかカウント表示
	public void showCountANumber(int num,Vector3 pointerPos) {

		// 盤の端
		GameObject tile_0_0 = playMat.transform.Find("tile_0_0").gameObject;
		string tile_x_y;

		// Picks the bottom-right tile from the board width: 5 gives tile_4_4, 10 gives tile_9_9,
		// and any other width tile_14_14. The label is kept inside the box between that tile and
		// tile_0_0.
		if(puzzleLoad.xLineMax == 5) {
			tile_x_y = "tile_4_4";
		} else if(puzzleLoad.xLineMax == 10) {
			tile_x_y = "tile_9_9";
		} else {
			tile_x_y = "tile_14_14";
		}
		GameObject tile_wall = playMat.transform.Find(tile_x_y).gameObject;

		// 数値を指定
		bool getFound = false;
		// Turns num into its child name; only 0 to 15 have digits.
		string setNumStr = "num_";

		if(num == 0) {
			setNumStr += "0";
		} else if(num == 1) {
			setNumStr += "1";
		} else if(num == 2) {
			setNumStr += "2";
		} else if(num == 3) {
			setNumStr += "3";
		} else if(num == 4) {
			setNumStr += "4";
		} else if(num == 5) {
			setNumStr += "5";
		} else if(num == 6) {
			setNumStr += "6";
		} else if(num == 7) {
			setNumStr += "7";
		} else if(num == 8) {
			setNumStr += "8";
		} else if(num == 9) {
			setNumStr += "9";
		} else if(num == 10) {
			setNumStr += "10";
		} else if(num == 11) {
			setNumStr += "11";
		} else if(num == 12) {
			setNumStr += "12";
		} else if(num == 13) {
			setNumStr += "13";
		} else if(num == 14) {
			setNumStr += "14";
		} else if(num == 15) {
			setNumStr += "15";
		}

		// 違う数値を通知したら描写
		if(countANumber.transform.Find(setNumStr).gameObject.activeSelf == false) {
			// The label is only repositioned when the digit shown changes, so it does not follow
			// the pointer while the count stays the same.
			getFound = true;
		}

		// 数字を更新
		countANumber.SetActive(true);
		countANumber.transform.Find("base").gameObject.SetActive(true);
		if(getFound == true) {
			countANumber.transform.Find("num_0").gameObject.SetActive(false);
			countANumber.transform.Find("num_1").gameObject.SetActive(false);
			countANumber.transform.Find("num_2").gameObject.SetActive(false);
			countANumber.transform.Find("num_3").gameObject.SetActive(false);
			countANumber.transform.Find("num_4").gameObject.SetActive(false);
			countANumber.transform.Find("num_5").gameObject.SetActive(false);
			countANumber.transform.Find("num_6").gameObject.SetActive(false);
			countANumber.transform.Find("num_7").gameObject.SetActive(false);
			countANumber.transform.Find("num_8").gameObject.SetActive(false);
			countANumber.transform.Find("num_9").gameObject.SetActive(false);
			countANumber.transform.Find("num_10").gameObject.SetActive(false);
			countANumber.transform.Find("num_11").gameObject.SetActive(false);
			countANumber.transform.Find("num_12").gameObject.SetActive(false);
			countANumber.transform.Find("num_13").gameObject.SetActive(false);
			countANumber.transform.Find("num_14").gameObject.SetActive(false);
			countANumber.transform.Find("num_15").gameObject.SetActive(false);
			countANumber.transform.Find(setNumStr).gameObject.SetActive(true);

			float rx = countANumber.transform.Find("base").gameObject.GetComponent<SpriteRenderer>().bounds.size.x;
			float ry = countANumber.transform.Find("base").gameObject.GetComponent<SpriteRenderer>().bounds.size.y;

			// The default offset is two and a half label widths left and one and a half heights
			// up. Each axis is flipped when it would pass the board's left or right edge, or above
			// the top or below the bottom. With a width of 1, a pointer 1 unit right of tile_0_0
			// moves the label from -2.5 to +2.5.
			float rxtIndex = -rx*2-rx/2;
			float ryIndex = ry*2-ry/2;

			// 端を超えてたら内側に入れる
			if(tile_0_0.transform.position.x > (pointerPos.x+rxtIndex)) {
				rxtIndex *= -1;
			}

			if(tile_wall.transform.position.x < (pointerPos.x+rxtIndex)) {
				rxtIndex *= -1;
			}

			if(tile_0_0.transform.position.y < (pointerPos.y+ryIndex)) {
				ryIndex *= -1;
			}

			if(tile_wall.transform.position.y > (pointerPos.y+ryIndex)) {
				ryIndex *= -1;
			}

			countANumber.transform.position = new Vector3(pointerPos.x+rxtIndex,pointerPos.y+ryIndex,pointerPos.z);
		}

	}

	// 何マス塗ったかカウント非表示
	public void stopCountANumber() {
		// Hides the label and clears every digit. The next showCountANumber therefore always sees
		// a changed digit and places the label again.
		countANumber.SetActive(false);
		countANumber.transform.Find("base").gameObject.SetActive(true);
		countANumber.transform.Find("num_0").gameObject.SetActive(false);
		countANumber.transform.Find("num_1").gameObject.SetActive(false);
		countANumber.transform.Find("num_2").gameObject.SetActive(false);
		countANumber.transform.Find("num_3").gameObject.SetActive(false);
		countANumber.transform.Find("num_4").gameObject.SetActive(false);
		countANumber.transform.Find("num_5").gameObject.SetActive(false);
		countANumber.transform.Find("num_6").gameObject.SetActive(false);
		countANumber.transform.Find("num_7").gameObject.SetActive(false);
		countANumber.transform.Find("num_8").gameObject.SetActive(false);
		countANumber.transform.Find("num_9").gameObject.SetActive(false);
		countANumber.transform.Find("num_10").gameObject.SetActive(false);
		countANumber.transform.Find("num_11").gameObject.SetActive(false);
		countANumber.transform.Find("num_12").gameObject.SetActive(false);
		countANumber.transform.Find("num_13").gameObject.SetActive(false);
		countANumber.transform.Find("num_14").gameObject.SetActive(false);
		countANumber.transform.Find("num_15").gameObject.SetActive(false);
	}

	// 遷移勧誘の初期化
	public void initCountGuideMode() {
		// Creates one hidden guide object per column ("gTile_yoko_x") and one per row
		// ("gTile_tate_y") under playMat. setCountGuideMode moves and reveals these instead of
		// creating new ones.
		for(int x=0;x<puzzleLoad.xLineMax;x++) {
			Vector2 pos = new Vector2(0.0f,0.0f);
			GameObject tileObj = Instantiate (countGuidePrefab,pos,Quaternion.identity);
			tileObj.transform.parent = playMat.transform;
			tileObj.name = "gTile_yoko_"+x;
			tileObj.transform.Find("base").gameObject.SetActive(false);
			tileObj.transform.Find("num_0").gameObject.SetActive(false);
			tileObj.transform.Find("num_1").gameObject.SetActive(false);
			tileObj.transform.Find("num_2").gameObject.SetActive(false);
			tileObj.transform.Find("num_3").gameObject.SetActive(false);
			tileObj.transform.Find("num_4").gameObject.SetActive(false);
			tileObj.transform.Find("num_5").gameObject.SetActive(false);
			tileObj.transform.Find("num_6").gameObject.SetActive(false);
			tileObj.transform.Find("num_7").gameObject.SetActive(false);
			tileObj.transform.Find("num_8").gameObject.SetActive(false);
			tileObj.transform.Find("num_9").gameObject.SetActive(false);
			tileObj.transform.Find("num_10").gameObject.SetActive(false);
			tileObj.transform.Find("num_11").gameObject.SetActive(false);
			tileObj.transform.Find("num_12").gameObject.SetActive(false);
			tileObj.transform.Find("num_13").gameObject.SetActive(false);
			tileObj.transform.Find("num_14").gameObject.SetActive(false);
			tileObj.transform.Find("num_15").gameObject.SetActive(false);
		}

		for(int y=0;y<puzzleLoad.yLineMax;y++) {
			Vector2 pos = new Vector2(0.0f,0.0f);
			GameObject tileObj = Instantiate (countGuidePrefab,pos,Quaternion.identity);
			tileObj.transform.parent = playMat.transform;
			tileObj.name = "gTile_tate_"+y;
			tileObj.transform.Find("base").gameObject.SetActive(false);
			tileObj.transform.Find("num_0").gameObject.SetActive(false);
			tileObj.transform.Find("num_1").gameObject.SetActive(false);
			tileObj.transform.Find("num_2").gameObject.SetActive(false);
			tileObj.transform.Find("num_3").gameObject.SetActive(false);
			tileObj.transform.Find("num_4").gameObject.SetActive(false);
			tileObj.transform.Find("num_5").gameObject.SetActive(false);
			tileObj.transform.Find("num_6").gameObject.SetActive(false);
			tileObj.transform.Find("num_7").gameObject.SetActive(false);
			tileObj.transform.Find("num_8").gameObject.SetActive(false);
			tileObj.transform.Find("num_9").gameObject.SetActive(false);
			tileObj.transform.Find("num_10").gameObject.SetActive(false);
			tileObj.transform.Find("num_11").gameObject.SetActive(false);
			tileObj.transform.Find("num_12").gameObject.SetActive(false);
			tileObj.transform.Find("num_13").gameObject.SetActive(false);
			tileObj.transform.Find("num_14").gameObject.SetActive(false);
			tileObj.transform.Find("num_15").gameObject.SetActive(false);
		}
	}

	// 遷移勧誘
	public void setCountGuideMode(string tileName) {
		// Counts the unbroken circles running left, right, up and down from the given tile. Each
		// run includes the tile itself, and a base is shown over every circle counted.
		countGuideMode = true;
		int tileName_x = int.Parse(getTileNumberX(tileName));
		int tileName_y = int.Parse(getTileNumberY(tileName));

		// 判定用
		int count_rightSide = 0;
		int count_leftSide = 0;
		int count_topSide = 0;
		int count_bottomSide = 0;

		// 左上オブジェクト名
		string leftSide_objName = string.Empty;
		string rightSide_objName = string.Empty;

		string topSide_objName = string.Empty;
		string bottomSide_objName = string.Empty;

		// 左方向にマルが続く限りカウント+1
		int tileNum = tileName_x;
		// Each loop stores its last hit, so the name left in leftSide_objName is the farthest
		// circle of that run.
		for(int i=tileNum;i>=0;i--) {

			string tileNameWork = "tile_"+i+"_"+tileName_y;
			GameObject tileObj = playMat.transform.Find(tileNameWork).gameObject;

			if(tileObj.transform.Find("maru").gameObject.activeSelf == true) {
				string tmpTileName = "gTile_yoko_"+i;
				GameObject gTile = playMat.transform.Find(tmpTileName).gameObject;
				gTile.transform.position = tileObj.transform.position;
				gTile.SetActive(true);
				gTile.transform.Find("base").gameObject.SetActive(true);
				leftSide_objName = tmpTileName;

				count_leftSide++;
			} else {
				break;
			}
		}

		tileNum = puzzleLoad.xLineMax;
		for(int i=tileName_x;i<tileNum;i++) {

			string tileNameWork = "tile_"+i+"_"+tileName_y;
			GameObject tileObj = playMat.transform.Find(tileNameWork).gameObject;

			if(tileObj.transform.Find("maru").gameObject.activeSelf == true) {
				string tmpTileName = "gTile_yoko_"+i;
				GameObject gTile = playMat.transform.Find(tmpTileName).gameObject;
				gTile.transform.position = tileObj.transform.position;
				gTile.SetActive(true);
				gTile.transform.Find("base").gameObject.SetActive(true);
				rightSide_objName = tmpTileName;

				count_rightSide++;
			} else {
				break;
			}
		}

		tileNum = tileName_y;
		for(int i=tileNum;i>=0;i--) {

			string tileNameWork = "tile_"+tileName_x+"_"+i;
			GameObject tileObj = playMat.transform.Find(tileNameWork).gameObject;

			if(tileObj.transform.Find("maru").gameObject.activeSelf == true) {
				string tmpTileName = "gTile_tate_"+i;
				GameObject gTile = playMat.transform.Find(tmpTileName).gameObject;
				gTile.transform.position = tileObj.transform.position;
				gTile.SetActive(true);
				gTile.transform.Find("base").gameObject.SetActive(true);
				topSide_objName = tmpTileName;

				count_topSide++;
			} else {
				break;
			}
		}

		tileNum = puzzleLoad.xLineMax;
		for(int i=tileName_y;i<tileNum;i++) {

			string tileNameWork = "tile_"+tileName_x+"_"+i;
			GameObject tileObj = playMat.transform.Find(tileNameWork).gameObject;

			if(tileObj.transform.Find("maru").gameObject.activeSelf == true) {
				string tmpTileName = "gTile_tate_"+i;
				GameObject gTile = playMat.transform.Find(tmpTileName).gameObject;
				gTile.transform.position = tileObj.transform.position;
				gTile.SetActive(true);
				gTile.transform.Find("base").gameObject.SetActive(true);
				bottomSide_objName = tmpTileName;

				count_bottomSide++;
			} else {
				break;
			}
		}

		// 数が多い場所を優先して表示
		string tileWork_0 = string.Empty;
		// The row total is left plus right minus 1, since the tile was counted twice. It is shown
		// on the far end of the longer side, with ties going right, and only when it is 2 or more.
		// With circles on x 1 to 4 and the tile at x 2, the runs are 2 and 3, so num_4 appears on
		// gTile_yoko_4.
		int tileNum_0 = 0;
		if(count_leftSide <= count_rightSide) {
			tileWork_0 = rightSide_objName;
		} else {
			tileWork_0 = leftSide_objName;
		}

		// If the starting tile is not a circle, both runs are 0, the total is -1 and no number is
		// shown.
		tileNum_0 = count_leftSide + count_rightSide - 1;
		if(tileNum_0 >= 2) {
			GameObject tileObj = playMat.transform.Find(tileWork_0).gameObject;
			tileObj.transform.Find("num_"+tileNum_0).gameObject.SetActive(true);
		}



		string tileWork_1 = string.Empty;
		tileNum_0 = 0;
		if(count_topSide <= count_bottomSide) {
			tileWork_1 = bottomSide_objName;
		} else {
			tileWork_1 = topSide_objName;
		}

		tileNum_0 = count_topSide + count_bottomSide - 1;
		if(tileNum_0 >= 2) {
			GameObject tileObj = playMat.transform.Find(tileWork_1).gameObject;
			tileObj.transform.Find("num_"+tileNum_0).gameObject.SetActive(true);
		}
	}

	// 遷移勧誘の削除
	public void stopCountGuideMode() {
		// Hides every row and column guide with all its parts, but only when a guide is active.
		if(countGuideMode == true) {
			countGuideMode = false;
			for(int x=0;x<puzzleLoad.xLineMax;x++) {
				string tmpTileName = "gTile_yoko_"+x;
				GameObject gTile = playMat.transform.Find(tmpTileName).gameObject;
				gTile.SetActive(false);
				gTile.transform.Find("base").gameObject.SetActive(false);
				gTile.transform.Find("num_0").gameObject.SetActive(false);
				gTile.transform.Find("num_1").gameObject.SetActive(false);
				gTile.transform.Find("num_2").gameObject.SetActive(false);
				gTile.transform.Find("num_3").gameObject.SetActive(false);
				gTile.transform.Find("num_4").gameObject.SetActive(false);
				gTile.transform.Find("num_5").gameObject.SetActive(false);
				gTile.transform.Find("num_6").gameObject.SetActive(false);
				gTile.transform.Find("num_7").gameObject.SetActive(false);
				gTile.transform.Find("num_8").gameObject.SetActive(false);
				gTile.transform.Find("num_9").gameObject.SetActive(false);
				gTile.transform.Find("num_10").gameObject.SetActive(false);
				gTile.transform.Find("num_11").gameObject.SetActive(false);
				gTile.transform.Find("num_12").gameObject.SetActive(false);
				gTile.transform.Find("num_13").gameObject.SetActive(false);
				gTile.transform.Find("num_14").gameObject.SetActive(false);
				gTile.transform.Find("num_15").gameObject.SetActive(false);
			}

			for(int y=0;y<puzzleLoad.yLineMax;y++) {
				string tmpTileName = "gTile_tate_"+y;
				GameObject gTile = playMat.transform.Find(tmpTileName).gameObject;
				gTile.SetActive(false);
				gTile.transform.Find("base").gameObject.SetActive(false);
				gTile.transform.Find("num_0").gameObject.SetActive(false);
				gTile.transform.Find("num_1").gameObject.SetActive(false);
				gTile.transform.Find("num_2").gameObject.SetActive(false);
				gTile.transform.Find("num_3").gameObject.SetActive(false);
				gTile.transform.Find("num_4").gameObject.SetActive(false);
				gTile.transform.Find("num_5").gameObject.SetActive(false);
				gTile.transform.Find("num_6").gameObject.SetActive(false);
				gTile.transform.Find("num_7").gameObject.SetActive(false);
				gTile.transform.Find("num_8").gameObject.SetActive(false);
				gTile.transform.Find("num_9").gameObject.SetActive(false);
				gTile.transform.Find("num_10").gameObject.SetActive(false);
				gTile.transform.Find("num_11").gameObject.SetActive(false);
				gTile.transform.Find("num_12").gameObject.SetActive(false);
				gTile.transform.Find("num_13").gameObject.SetActive(false);
				gTile.transform.Find("num_14").gameObject.SetActive(false);
				gTile.transform.Find("num_15").gameObject.SetActive(false);
			}
		}

	}

	// 遷移勧誘が働いているか取得用
	public bool getCountGuideMode() {
		return countGuideMode;
	}

	// ヒットライン初期化
	public void initHitline() {

		// One hidden horizontal line per row, at tile_0_y, and one vertical line per column, at
		// tile_x_0 rotated 270 degrees. They are named "hitLine_yoko_y" and "hitLine_tate_x" for
		// setHitline and stopHitline.
		string tmpTileName = "tile_0_0";

		GameObject tileObj = playMat.transform.Find(tmpTileName).gameObject;
		float rx = tileObj.transform.Find("normal").gameObject.GetComponent<SpriteRenderer>().bounds.size.x;
		float ry = tileObj.transform.Find("normal").gameObject.GetComponent<SpriteRenderer>().bounds.size.y;

		// 盤の数だけ作成
		for(int y=0;y<puzzleLoad.xLineMax;y++) {
			tmpTileName = "tile_0_"+y;

			tileObj = playMat.transform.Find(tmpTileName).gameObject;
			Vector2 pos = new Vector2(tileObj.transform.position.x+(ry*0),tileObj.transform.position.y);

			GameObject tile = Instantiate (hitLinePrefab,pos,Quaternion.identity);
			tile.transform.parent = playMat.transform;

			tile.name = "hitLine_yoko_"+y;
			tile.SetActive(false);
		}

		for(int x=0;x<puzzleLoad.yLineMax;x++) {
			tmpTileName = "tile_"+x+"_0";

			tileObj = playMat.transform.Find(tmpTileName).gameObject;
			Vector2 pos = new Vector2(tileObj.transform.position.x,tileObj.transform.position.y-(rx*0));

			GameObject tile = Instantiate (hitLinePrefab,pos,Quaternion.identity);
			tile.transform.parent = playMat.transform;

			tile.name = "hitLine_tate_"+x;
			tile.SetActive(false);
			tile.transform.Rotate(new Vector3(0,0,270));

		}
	}

	// 完成した盤にヒットライン表示
	public void setHitline(int num,string dir) {
		// "YOKO" selects the row line with this index; any other direction string selects the
		// column line.
		int searchNum = num;

		string lineName = string.Empty;
		if(dir == "YOKO") {
			lineName = "hitLine_yoko_"+searchNum;
		} else {
			lineName = "hitLine_tate_"+searchNum;
		}

		GameObject hitLineObj = playMat.transform.Find(lineName).gameObject;

		// 再アクティベートして最初から再生
		hitLineObj.SetActive(false);
		hitLineObj.SetActive(true);

		soundManager.instance.Play("SE_LINE");

	}

	// ヒットラインを消す
	public void stopHitline(int num,string dir) {
		// Uses the same name rule as setHitline.
		int searchNum = num;

		string lineName = string.Empty;
		if(dir == "YOKO") {
			lineName = "hitLine_yoko_"+searchNum;
		} else {
			lineName = "hitLine_tate_"+searchNum;
		}

		GameObject hitLineObj = playMat.transform.Find(lineName).gameObject;
		hitLineObj.SetActive(false);

	}

	/// <summary>
	/// Per-line permissions: tateLineEffectOk is indexed by row and yokoLineEffectOk by column, as
	/// setLineEffectFlag and checkHitline use them.
	/// </summary>
	bool[] tateLineEffectOk;
	bool[] yokoLineEffectOk;

	// エフェクト許可を出す配列を初期化
	public void clearLineEffectFlag() {
		for(int i=0;i<puzzleLoad.xLineMax;i++) {
			tateLineEffectOk[i] = false;
			yokoLineEffectOk[i] = false;
		}
	}

	// エフェクト許可を出す
	public void setLineEffectFlag(string tileName) {
		string xPos = getTileNumberX(tileName);
		string yPos = getTileNumberY(tileName);

		int xPos_int = int.Parse(xPos);
		int yPos_int = int.Parse(yPos);

		// A tile name such as "tile_3_1" allows the hit line of row 1 and of column 3.
		tateLineEffectOk[yPos_int] = true;
		yokoLineEffectOk[xPos_int] = true;
	}

	//　ヒットラインが系にかかってるかチェックして問題ない場合は回す
	public void checkHitline(int xPos,int yPos) {
		// A row completes when all of its left clue slots show batsu, and a column when all of its
		// top slots do; a line with no clues passes. Completion only plays when that line's
		// permission is set. For example, a full row 1 whose flag was never set by a circle change
		// gets stopHitline instead.
		bool yFlag = true;
		bool xFlag = true;

		int getMode = gameBtnObj.GetComponent<gameBtn>().getMode();

		// 縦確認用
		for(int i=0;i<puzzleLoad.xLineQuestionList[yPos].Count;i++) {
			string tileName = "qTile_left_"+yPos+"_"+i;
			GameObject tileObj = rowKeyMat.transform.Find(tileName).gameObject;

			if(tileObj.transform.Find("batsu").gameObject.activeSelf == false) {
				yFlag = false;
				break;
			}
		}

		// 横確認用
		for(int i=0;i<puzzleLoad.yLineQuestionList[xPos].Count;i++) {
			string tileName = "qTile_top_"+xPos+"_"+i;
			GameObject tileObj = colKeyMat.transform.Find(tileName).gameObject;

			if(tileObj.transform.Find("batsu").gameObject.activeSelf == false) {
				xFlag = false;
				break;
			}
		}

		// 許可が出ていなかったら演出しない
		if(yFlag == true && tateLineEffectOk[yPos] == false) {
			yFlag = false;
		}

		if(xFlag == true && yokoLineEffectOk[xPos] == false) {
			xFlag = false;
		}

		// 条件を満たしたので縦ヒット
		if(yFlag == true) {
			// A complete, permitted line plays its hit line and recolours its clue bases; any
			// other line has its hit line hidden.
			setHitline(yPos,"YOKO");
			changeQTileBg(yPos,"YOKO");
		} else {
			stopHitline(yPos,"YOKO");
		}

		// 条件を満たしたので横ヒット
		if(xFlag == true) {
			setHitline(xPos,"TATE");
			changeQTileBg(xPos,"TATE");
		} else {
			stopHitline(xPos,"TATE");
		}

	}

	// qtileの補正(後から条件満たしたらqtileの画像を塗り替えるよう)
	public void changeQTileBg(int num,string dir) {
		// Gives every clue slot in the row ("YOKO") or column its answered base sprite.
		// stopHitline leaves these sprites as they are.
		int number = num;
		int count = 0;
		if(dir == "YOKO") {
			count = puzzleLoad.xLineQuestionList[num].Count;
		} else {
			count = puzzleLoad.yLineQuestionList[num].Count;
		}

		string tileName = string.Empty;

		for(int i=0;i<count;i++) {
			GameObject tileObj;
			if(dir == "YOKO") {
				tileName = "qTile_left_"+num+"_"+i;
				tileObj = rowKeyMat.transform.Find(tileName).gameObject;
			} else {
				tileName = "qTile_top_"+num+"_"+i;
				tileObj = colKeyMat.transform.Find(tileName).gameObject;
			}

			tileRenderer = tileObj.transform .Find("base") .gameObject.GetComponent<SpriteRenderer>();
			tileRenderer.sprite = answerQTileBgSprite;
		}
	}


	// ミラクルカーソル補正
	public Vector3 doMiracleOffset(Vector3 TocuhPos,string objName) {

		// Nudges a touch point toward a neighbouring tile whose answer matches the current tool.
		// Neighbours outside the board keep the "壁" marker, and their distance stays at -1.
		float rx1 = 0.15f;
		float ry1 = 0.15f;

		float rx2 = 1.20f;

		float rightMove = 0.0f;
		float topMove = 0.0f;

		// 座標チェック用(範囲外は壁)
		string red_lup = "壁";
		string red_up = "壁";
		string red_rup = "壁";
		string red_lef = "壁";
		string red_cen = "壁";
		string red_rig = "壁";
		string red_ldo = "壁";
		string red_rdo = "壁";
		string red_ddo = "壁";

		// The nine names cover the 3×3 block around the touched tile. Here red_rdo is the tile
		// directly below and red_ddo the one below and to the right.
		int instance_x = int.Parse(getTileNumberX(objName));
		int instance_y = int.Parse(getTileNumberY(objName));

		int max_x = puzzleLoad.xLineMax - 1;
		int max_y = puzzleLoad.yLineMax - 1;

		if(instance_x-1>=0 && instance_y-1>=0) {
			red_lup = "tile_"+(instance_x-1)+"_"+(instance_y-1);
		}

		if(instance_x-0>=0 && instance_y-1>=0) {
			red_up = "tile_"+(instance_x-0)+"_"+(instance_y-1);
 	 	}

		if(instance_x+1<=max_x && instance_y-1>=0) {
			red_rup = "tile_"+(instance_x+1)+"_"+(instance_y-1);
		}

		if(instance_x-1>=0 && instance_y+0>=0) {
			red_lef = "tile_"+(instance_x-1)+"_"+(instance_y+0);
		}

		if(instance_x-0>=0 && instance_y+0>=0) {
			red_cen = "tile_"+(instance_x+0)+"_"+(instance_y+0);
		}

		if(instance_x+1<=max_x && instance_y+0>=0) {
			red_rig = "tile_"+(instance_x+1)+"_"+(instance_y+0);
		}

		if(instance_x-1>=0 && instance_y+1<=max_y) {
			red_ldo = "tile_"+(instance_x-1)+"_"+(instance_y+1);
		}

		if(instance_x-0>=0 && instance_y+1<=max_y) {
			red_rdo = "tile_"+(instance_x-0)+"_"+(instance_y+1);
		}

		if(instance_x+1<=max_x && instance_y+1<=max_y) {
			red_ddo = "tile_"+(instance_x+1)+"_"+(instance_y+1);
		}

		// For each neighbour on the board, this records its shown state ("-" blank, "o" circle,
		// "x" cross) and its distance from the touch point.
		string ff_lup = "壁";
		string ff_up = "壁";
		string ff_rup = "壁";
		string ff_lef = "壁";
		string ff_cen = "壁";
		string ff_rig = "壁";
		string ff_ldo = "壁";
		string ff_rdo = "壁";
		string ff_ddo = "壁";
		float length_lup = -1.0f;
		float length_up = -1.0f;
		float length_rup = -1.0f;
		float length_lef = -1.0f;
		float length_cen = -1.0f;
		float length_rig = -1.0f;
		float length_ldo = -1.0f;
		float length_rdo = -1.0f;
		float length_ddo = -1.0f;

		if(red_lup != "壁") {
			GameObject tileObj = playMat.transform.Find(red_lup).gameObject;
			if(tileObj.transform.Find("normal").gameObject.activeSelf == true) {
				ff_lup = "-";
			} else if(tileObj.transform.Find("maru").gameObject.activeSelf == true) {
				ff_lup = "o";
			} else if(tileObj.transform.Find("batsu").gameObject.activeSelf == true) {
				ff_lup = "x";
			}

			length_lup = Vector2.Distance(TocuhPos,tileObj.transform.position);
		}

		if(red_up != "壁") {
			GameObject tileObj = playMat.transform.Find(red_up).gameObject;
			if(tileObj.transform.Find("normal").gameObject.activeSelf == true) {
				ff_up = "-";
			} else if(tileObj.transform.Find("maru").gameObject.activeSelf == true) {
				ff_up = "o";
			} else if(tileObj.transform.Find("batsu").gameObject.activeSelf == true) {
				ff_up = "x";
			}

			length_up = Vector2.Distance(TocuhPos,tileObj.transform.position);
		}

		if(red_rup != "壁") {
			GameObject tileObj = playMat.transform.Find(red_rup).gameObject;
			if(tileObj.transform.Find("normal").gameObject.activeSelf == true) {
				ff_rup = "-";
			} else if(tileObj.transform.Find("maru").gameObject.activeSelf == true) {
				ff_rup = "o";
			} else if(tileObj.transform.Find("batsu").gameObject.activeSelf == true) {
				ff_rup = "x";
			}
			length_rup = Vector2.Distance(TocuhPos,tileObj.transform.position);
		}

		if(red_lef != "壁") {
			GameObject tileObj = playMat.transform.Find(red_lef).gameObject;
			if(tileObj.transform.Find("normal").gameObject.activeSelf == true) {
				ff_lef = "-";
			} else if(tileObj.transform.Find("maru").gameObject.activeSelf == true) {
				ff_lef = "o";
			} else if(tileObj.transform.Find("batsu").gameObject.activeSelf == true) {
				ff_lef = "x";
			}

			length_lef = Vector2.Distance(TocuhPos,tileObj.transform.position);
		}

		if(red_cen != "壁") {
			GameObject tileObj = playMat.transform.Find(red_cen).gameObject;
			if(tileObj.transform.Find("normal").gameObject.activeSelf == true) {
				ff_cen = "-";
			} else if(tileObj.transform.Find("maru").gameObject.activeSelf == true) {
				ff_cen = "o";
			} else if(tileObj.transform.Find("batsu").gameObject.activeSelf == true) {
				ff_cen = "x";
			}

			length_cen = Vector2.Distance(TocuhPos,tileObj.transform.position);
		}

		if(red_rig != "壁") {
			GameObject tileObj = playMat.transform.Find(red_rig).gameObject;
			if(tileObj.transform.Find("normal").gameObject.activeSelf == true) {
				ff_rig = "-";
			} else if(tileObj.transform.Find("maru").gameObject.activeSelf == true) {
				ff_rig = "o";
			} else if(tileObj.transform.Find("batsu").gameObject.activeSelf == true) {
				ff_rig = "x";
			}

			length_rig = Vector2.Distance(TocuhPos,tileObj.transform.position);
		}

		if(red_ldo != "壁") {
			GameObject tileObj = playMat.transform.Find(red_ldo).gameObject;
			if(tileObj.transform.Find("normal").gameObject.activeSelf == true) {
				ff_ldo = "-";
			} else if(tileObj.transform.Find("maru").gameObject.activeSelf == true) {
				ff_ldo = "o";
			} else if(tileObj.transform.Find("batsu").gameObject.activeSelf == true) {
				ff_ldo = "x";
			}

			length_ldo = Vector2.Distance(TocuhPos,tileObj.transform.position);
		}

		if(red_rdo != "壁") {
			GameObject tileObj = playMat.transform.Find(red_rdo).gameObject;
			if(tileObj.transform.Find("normal").gameObject.activeSelf == true) {
				ff_rdo = "-";
			} else if(tileObj.transform.Find("maru").gameObject.activeSelf == true) {
				ff_rdo = "o";
			} else if(tileObj.transform.Find("batsu").gameObject.activeSelf == true) {
				ff_rdo = "x";
			}

			length_rdo = Vector2.Distance(TocuhPos,tileObj.transform.position);
		}

		if(red_ddo != "壁") {
			GameObject tileObj = playMat.transform.Find(red_ddo).gameObject;
			if(tileObj.transform.Find("normal").gameObject.activeSelf == true) {
				ff_ddo = "-";
			} else if(tileObj.transform.Find("maru").gameObject.activeSelf == true) {
				ff_ddo = "o";
			} else if(tileObj.transform.Find("batsu").gameObject.activeSelf == true) {
				ff_ddo = "x";
			}

			length_ddo = Vector2.Distance(TocuhPos,tileObj.transform.position);
		}

		// 比較用
		string if_lup = "壁";
		string if_up = "壁";
		string if_rup = "壁";
		string if_lef = "壁";
		string if_cen = "壁";
		string if_rig = "壁";
		string if_ldo = "壁";
		string if_rdo = "壁";
		string if_ddo = "壁";

		// Reads each neighbour's answer from puzzleLoad.LineAnswer as "o" for '1' and "x" for '0'.
		string workMat = string.Empty;

		// 答えのデータを取る
		int workX;
		int workY;

		if(red_lup != "壁") {
			workX = int.Parse(getTileNumberX(red_lup));
			workY = int.Parse(getTileNumberY(red_lup));
			workMat = puzzleLoad.LineAnswer[workY][0].Substring(workX,1);

			if(workMat == "1") {
				if_lup = "o";
			} else if(workMat == "0") {
				if_lup = "x";
			}

		}

		if(red_up != "壁") {
			workX = int.Parse(getTileNumberX(red_up));
			workY = int.Parse(getTileNumberY(red_up));
			workMat = puzzleLoad.LineAnswer[workY][0].Substring(workX,1);

			if(workMat == "1") {
				if_up = "o";
			} else if(workMat == "0") {
				if_up = "x";
			}
		}

		if(red_rup != "壁") {
			workX = int.Parse(getTileNumberX(red_rup));
			workY = int.Parse(getTileNumberY(red_rup));
			workMat = puzzleLoad.LineAnswer[workY][0].Substring(workX,1);

			if(workMat == "1") {
				if_rup = "o";
			} else if(workMat == "0") {
				if_rup = "x";
			}
		}

		if(red_lef != "壁") {
			workX = int.Parse(getTileNumberX(red_lef));
			workY = int.Parse(getTileNumberY(red_lef));
			workMat = puzzleLoad.LineAnswer[workY][0].Substring(workX,1);

			if(workMat == "1") {
				if_lef = "o";
			} else if(workMat == "0") {
				if_lef = "x";
			}
		}

		if(red_cen != "壁") {
			workX = int.Parse(getTileNumberX(red_cen));
			workY = int.Parse(getTileNumberY(red_cen));
			workMat = puzzleLoad.LineAnswer[workY][0].Substring(workX,1);

			if(workMat == "1") {
				if_cen = "o";
			} else if(workMat == "0") {
				if_cen = "x";
			}
		}

		if(red_rig != "壁") {
			workX = int.Parse(getTileNumberX(red_rig));
			workY = int.Parse(getTileNumberY(red_rig));
			workMat = puzzleLoad.LineAnswer[workY][0].Substring(workX,1);

			if(workMat == "1") {
				if_rig = "o";
			} else if(workMat == "0") {
				if_rig = "x";
			}
		}

		if(red_ldo != "壁") {
			workX = int.Parse(getTileNumberX(red_ldo));
			workY = int.Parse(getTileNumberY(red_ldo));
			workMat = puzzleLoad.LineAnswer[workY][0].Substring(workX,1);

			if(workMat == "1") {
				if_ldo = "o";
			} else if(workMat == "0") {
				if_ldo = "x";
			}
		}

		if(red_rdo != "壁") {
			workX = int.Parse(getTileNumberX(red_rdo));
			workY = int.Parse(getTileNumberY(red_rdo));
			workMat = puzzleLoad.LineAnswer[workY][0].Substring(workX,1);

			if(workMat == "1") {
				if_rdo = "o";
			} else if(workMat == "0") {
				if_rdo = "x";
			}
		}

		if(red_ddo != "壁") {
			workX = int.Parse(getTileNumberX(red_ddo));
			workY = int.Parse(getTileNumberY(red_ddo));
			workMat = puzzleLoad.LineAnswer[workY][0].Substring(workX,1);

			if(workMat == "1") {
				if_ddo = "o";
			} else if(workMat == "0") {
				if_ddo = "x";
			}
		}

		// 条件分け
		int instance_mode = gameBtnObj.GetComponent<gameBtn>().getMode();
		// The tool becomes "o", "x" or "-", so it can be compared directly with the answer
		// markers.
		string instance_batsu = string.Empty;

		if(instance_mode == 1) {
			instance_batsu = "o";
		}

		if(instance_mode == 2) {
			instance_batsu = "x";
		}

		if(instance_mode == 3) {
			instance_batsu = "-";
		}

		// 中央の答えと今のモードが違うときだけ補正する
		if(if_cen != "壁" && instance_batsu != if_cen) {
			// 塗るモードのときだけ補正先を探す
			if(instance_batsu == "o" || instance_batsu == "x") {
				// The code only nudges when a circle or cross tool disagrees with the centre
				// tile's answer. The half is chosen by comparing the distances to the tiles above
				// and below; a missing neighbour's -1 always wins, so on the top row the upper
				// half is chosen. Then left against right gives a corner: 7 upper left, 9 upper
				// right, 1 lower left, 3 lower right.
				int wheres = 5;

				// 上下判断
				if(length_up <= length_rdo) {
					wheres = 8;
				} else {
					wheres = 2;
				}

				// 左右判断
				if(length_lef <= length_rig) {
					// 左検知
					if(wheres == 8) {
						wheres = 7;
					} else {
						wheres = 1;
					}
				} else {
					// 右検知
					if(wheres == 8) {
						wheres = 9;
					} else {
						wheres = 3;
					}
				}

				// 考察終わったので具体的な位置を判断してく
				if(wheres == 7) {
					// Within the corner, the diagonal, vertical and horizontal neighbours are
					// tried in a fixed order. The first one whose answer matches the tool and
					// which is blank or wrong gets the nudge: 0.18 left or 0.15 right and 0.15 up
					// or down. A circle tool with a matching, blank upper-left neighbour returns
					// the touch moved by (-0.18, +0.15).
					if(instance_batsu == if_lup && (ff_lup == "-" || ff_lup != if_lup)) {
						rightMove -= rx1*rx2;
						topMove += ry1;
						debugTextObj.GetComponent<debugText>().debug_text = "左上補正 x:"+rightMove+" y:"+topMove;
					} else if(instance_batsu == if_up && (ff_up == "-" || ff_up != if_up)) {
						topMove += ry1;
						debugTextObj.GetComponent<debugText>().debug_text = "真上補正 x:"+rightMove+" y:"+topMove;
					} else if(instance_batsu == if_lef && (ff_lef == "-" || ff_lef != if_lef)) {
						rightMove -= rx1*rx2;
						debugTextObj.GetComponent<debugText>().debug_text = "真左補正 x:"+rightMove+" y:"+topMove;
					}
				} else if(wheres == 1) {
					if(instance_batsu == if_ldo && (ff_ldo == "-" || ff_ldo != if_ldo)) {
						rightMove -= rx1*rx2;
						topMove -= ry1;
						debugTextObj.GetComponent<debugText>().debug_text = "左下補正 x:"+rightMove+" y:"+topMove;
					} else if(instance_batsu == if_lef && (ff_lef == "-" || ff_lef != if_lef)) {
						rightMove -= rx1*rx2;
						debugTextObj.GetComponent<debugText>().debug_text = "真左補正 x:"+rightMove+" y:"+topMove;
					} else if(instance_batsu == if_rdo && (ff_rdo == "-" || ff_rdo != if_rdo)) {
						topMove -= ry1;
						debugTextObj.GetComponent<debugText>().debug_text = "真下補正 x:"+rightMove+" y:"+topMove;
					}
				} else if(wheres == 9) {
					if(instance_batsu == if_rup && (ff_rup == "-" || ff_rup != if_rup)) {
						rightMove += rx1;
						topMove += ry1;
						debugTextObj.GetComponent<debugText>().debug_text = "右上補正 x:"+rightMove+" y:"+topMove;
					} else if(instance_batsu == if_up && (ff_up == "-" || ff_up != if_up)) {
						topMove += ry1;
						debugTextObj.GetComponent<debugText>().debug_text = "真上補正 x:"+rightMove+" y:"+topMove;
					} else if(instance_batsu == if_rig && (ff_rig == "-" || ff_rig != if_rig)) {
						rightMove += rx1;
						debugTextObj.GetComponent<debugText>().debug_text = "真右補正 x:"+rightMove+" y:"+topMove;
					}
				} else if(wheres == 3) {
					if(instance_batsu == if_ddo && (ff_ddo == "-" || ff_ddo != if_ddo)) {
						rightMove += rx1;
						topMove -= ry1;
						debugTextObj.GetComponent<debugText>().debug_text = "右下補正 x:"+rightMove+" y:"+topMove;
					} else if(instance_batsu == if_rig && (ff_rig == "-" || ff_rig != if_rig)) {
						rightMove += rx1;
						debugTextObj.GetComponent<debugText>().debug_text = "真右補正 x:"+rightMove+" y:"+topMove;
					} else if(instance_batsu == if_rdo && (ff_rdo == "-" || ff_rdo != if_rdo)) {
						topMove -= ry1;
						debugTextObj.GetComponent<debugText>().debug_text = "真下補正 x:"+rightMove+" y:"+topMove;
					}
				}
			}
		}

		// Without a nudge, the touch point comes back unchanged.
		Vector3 ret = new Vector3(TocuhPos.x+rightMove,TocuhPos.y+topMove,TocuhPos.z);
		return ret;
	}


	// 初回フェードアウト時間
	public void initPuzzleFadeOut() {
		// Restarts the fade from the full three seconds.
		currentFadeTime = puzzleFadeTime;
	}

	// フェード途中経過
	public void doPuzzleFadeOut() {

		// Called once per frame. The remaining share of the fade, from 1 down to 0, becomes the
		// alpha of the cross sprite and the alpha and red of the blank sprite; after 1.5 of 3
		// seconds both are 0.5.
		currentFadeTime -= Time.deltaTime;
		float per = currentFadeTime / puzzleFadeTime;

		if(currentFadeTime >= 0) {
			for(int y=0;y<puzzleLoad.yLineMax;y++) {
				for(int x=0;x<puzzleLoad.xLineMax;x++) {
					string tileName = "tile_"+x+"_"+y;

					GameObject tileObj = playMat.transform.Find(tileName).gameObject;

					// Only blank and crossed tiles fade; circles keep their colour, and nothing
					// changes once the time falls below 0.
					if(tileObj.transform.Find("batsu").gameObject.activeSelf == true || tileObj.transform.Find("normal").gameObject.activeSelf == true) {
						Color workColor;

						workColor = tileObj.transform .Find("batsu") .gameObject.GetComponent<SpriteRenderer>().color;
						workColor.a = per;
						tileObj.transform .Find("batsu") .gameObject.GetComponent<SpriteRenderer>().color = workColor;

						workColor = tileObj.transform .Find("normal") .gameObject.GetComponent<SpriteRenderer>().color;
						workColor.a = per;
						workColor.r = per;
						tileObj.transform .Find("normal") .gameObject.GetComponent<SpriteRenderer>().color = workColor;
					}
				}
			}
		}
	}

	// PlayerPrefsに保存
	public void savePlayGameData() {

		// Rows use the same digit encoding as createUndoData and are joined by commas.
		string saveStr = string.Empty;

		// 全部のタイル情報を保存
		for(int y=0;y<puzzleLoad.yLineMax;y++) {

			string workMat = string.Empty;

			for(int x=0;x<puzzleLoad.xLineMax;x++) {
				string tileName = "tile_"+x+"_"+y;
				GameObject tileObj = playMat.transform.Find(tileName).gameObject;

				// 登録する値を変える
				if(tileObj.transform.Find("normal").gameObject.activeSelf == true) {
					workMat = workMat + "3";
				} else if(tileObj.transform.Find("maru").gameObject.activeSelf == true) {
					workMat = workMat + "1";
				} else if(tileObj.transform.Find("batsu").gameObject.activeSelf == true) {
					workMat = workMat + "0";
				}

			}

			if(y == 0) {
				saveStr = saveStr + workMat;
			} else {
				saveStr = saveStr+","+workMat;
			}


		}

		// The keys end in previewManager.loadPuzzleId, while loadPlayGameData and
		// deletePlayGameData use puzzleData.puzzleId, so both ids must name the same puzzle for a
		// save to be found again.
		PlayerPrefs.SetString("SAVE_PREFIX_PLAYGAME_RECORD"+previewManager.loadPuzzleId, saveStr);
		// Only the width is stored; loadPlayGameData uses it for both the row count and the column
		// count.
		PlayerPrefs.SetInt("SAVE_PREFIX_PLAYGAME_SIZE"+previewManager.loadPuzzleId, puzzleLoad.xLineMax);

		// カンマークタイルの状態を保存
		string saveStr_left = string.Empty;

		// 縦
		for(int y=0;y<puzzleLoad.xLineMax;y++) {

			string workMat = string.Empty;

			// 横
			for(int x=0;x<puzzleLoad.xLineQuestionList[y].Count;x++) {

				string qTileName = "qTile_left_"+y+"_"+x;
				GameObject qTileObj = rowKeyMat.transform.Find(qTileName).gameObject;

				// Each clue value is stored negated when its slot shows batsu, with '_' between
				// slots and ',' between lines. A row with clues 3 and 1, where the 1 is crossed,
				// is stored as "3_-1".
				int da = puzzleLoad.getLeftQtileNum(y,x);

				// バツ用の数字に書き換える
				if(qTileObj.transform.Find("batsu").gameObject.activeSelf == true) {
					da = da * -1;
				}

				if(x == 0) {
					workMat = workMat + da;
				} else {
					workMat = workMat + "_"+da;
				}

			}

			if(y == 0) {
				saveStr_left = saveStr_left + workMat;
			} else {
				saveStr_left = saveStr_left+","+workMat;
			}


		}

		// カンマークタイルの状態を保存
		string saveStr_top = string.Empty;

		for(int y=0;y<puzzleLoad.yLineMax;y++) {

			string workMat = string.Empty;

			for(int x=0;x<puzzleLoad.yLineQuestionList[y].Count;x++) {
				string qTileName = "qTile_top_"+y+"_"+x;

				GameObject qTileObj = colKeyMat.transform.Find(qTileName).gameObject;

				int da = puzzleLoad.getTopQtileNum(y,x);

				// バツ用の数字に書き換える
				if(qTileObj.transform.Find("batsu").gameObject.activeSelf == true) {
					da = da * -1;
				}

				if(x == 0) {
					workMat = workMat + da;
				} else {
					workMat = workMat + "_"+da;
				}

			}

			if(y == 0) {
				saveStr_top = saveStr_top + workMat;
			} else {
				saveStr_top = saveStr_top+","+workMat;
			}

		}

		// The left and top clue strings have their own keys beside the board record.
		PlayerPrefs.SetString("SAVE_PREFIX_PLAYGAME_QTILE_LEFT"+previewManager.loadPuzzleId, saveStr_left);
		PlayerPrefs.SetString("SAVE_PREFIX_PLAYGAME_QTILE_TOP"+previewManager.loadPuzzleId, saveStr_top);

	}

	// PlayerPrefsから読み込む
	public bool loadPlayGameData() {

		// Returns false, restoring nothing, when the record or the size is missing. An empty
		// record string is deleted together with the clue keys.
		string loadStr = PlayerPrefs.GetString("SAVE_PREFIX_PLAYGAME_RECORD"+puzzleData.puzzleId, null);
		int loadSize = PlayerPrefs.GetInt("SAVE_PREFIX_PLAYGAME_SIZE"+puzzleData.puzzleId, 0);

		// 保存がなかったら撤退
		if (loadStr == null || loadSize == 0) {
			return false;
		}

		// 保存が空だったら撤退
		if(loadStr.Length == 0) {
			deletePlayGameData();
			return false;
		}

		string[] loadArr = loadStr.Split(',');

		// Reads loadSize rows of loadSize characters. Any character other than '0', '1' or '3'
		// leaves that tile as it was.
		for(int y=0;y<loadSize;y++) {

			string workData = loadArr[y];

			for(int x=0;x<loadSize;x++) {
				string tileName = "tile_"+x+"_"+y;
				GameObject tileObj = playMat.transform.Find(tileName).gameObject;
				string workMat = workData.Substring(x,1);

				// 読み込んだデータに基づいてスプライト変更
				if(workMat == "1") {
					tileObj.transform.Find("normal").gameObject.SetActive(false);
					tileObj.transform.Find("maru").gameObject.SetActive(true);
					tileObj.transform.Find("batsu").gameObject.SetActive(false);
				} else if(workMat == "0") {
					tileObj.transform.Find("normal").gameObject.SetActive(false);
					tileObj.transform.Find("maru").gameObject.SetActive(false);
					tileObj.transform.Find("batsu").gameObject.SetActive(true);
				} else if(workMat == "3") {
					tileObj.transform.Find("normal").gameObject.SetActive(true);
					tileObj.transform.Find("maru").gameObject.SetActive(false);
					tileObj.transform.Find("batsu").gameObject.SetActive(false);
				}
			}
		}

		// パズルのカンマークタイルの状態を復元

		string loadStr_left = PlayerPrefs.GetString("SAVE_PREFIX_PLAYGAME_QTILE_LEFT"+puzzleData.puzzleId, null);
		// If either clue string is missing or empty, the method returns false even though the
		// board tiles were already restored.
		if(loadStr_left == null) {
			return false;
		}

		if(loadStr_left.Length == 0) {
			return false;
		}

		string[] loadArr_left = loadStr_left.Split(',');

		for(int y=0;y<puzzleLoad.xLineMax;y++) {

			string workData = loadArr_left[y];
			string[] workMatArr_left = workData.Split('_');

			for(int x=0;x<puzzleLoad.xLineQuestionList[y].Count;x++) {

				string qTileName = "qTile_left_"+y+"_"+x;
				GameObject qTileObj = rowKeyMat.transform.Find(qTileName).gameObject;

				// An empty slot entry is read as "1", meaning not crossed.
				if(workMatArr_left[x] == string.Empty) {
					workMatArr_left[x] = "1";
				}

				int da = int.Parse(workMatArr_left[x]);

				// バツ用の数字に書き換える
				if(da <= -1) {
					// A negative entry shows batsu on the slot and swaps in the "_check" digit for
					// its absolute value, so "-2" shows num_2_check.
					string workNum = workMatArr_left[x].Replace("-",string.Empty);
					qTileObj.transform.Find("batsu").gameObject.SetActive(true);
					qTileObj.transform.Find("num_"+workNum+"_check").gameObject.SetActive(true);
					qTileObj.transform.Find("num_"+workNum+"").gameObject.SetActive(false);
				}

			}
		}

		string loadStr_top = PlayerPrefs.GetString("SAVE_PREFIX_PLAYGAME_QTILE_TOP"+puzzleData.puzzleId, null);
		if(loadStr_top == null) {
			return false;
		}

		if(loadStr_top.Length == 0) {
			return false;
		}

		string[] loadArr_top = loadStr_top.Split(',');

		for(int x=0;x<puzzleLoad.yLineMax;x++) {

			string workData = loadArr_top[x];
			string[] workMatArr_top = workData.Split('_');

			for(int y=0;y<puzzleLoad.yLineQuestionList[x].Count;y++) {
				string qTileName = "qTile_top_"+x+"_"+y;

				GameObject qTileObj = colKeyMat.transform.Find(qTileName).gameObject;

				if(workMatArr_top[y] == string.Empty) {
					workMatArr_top[y] = "1";
				}

				int da = int.Parse(workMatArr_top[y]);

				// バツ用の数字に書き換える
				if(da <= -1) {
					string workNum = workMatArr_top[y].Replace("-",string.Empty);
					qTileObj.transform.Find("batsu").gameObject.SetActive(true);
					qTileObj.transform.Find("num_"+workNum+"_check").gameObject.SetActive(true);
					qTileObj.transform.Find("num_"+workNum+"").gameObject.SetActive(false);
				}

			}
		}

		// True only when the board and both clue strings were loaded.
		return true;
	}

	// PlayerPrefsのプレイ途中情報を削除
	public void deletePlayGameData() {
		// The size key stays. Since the record key is gone, GetString returns its null default and
		// loadPlayGameData returns false.
		PlayerPrefs.DeleteKey("SAVE_PREFIX_PLAYGAME_RECORD"+puzzleData.puzzleId);
		PlayerPrefs.DeleteKey("SAVE_PREFIX_PLAYGAME_QTILE_LEFT"+puzzleData.puzzleId);
		PlayerPrefs.DeleteKey("SAVE_PREFIX_PLAYGAME_QTILE_TOP"+puzzleData.puzzleId);
	}

	private void pushPopupYes() {
		// Invoke calls delayOffAbsober by name after 0.5 seconds, so absoberObj stays active for a
		// moment after the popup's Yes button.
		Invoke("delayOffAbsober",0.5f);
	}

	private void delayOffAbsober() {
		absoberObj.SetActive(false);
	}

	// 答えのデータを作って保持
	public void setAnswerData() {
		// Fills answerTileArr as [x, y] from each row's answer string, one digit per column; for
		// example, an answer row 2 of "01100" gives answerTileArr[1, 2] = 1. changeAnswerTile and
		// judgeAnswerTile index this array, so it must be filled before they run.
		answerTileArr = new int[puzzleLoad.xLineMax,puzzleLoad.yLineMax];

		for(int y=0;y<puzzleLoad.xLineMax;y++) {
			for(int x=0;x<puzzleLoad.yLineMax;x++) {
				answerTileArr[x, y] = int.Parse(puzzleLoad.LineAnswer[y][0].Substring(x, 1));
			}
		}
	}

	// 答えを表示する機能を実装(デバッグ用)
	public void debugGoal() {

		// Overwrites every tile with its answer: '1' becomes a circle and any other character a
		// cross. Undo, save and the clue marks are not touched here.
		for(int y=0;y<puzzleLoad.yLineMax;y++) {

			for(int x=0;x<puzzleLoad.xLineMax;x++) {

				string tileName = "tile_"+x+"_"+y;
				GameObject tileObj = playMat.transform.Find(tileName).gameObject;

				tileObj.transform.Find("normal").gameObject.SetActive(false);
				tileObj.transform.Find("maru").gameObject.SetActive(false);
				tileObj.transform.Find("batsu").gameObject.SetActive(false);

				// 答えデータに合わせてマルかバツにする
				string workMat = puzzleLoad.LineAnswer[y][0].Substring(x,1);
				if(workMat == "1") {
					tileObj.transform.Find("maru").gameObject.SetActive(true);
				} else {
					tileObj.transform.Find("batsu").gameObject.SetActive(true);
				}
			}
		}
	}

	// チュートリアル用
	public bool judgeAnswerTile(string tileName,int mode) {
		// Returns true when a cross tool meets an answer of 0 or a circle tool meets an answer of
		// 1. Any other pairing, including every eraser use, returns false, so frameHitTile skips
		// the tile in the tutorial.
		int posX = int.Parse(getTileNumberX(tileName));
		int posY = int.Parse(getTileNumberY(tileName));

		var answer = answerTileArr[posX,posY];
		string setTileName = tileName;
		GameObject tileObj = playMat.transform.Find(setTileName).gameObject;

		if(answer == 0 && mode == 2) {
			return true;
		}

		if(answer == 1 && mode == 1) {
			return true;
		}

		return false;
	}
}
