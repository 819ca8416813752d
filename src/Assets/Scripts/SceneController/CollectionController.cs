/*
 * Runs the collection screen. It loads master, player, puzzle and clear data, wires ten genre
 * buttons, and fills a recyclable scroll list for the chosen theme; each cell holds two puzzle
 * slots, and cleared slots show their color image. Start calls LoadData, InitUI, UITranslation and
 * CreateIndexList in that order, because the genre buttons already read clear data and the detail
 * popup walks the finished index list. Tapping a cleared slot opens a detail popup with texts,
 * clear time, a masked dot image for boss sets, and a play or resume button; its arrows step
 * through cleared puzzles across all themes. The state field (0 list, 1 popup) decides what Escape
 * does, and the chosen theme is kept in PlayerPrefs across scene changes so Update can reopen it
 * on the next visit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;

/// <summary>
/// Also acts as the data provider for scrollContent: after Initialize(this), the scroll content
/// calls back DataCount, GetItemScale and GetItem to build and refill its cells.
/// </summary>
public class CollectionController : MonoBehaviour, IRecyclableItemsScrollContentDataProvider
{

	/// <summary>
	/// Obtained in Awake. Start calls initialize and OnDestroy calls CleanUp. Each try/catch below
	/// enables its exception handler before rethrowing.
	/// </summary>
	private DPCommon dpcommon;

	//デバッグ用
	private bool debugFlag = false;
	private UnityEngine.UI.Text debugPuzzleId;

	/// <summary>
	/// LoadData recomputes it: false once the player's allCompleteFlag (or debugFlag) is set, true
	/// otherwise. Every master list query in this class passes it along, so the clear data, index
	/// list, genre lists and boss grids all use one filter.
	/// </summary>
	private bool exclusionOmakeFlg = true;

	// マスタデータ
	private MasterLoader master;

	// プレイヤーデータ
	private PlayerData player;

	// パズルデータ
	private PuzzleData puzzle;

	/// <summary>
	/// Clear records built from master category 0. They answer the cleared, new-mark and playing
	/// checks for the grid, popup and boss masks, and GamePlay writes the playing flag back into
	/// them before saving.
	/// </summary>
	private PuzzleClearData clear;

	// ジャンルボタン
	private UnityEngine.UI.Button buttonAction;

	private UnityEngine.UI.Button buttonShooting;

	private UnityEngine.UI.Button buttonThought;

	private UnityEngine.UI.Button buttonSports;

	private UnityEngine.UI.Button buttonAdventure;

	private UnityEngine.UI.Button buttonGradius;

	private UnityEngine.UI.Button buttonParodius;

	private UnityEngine.UI.Button buttonBomber;

	private UnityEngine.UI.Button buttonTokimemo;

	private UnityEngine.UI.Button buttonDoracura;

	// コレクション進捗率
	private UnityEngine.UI.Text collectionProgress;

	// パズル一覧
	private GameObject listContents;

	// コレクションウィンドウ
	private GameObject collectionWindow;

	// 非同期ロードのキャンバス
	private GameObject asyncLoad;

	// コレクション詳細ウィンドウ
	private GameObject detail;

	// コレクション詳細ウィンドウ(コンテンツ)
	private GameObject detailContent;

	// 作品名テキスト
	private UnityEngine.UI.Text puzzleTitleText;

	// IP名テキスト
	private UnityEngine.UI.Text gameTitleText;

	// クリア時間テキスト
	private UnityEngine.UI.Text clearTimeText;

	// IP解説テキスト
	private UnityEngine.UI.Text ipText;

	// ミニマップ
	private UnityEngine.UI.Image dotImage;

	private UnityEngine.UI.Button playButton;

	private UnityEngine.UI.Button pauseButton;

	private UnityEngine.UI.Button shareButton;

	// 閉じるフィルター
	private GameObject closeFilter;

	// インデックスリスト
	private List<string> indexList;

	// パズルのジャンル
	private PuzzleTheme selectedTheme;

	/// <summary>
	/// Holds the theme picked with a genre button. Next/Prev in the popup overwrite selectedTheme
	/// with the neighbour's theme, and closing the popup copies this value back so the list's theme
	/// applies again.
	/// </summary>
	private PuzzleTheme selectedThemeBackupCursor;

	// 戻るボタン用状態管理
	private int state;

	// シーン開始時に表示するジャンル
	private PuzzleTheme? firsitViewTheme;

	// 現在のパズルのインデックス
	private int currentIndex;

	// シーン遷移の時に選択していたジャンルの名称を記録する用のキー
	public const string KEY_SELECTED_THEME = "collection-selected-theme";

	// スクロールコンテンツ
	[SerializeField]
	RecyclableItemsScrollContent scrollContent;

	/// <summary>
	/// Cell prefab, loaded on the first MakeCollectionContentsButton call. While it is still null,
	/// scrollContent has not been initialized yet.
	/// </summary>
	private GameObject collectionCell;


	/// <summary>
	/// Slot prefab that GetItem instantiates twice inside each new cell.
	/// </summary>
	private GameObject prefabWakuNormal;

	/// <summary>
	/// Puzzles at odd positions (1st, 3rd, ...) of the current theme list. Each cell shows one of
	/// them in its upper slot, so the count of this list is the cell count.
	/// </summary>
	List<MasterData> dataList1 = new List<MasterData>();
	/// <summary>
	/// Puzzles at even positions, for the lower slot. This list is as long as dataList1 or one
	/// shorter.
	/// </summary>
	List<MasterData> dataList2 = new List<MasterData>();

	// ==================================================================
	void Awake()
	{
		Debug.Log("awake CollectionController.");
		// Fetched in Awake so it already exists when Start calls initialize on it.
		dpcommon = DPCommon.getInstance();

		//PRJ固有
		//これじゃないと、アフィリンクのリスナーが動かないので、
		//Awakeで初期化って感じで..
		//システム共通
		GameObject os = this.transform.Find("Ichioshi").gameObject;
		// Each ad listener gets the location name it reports. Transform.Find returns null for a
		// missing path, and then the gameObject access throws, so these children must exist under
		// exactly these names.
		UnityApplilinkListener compListenerIcihioshi = os.GetComponent<UnityApplilinkListener>();
		compListenerIcihioshi.adName = "ichioshi_collection";

		//バナー -> canvasの順番になってるので u
		GameObject osb = this.transform.Find("UI.AD").Find("panel.Bg").gameObject;
		UnityApplilinkListener compListenerBanner = osb.GetComponent<UnityApplilinkListener>();
		compListenerBanner.adName = "banner_collection";

		// The ad root is switched on only after both listeners have their names.
		GameObject ad = this.transform.Find("UI.AD").gameObject;
		ad.SetActive(true);
	}

	// ==================================================================
	void Start()
	{
		Debug.Log("start CollectionController.");
		// Any exception from the setup chain enables the shared exception handler and is then
		// rethrown.
		try
		{
			// Must run before LoadData and the UI setup. CleanUp in OnDestroy is its counterpart.
			dpcommon.initialize();

			LoadData();
			InitUI();
			UITranslation();

			// インデックスの作成
			CreateIndexList();
		}
		catch (Exception e)
		{
			dpcommon.EnableExceptionHandler();
			throw e; // 再スロー
		}
	}

	// ==================================================================
	void LoadData()
	{
		/* Masterデータの読込み */
		this.master = MasterLoader.getInstance();

		/* プレイヤーデータの読込み */
		this.player = DataManager.getPlayerData();

		/* パズルデータの読込み */
		this.puzzle = DataManager.getPuzzleData();

		if (this.player.allCompleteFlag || this.debugFlag)
		{
			this.exclusionOmakeFlg = false;
		}
		else
		{
			this.exclusionOmakeFlg = true;
		}

		// Built from the category 0 master list with the same filter, so exclusionOmakeFlg must
		// already be set above.
		this.clear = DataManager.getPuzzleClearData(this.master.getMasterDataList(0, this.exclusionOmakeFlg));
	}

	// ==================================================================
	void InitUI()
	{
		// Both start at Action, so the first ClickThemeButtonAction has a previous genre button to
		// unhighlight. DisplayGenreButton, called next, reads this.clear, so LoadData must have
		// run.
		this.selectedTheme = PuzzleTheme.Action;
		this.selectedThemeBackupCursor = PuzzleTheme.Action;
		//テーマ
		this.DisplayGenreButton();

		// 進捗率
		this.collectionProgress = GameObject.Find("fraction").GetComponent<UnityEngine.UI.Text>();

		// 非同期ロードキャンバス
		this.asyncLoad = GameObject.Find("AsyncLoad");

		// ウィンドウコレクション
		this.collectionWindow = GameObject.Find("Collection.Window");

		// コンテンツ１覧
		this.listContents = GameObject.Find("Collection.Content");

		// The back button leads to Home and the other button opens the achievements UI.
		var btnBack = GameObject.Find("button.back").GetComponent<UnityEngine.UI.Button>();
		btnBack.onClick.AddListener(this.ClickBackButtonAction);

		var btnGCenter = GameObject.Find("button.gcenter").GetComponent<UnityEngine.UI.Button>();
		btnGCenter.onClick.AddListener(this.ClickAcheiveButtonAction);

		// 詳細
		this.detail = this.transform.Find("UI.CollectionPopUp").gameObject;
		// The popup content is a direct child of this object, not of UI.CollectionPopUp. Every
		// open and close path therefore switches both objects together.
		this.detailContent = this.transform.Find("PopupContent").gameObject;

		var wakudetailContent = this.detailContent.transform.Find("Waku").gameObject;

		// バツボタン
		var buttonCollectionPopupClose = wakudetailContent.transform.Find("batsu").gameObject.GetComponent<UnityEngine.UI.Button>();
		buttonCollectionPopupClose.onClick.AddListener(this.CloseDetailPopup);

		//作品タイトル
		this.puzzleTitleText = wakudetailContent.transform.Find("chara_name").gameObject.GetComponent<UnityEngine.UI.Text>();
		//ゲームタイトル
		this.gameTitleText = wakudetailContent.transform.Find("game_name").gameObject.GetComponent<UnityEngine.UI.Text>();
		//クリアタイム
		this.clearTimeText = wakudetailContent.transform.Find("time").gameObject.GetComponent<UnityEngine.UI.Text>();
		//IP解説
		this.ipText = wakudetailContent.transform.Find("Ip.ScrollView").Find("Viewport").Find("Content").gameObject.GetComponent<UnityEngine.UI.Text>();
		//■暫定　初回表示を座標１だと三行目くらいから表示されたので、
		//同じような作りのヘルプでやってる　for文で一行づつずらすように対応する方式を１行で行う方法探したが、わからなかった;；。
		//┗Text：Best Fitタイプではできないそう。
		this.detailContent.SetActive(true);
		// The content is active only around this call so the ScrollRect can apply the value. A
		// value of 1 is the top of the scroll range, and MakeDetailPopup repeats the same reset
		// each time it fills the text.
		this.ipText.transform.parent.parent.gameObject.GetComponent<UnityEngine.UI.ScrollRect>().verticalNormalizedPosition = 1;
		this.detailContent.SetActive(false);

		//ドット絵の表示イメージ
		this.dotImage = wakudetailContent.transform.Find("dotimage").gameObject.GetComponent<UnityEngine.UI.Image>();
		this.playButton = wakudetailContent.transform.Find("play").gameObject.GetComponent<UnityEngine.UI.Button>();
		this.pauseButton = wakudetailContent.transform.Find("pause").gameObject.GetComponent<UnityEngine.UI.Button>();
		this.shareButton = wakudetailContent.transform.Find("sns").gameObject.GetComponent<UnityEngine.UI.Button>();
		// The share icon sprite is swapped at runtime from Resources.
		wakudetailContent.transform.Find("sns").Find("Image").gameObject.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("Common/Texture/icon_sns_and");

		// 左ボタン
		var buttonCollectionPopupL = this.detailContent.transform.Find("Waku").Find("arrow.L").gameObject.GetComponent<UnityEngine.UI.Button>();
		buttonCollectionPopupL.onClick.AddListener(this.PrevContentDetail);

		// 右ボタン
		var buttonCollectionPopupR = detailContent.transform.Find("Waku").Find("arrow.R").gameObject.GetComponent<UnityEngine.UI.Button>();
		buttonCollectionPopupR.onClick.AddListener(this.NextContentDetail);

		// 閉じるのためのフィルター
		this.closeFilter = detail.transform.Find("bg1").gameObject;
		// A pointer click on the bg1 filter closes the popup. The entry is added to an
		// EventTrigger that must already be on that object.
		var entry = new UnityEngine.EventSystems.EventTrigger.Entry();
		entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerClick;
		entry.callback.AddListener((eventData) => { CloseDetailPopup(); });
		this.closeFilter.GetComponent<UnityEngine.EventSystems.EventTrigger>().triggers.Add(entry);

		// With English selected, the recommendation button gets an English sprite.
		if (this.dpcommon.dpcLanguage.Equals("English"))
		{
			// タイトルクリアまでのあらすじ　みたいなボタンを英語版対応
			GameObject.Find("UI.Common").transform.Find("button.osusume").Find("image").gameObject.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("Home/Texture/osusume02_en");
		}
	}


	void UITranslation()
	{
		//コレクション
		GameObject.Find("UI.Common").transform.Find("tittle").Find("Text").gameObject.GetComponent<UnityEngine.UI.Text>().text = MultiTextManager.GetText("cckey01");
		// English shrinks the title text to font size 26 after its text is set from the key.
		if (this.dpcommon.dpcLanguage.Equals("English"))
		{
			GameObject.Find("UI.Common").transform.Find("tittle").Find("Text").gameObject.GetComponent<UnityEngine.UI.Text>().fontSize = 26;
		}
		//ジャンル選択
		this.collectionWindow.transform.Find("select_theme").gameObject.GetComponent<UnityEngine.UI.Text>().text = MultiTextManager.GetText("cckey02");
	}

	// ==================================================================
	void CreateIndexList()
	{
		// Builds the flat list of cleared puzzle ids that the popup arrows walk. It goes theme by
		// theme in the fixed order below; inside a theme, ids keep the order of that theme's
		// category 3 master list.
		this.indexList = new List<string>();

		var clearDataList = this.clear.getClearDataList();
		// A separate list is filled so the removals in CreateIndexListTheme shrink only this copy
		// and not the list the clear data returned. The dictionaries inside are shared, not
		// copied.
		var clonedClearData = new List<Dictionary<string, string>>();
		foreach (var cleardata in clearDataList)
		{
			clonedClearData.Add(cleardata);
		}

		// The same list goes to every theme, so entries matched by earlier themes are already gone
		// when later themes search.
		this.indexList.AddRange(CreateIndexListTheme(PuzzleTheme.Action, ref clonedClearData));
		this.indexList.AddRange(CreateIndexListTheme(PuzzleTheme.Shooting, ref clonedClearData));
		this.indexList.AddRange(CreateIndexListTheme(PuzzleTheme.Thought, ref clonedClearData));
		this.indexList.AddRange(CreateIndexListTheme(PuzzleTheme.Sports, ref clonedClearData));
		this.indexList.AddRange(CreateIndexListTheme(PuzzleTheme.Adventure, ref clonedClearData));
		this.indexList.AddRange(CreateIndexListTheme(PuzzleTheme.Gradius, ref clonedClearData));
		this.indexList.AddRange(CreateIndexListTheme(PuzzleTheme.Parodius, ref clonedClearData));
		this.indexList.AddRange(CreateIndexListTheme(PuzzleTheme.Bomber, ref clonedClearData));
		this.indexList.AddRange(CreateIndexListTheme(PuzzleTheme.Tokimemo, ref clonedClearData));
		this.indexList.AddRange(CreateIndexListTheme(PuzzleTheme.Doracura, ref clonedClearData));

		Debug.Log("Create index. count=" + this.indexList.Count);
	}

	/// <summary>
	/// Returns the theme's master ids that have a clear record and removes each matched record from
	/// the shared list. Example: records [A1, S2, A3] and Action master [A1, A2, A3]. A1 matches at
	/// 0, leaving [S2, A3]; A2 finds nothing; A3 matches at 1, leaving [S2]. The result is [A1,
	/// A3].
	/// </summary>
	List<string> CreateIndexListTheme(PuzzleTheme theme, ref List<Dictionary<string, string>> clearDataList)
	{
		var indexListTheme = new List<string>();
		var masterdataList = this.master.GetMasterDataListByPuzzleTheme(theme, 3, this.exclusionOmakeFlg);
		foreach (var data in masterdataList)
		{
			// Counts the scanned entries, so when the break fires it holds the position of the
			// match.
			var removeIndex = -1;
			bool flg = false;
			foreach (var clearData in clearDataList)
			{
				removeIndex++;
				if (data.puzzleId.Equals(clearData["puzzleId"]))
				{

					indexListTheme.Add(data.puzzleId);
					flg = true;
					break;
				}
			}
			// removeIndex is at least 0 whenever flg is set. A master entry without a clear record
			// removes nothing and adds nothing.
			if (flg && removeIndex > -1)
			{
				// 見つかったらクリアデータは削除する（検索時間短縮のため）
				clearDataList.RemoveAt(removeIndex);
			}
		}

		return indexListTheme;
	}

	// ==================================================================
	void DisplayGenreButton()
	{
		this.buttonAction = GameObject.Find("button.action").GetComponent<UnityEngine.UI.Button>();
		this.buttonShooting = GameObject.Find("button.shooting").GetComponent<UnityEngine.UI.Button>();
		this.buttonThought = GameObject.Find("button.thought").GetComponent<UnityEngine.UI.Button>();
		this.buttonSports = GameObject.Find("button.sports").GetComponent<UnityEngine.UI.Button>();
		this.buttonAdventure = GameObject.Find("button.adventure").GetComponent<UnityEngine.UI.Button>();
		this.buttonGradius = GameObject.Find("button.gradius").GetComponent<UnityEngine.UI.Button>();
		this.buttonParodius = GameObject.Find("button.parodius").GetComponent<UnityEngine.UI.Button>();
		this.buttonBomber = GameObject.Find("button.bomber").GetComponent<UnityEngine.UI.Button>();
		this.buttonTokimemo = GameObject.Find("button.tokimemo").GetComponent<UnityEngine.UI.Button>();
		this.buttonDoracura = GameObject.Find("button.dracura").GetComponent<UnityEngine.UI.Button>();

		// ボタン押下時の処置を登録
		this.buttonAction.onClick.AddListener(() => ClickThemeButtonAction(PuzzleTheme.Action));
		this.buttonShooting.onClick.AddListener(() => ClickThemeButtonAction(PuzzleTheme.Shooting));
		this.buttonThought.onClick.AddListener(() => ClickThemeButtonAction(PuzzleTheme.Thought));
		this.buttonSports.onClick.AddListener(() => ClickThemeButtonAction(PuzzleTheme.Sports));
		this.buttonAdventure.onClick.AddListener(() => ClickThemeButtonAction(PuzzleTheme.Adventure));
		this.buttonGradius.onClick.AddListener(() => ClickThemeButtonAction(PuzzleTheme.Gradius));
		this.buttonParodius.onClick.AddListener(() => ClickThemeButtonAction(PuzzleTheme.Parodius));
		this.buttonBomber.onClick.AddListener(() => ClickThemeButtonAction(PuzzleTheme.Bomber));
		this.buttonTokimemo.onClick.AddListener(() => ClickThemeButtonAction(PuzzleTheme.Tokimemo));
		this.buttonDoracura.onClick.AddListener(() => ClickThemeButtonAction(PuzzleTheme.Doracura));

		// ジャンルボタンNEW付与
		var latestClearPuzzleId = this.clear.GetLatestClearPuzzleIdFlash();
		// The latest-cleared id is read once and shared by all ten calls. DisplayThemeNewIcon sets
		// firsitViewTheme to the theme in which that id still carries a new flag.
		DisplayThemeNewIcon(PuzzleTheme.Action, this.buttonAction, latestClearPuzzleId);
		DisplayThemeNewIcon(PuzzleTheme.Shooting, this.buttonShooting, latestClearPuzzleId);
		DisplayThemeNewIcon(PuzzleTheme.Thought, this.buttonThought, latestClearPuzzleId);
		DisplayThemeNewIcon(PuzzleTheme.Sports, this.buttonSports, latestClearPuzzleId);
		DisplayThemeNewIcon(PuzzleTheme.Adventure, this.buttonAdventure, latestClearPuzzleId);
		DisplayThemeNewIcon(PuzzleTheme.Gradius, this.buttonGradius, latestClearPuzzleId);
		DisplayThemeNewIcon(PuzzleTheme.Parodius, this.buttonParodius, latestClearPuzzleId);
		DisplayThemeNewIcon(PuzzleTheme.Bomber, this.buttonBomber, latestClearPuzzleId);
		DisplayThemeNewIcon(PuzzleTheme.Tokimemo, this.buttonTokimemo, latestClearPuzzleId);
		DisplayThemeNewIcon(PuzzleTheme.Doracura, this.buttonDoracura, latestClearPuzzleId);

		// A theme set by the new-mark pass takes priority. Only without one is the theme saved on
		// leaving read, and reading it also deletes that saved key.
		if (this.firsitViewTheme == null)
		{
			this.firsitViewTheme = this.LoadSelectedTheme();
		}
	}

	/// <summary>
	/// Called by the genre buttons and, once, by Update for the starting theme. It moves the
	/// highlight, records the theme and rebuilds the list.
	/// </summary>
	void ClickThemeButtonAction(PuzzleTheme theme)
	{
		try
		{
			// 非同期ロードのview順をさげて、UIが表示されるように
			this.asyncLoad.GetComponent<Canvas>().sortingOrder = 0;
			// Each theme plays its own sound effect, taken from the enum.
			soundManager.instance.Play(theme.GetPuzzleThemeSE());

			// The waku_push highlight moves from the previous genre button to the new one. On the
			// first call selectedTheme is still Action, so re-selecting Action turns its highlight
			// off and straight back on.
			var selectedThemeClearBtn = GetThemeButtonByPuzzleTheme(this.selectedTheme);
			selectedThemeClearBtn.transform.Find("waku_push").gameObject.SetActive(false);
			var selectedThemeBtn = GetThemeButtonByPuzzleTheme(theme);
			selectedThemeBtn.transform.Find("waku_push").gameObject.SetActive(true);

			//■暫定対応　ウィンドウ表示キャンセル
			this.collectionWindow.transform.Find("select_theme").gameObject.SetActive(false);

			//テーマ
			this.selectedTheme = theme;
			// The backup is set here only; popup navigation changes selectedTheme but leaves this
			// untouched.
			this.selectedThemeBackupCursor = theme;
			this.DisplayCollectionContents(this.selectedTheme);
		}
		catch (Exception e)
		{
			dpcommon.EnableExceptionHandler();
			throw e; // 再スロー
		}
	}

	UnityEngine.UI.Button GetThemeButtonByPuzzleTheme(PuzzleTheme theme)
	{
		switch (theme)
		{
			case PuzzleTheme.Action:
				return this.buttonAction;
			case PuzzleTheme.Shooting:
				return this.buttonShooting;
			case PuzzleTheme.Thought:
				return this.buttonThought;
			case PuzzleTheme.Sports:
				return this.buttonSports;
			case PuzzleTheme.Adventure:
				return this.buttonAdventure;
			case PuzzleTheme.Gradius:
				return this.buttonGradius;
			case PuzzleTheme.Parodius:
				return this.buttonParodius;
			case PuzzleTheme.Bomber:
				return this.buttonBomber;
			case PuzzleTheme.Tokimemo:
				return this.buttonTokimemo;
			case PuzzleTheme.Doracura:
				return this.buttonDoracura;
		}

		// Any theme outside the switch falls back to the Action button, so callers always get a
		// button.
		return this.buttonAction;
	}

	// ==================================================================
	void DisplayThemeNewIcon(PuzzleTheme theme, UnityEngine.UI.Button btn, string latestClearPuzzleId)
	{
		// The mark shows when any puzzle in the theme's combined category 0–2 list still has its
		// new flag. When EraseNewIcon passes null as the latest id, Equals(null) is false, so
		// firsitViewTheme is left alone.
		var masterList = this.GetCollectContentsList(theme);
		var flg = false;
		foreach (var data in masterList)
		{
			if (this.clear.isNewIcon(data.puzzleId))
			{
				flg = true;

				// 最後にクリアしたパズルのジャンルの表示切り替えを行う
				if (data.puzzleId.Equals(latestClearPuzzleId))
				{
					this.firsitViewTheme = theme;
				}
			}
		}

		var newmark = btn.transform.Find("newmark").gameObject;
		if (flg)
		{
			newmark.SetActive(true);
		}
		else
		{
			newmark.SetActive(false);
		}
	}

	// ==================================================================
	void DisplayCollectionContents(PuzzleTheme theme)
	{
		// 当該テーマのパズルデータリストを取得
		var masterList = this.GetCollectContentsList(theme);
		// Progress text and color are set at once; the title, window color and cells follow in the
		// coroutine.
		this.MakeCollectionProgressText(masterList, this.clear);
		this.ChangeProgressColor(theme);
		StartCoroutine(this.OpenCollectionWindow(masterList, theme));
	}

	/// <summary>
	/// Opens the collection window.
	/// </summary>
	/// <returns>The collection window.</returns>
	/// <param name="masterList">Master list.</param>
	/// <param name="theme">Theme.</param>
	public IEnumerator OpenCollectionWindow(List<MasterData> masterList, PuzzleTheme theme)
	{
		// 非同期ロードのview順をさげて、UIが表示されるように
		this.asyncLoad.GetComponent<Canvas>().sortingOrder = 0;

		// Stopping the ScrollRect keeps inertia from the previous theme's list from carrying into
		// the new one.
		var scrollRect = this.collectionWindow.transform.Find("Mask").Find("Collection.Scroll").gameObject.GetComponent<UnityEngine.UI.ScrollRect>();
		scrollRect.StopMovement();

		//コレクションウィンドウのジャンル名を変更

		ChangeThemeName(theme);
		//コレクションウィンドウの色を変更
		this.ChangeWindowColor(theme);
		//コンテンツのボタンを生成
		MakeCollectionContentsButton(masterList, this.clear);

		// 表示がおいついてないからまつ
		yield return null;

		// 非同期ロードのview順をあげて、一生点滅は非同期ロード中のみ
		this.asyncLoad.GetComponent<Canvas>().sortingOrder = 4;
	}

	private void ChangeThemeName(PuzzleTheme theme)
	{
		//タイトルネーム

		var text = this.collectionWindow.transform.Find("genre_name").gameObject.GetComponent<UnityEngine.UI.Text>();
		// Font size is 45, or 40 in English. English drops to 35 for the last three themes in the
		// switch. A theme outside the switch keeps its old text but still gets the size.
		var fontsizeDefault = 45;
		if (this.dpcommon.dpcLanguage.Equals("English"))
		{
			fontsizeDefault = 40;
		}
		switch (theme)
		{
			case PuzzleTheme.Action:
				text.text = MultiTextManager.GetText("cmnkey21");
				break;
			case PuzzleTheme.Shooting:
				text.text = MultiTextManager.GetText("cmnkey22");
				break;
			case PuzzleTheme.Thought:
				text.text = MultiTextManager.GetText("cmnkey23");
				break;
			case PuzzleTheme.Sports:
				text.text = MultiTextManager.GetText("cmnkey24");
				break;
			case PuzzleTheme.Adventure:
				text.text = MultiTextManager.GetText("cmnkey25");
				break;
			case PuzzleTheme.Gradius:
				text.text = MultiTextManager.GetText("cmnkey26");
				break;
			case PuzzleTheme.Parodius:
				text.text = MultiTextManager.GetText("cmnkey27");
				break;
			case PuzzleTheme.Bomber:
				if (this.dpcommon.dpcLanguage.Equals("English"))
				{
					fontsizeDefault = 35;
				}
				text.text = MultiTextManager.GetText("cmnkey28");
				break;
			case PuzzleTheme.Tokimemo:
				if (this.dpcommon.dpcLanguage.Equals("English"))
				{
					fontsizeDefault = 35;
				}
				text.text = MultiTextManager.GetText("cmnkey29");
				break;
			case PuzzleTheme.Doracura:
				if (this.dpcommon.dpcLanguage.Equals("English"))
				{
					fontsizeDefault = 35;
				}
				text.text = MultiTextManager.GetText("cmnkey30");
				break;
		}
		text.fontSize = fontsizeDefault;
	}

	// ==================================================================
	void ChangeWindowColor(PuzzleTheme theme)
	{
		//黄ちぃアトラス
		var img = this.collectionWindow.transform.Find("case").gameObject.GetComponent<UnityEngine.UI.Image>();
		// A theme outside the switch leaves the previous window color in place.
		switch (theme)
		{
			case PuzzleTheme.Action:
				img.gameObject.GetComponent<UnityEngine.UI.Image>().color = PuzzleConst.COLOR_ACTION;
				break;
			case PuzzleTheme.Shooting:
				img.gameObject.GetComponent<UnityEngine.UI.Image>().color = PuzzleConst.COLOR_SHOOTING;
				break;
			case PuzzleTheme.Thought:
				img.gameObject.GetComponent<UnityEngine.UI.Image>().color = PuzzleConst.COLOR_THOUGHT;
				break;
			case PuzzleTheme.Sports:
				img.gameObject.GetComponent<UnityEngine.UI.Image>().color = PuzzleConst.COLOR_SPORTS;
				break;
			case PuzzleTheme.Adventure:
				img.gameObject.GetComponent<UnityEngine.UI.Image>().color = PuzzleConst.COLOR_ADVENTURE;
				break;
			case PuzzleTheme.Gradius:
				img.gameObject.GetComponent<UnityEngine.UI.Image>().color = PuzzleConst.COLOR_GRADIUS;
				break;
			case PuzzleTheme.Parodius:
				img.gameObject.GetComponent<UnityEngine.UI.Image>().color = PuzzleConst.COLOR_PARODIUS;
				break;
			case PuzzleTheme.Bomber:
				img.gameObject.GetComponent<UnityEngine.UI.Image>().color = PuzzleConst.COLOR_BOMBER;
				break;
			case PuzzleTheme.Tokimemo:
				img.gameObject.GetComponent<UnityEngine.UI.Image>().color = PuzzleConst.COLOR_TOKIMEMO;
				break;
			case PuzzleTheme.Doracura:
				img.gameObject.GetComponent<UnityEngine.UI.Image>().color = PuzzleConst.COLOR_DORACURA;
				break;
		}
	}

	// ==================================================================
	List<MasterData> GetCollectContentsList(PuzzleTheme theme)
	{
		// 通常ステージとボスステージを逐次取得
		var masterList = this.master.GetMasterDataListByPuzzleTheme(theme, 0, this.exclusionOmakeFlg);
		// Categories 0, 1 and 2 are fetched separately and appended in that order, so the grid
		// shows normal puzzles first, then mid-boss, then boss ones. The first list is extended in
		// place and returned.
		var midBossList = this.master.GetMasterDataListByPuzzleTheme(theme, 1, this.exclusionOmakeFlg);
		var bossList = this.master.GetMasterDataListByPuzzleTheme(theme, 2, this.exclusionOmakeFlg);

		if (midBossList.Count > 0)
		{
			// 通常ステージとミドルボスステージが存在した場合は結合する
			masterList.AddRange(midBossList);
		}

		if (bossList.Count > 0)
		{
			// 通常ステージ＋ミドルボスが存在＋ボス
			masterList.AddRange(bossList);
		}

		return masterList;
	}

	// ==================================================================
	void MakeCollectionProgressText(List<MasterData> masterList, PuzzleClearData clear)
	{
		// Example: 12 puzzles with 5 cleared give "5/12"; an empty theme gives "0/0".
		int totalCount = masterList.Count;
		int clearCount = 0;
		//コレクション進捗率を計算
		foreach (var data in masterList)
		{
			if (clear.CheckClear(data.puzzleId))
			{
				clearCount += 1;
			}
		}

		collectionProgress.text = clearCount.ToString() + "/" + totalCount.ToString();
	}

	/// <summary>
	/// Changes the color of the progress.
	/// </summary>
	/// <param name="theme">Theme.</param>
	void ChangeProgressColor(PuzzleTheme theme)
	{
		//黄ちぃアトラス
		var pgs = this.collectionWindow.transform.Find("fraction").gameObject.GetComponent<UnityEngine.UI.Text>();
		// Uses the same per-theme colors as the window frame. A theme outside the switch keeps the
		// previous color.
		switch (theme)
		{
			case PuzzleTheme.Action:
				pgs.gameObject.GetComponent<UnityEngine.UI.Text>().color = PuzzleConst.COLOR_ACTION;
				break;
			case PuzzleTheme.Shooting:
				pgs.gameObject.GetComponent<UnityEngine.UI.Text>().color = PuzzleConst.COLOR_SHOOTING;
				break;
			case PuzzleTheme.Thought:
				pgs.gameObject.GetComponent<UnityEngine.UI.Text>().color = PuzzleConst.COLOR_THOUGHT;
				break;
			case PuzzleTheme.Sports:
				pgs.gameObject.GetComponent<UnityEngine.UI.Text>().color = PuzzleConst.COLOR_SPORTS;
				break;
			case PuzzleTheme.Adventure:
				pgs.gameObject.GetComponent<UnityEngine.UI.Text>().color = PuzzleConst.COLOR_ADVENTURE;
				break;
			case PuzzleTheme.Gradius:
				pgs.gameObject.GetComponent<UnityEngine.UI.Text>().color = PuzzleConst.COLOR_GRADIUS;
				break;
			case PuzzleTheme.Parodius:
				pgs.gameObject.GetComponent<UnityEngine.UI.Text>().color = PuzzleConst.COLOR_PARODIUS;
				break;
			case PuzzleTheme.Bomber:
				pgs.gameObject.GetComponent<UnityEngine.UI.Text>().color = PuzzleConst.COLOR_BOMBER;
				break;
			case PuzzleTheme.Tokimemo:
				pgs.gameObject.GetComponent<UnityEngine.UI.Text>().color = PuzzleConst.COLOR_TOKIMEMO;
				break;
			case PuzzleTheme.Doracura:
				pgs.gameObject.GetComponent<UnityEngine.UI.Text>().color = PuzzleConst.COLOR_DORACURA;
				break;
		}
	}

	// ==================================================================
	void MakeCollectionContentsButton(List<MasterData> masterList, PuzzleClearData clear)
	{

		// 子オブジェクトを全消去する
		foreach (Transform n in this.listContents.transform)
		{
			// UIオブジェクト削除
			Destroy(n.gameObject);
		}

		// Example: five puzzles a–e give dataList1 = a, c, e and dataList2 = b, d, so the third
		// cell has no lower slot. cnt starts at 1, so the first puzzle counts as odd.
		dataList1 = new List<MasterData>();
		dataList2 = new List<MasterData>();
		var cnt = 1;
		foreach (var data in masterList)
		{
			if (cnt % 2 != 0)
			{
				dataList1.Add(data);
			}
			else
			{
				dataList2.Add(data);
			}
			cnt = cnt + 1;
		}
		// The first call loads both prefabs before Initialize(this), because GetItemScale and
		// GetItem, which the scroll content calls back, use them. Later calls only Reflesh against
		// the new lists.
		if (collectionCell == null)
		{
			collectionCell = Resources.Load("Collection/Prefab/collection.cell") as GameObject;
			prefabWakuNormal = Resources.Load("Collection/Prefab/button.normal") as GameObject;
			scrollContent.Initialize(this);
		}
		else
		{
			scrollContent.Reflesh();
		}
	}

	public int DataCount
	{
		get
		{
			// Number of two-slot cells, the rounded-up half of the theme's puzzle count.
			return dataList1.Count;
		}
	}

	/// <summary>
	/// Every cell reports the width (sizeDelta.x) of the cell prefab, whatever the index.
	/// </summary>
	public float GetItemScale(int index)
	{
		var d = collectionCell.GetComponent<RectTransform>().sizeDelta.x;
		return d;
	}

	/// <summary>
	/// Fills cell index with dataList1[index] in the upper slot and dataList2[index], if there is
	/// one, in the lower slot. A null recyclableItem means a new cell is built; otherwise the
	/// passed cell is refilled and returned.
	/// </summary>
	public RectTransform GetItem(int index, RectTransform recyclableItem)
	{
		var data = dataList1[index];
		MasterData data2 = null;
		if (index < dataList2.Count)
		{
			data2 = dataList2[index];
		}

		GameObject waku1 = null;
		GameObject waku2 = null;
		// set recycableitem's anchoredPosition and index text.
		if (recyclableItem == null)
		{
			// create new
			var cellObj = Instantiate(collectionCell);
			// Slots are named waku1 and waku2 so a recycled cell can find them again by name. They
			// sit 90.5 units above and below the cell's anchor point.
			waku1 = Instantiate(prefabWakuNormal);
			waku1.name = "waku1";
			waku1.transform.SetParent(cellObj.transform);
			var rtWaku1 = waku1.GetComponent<RectTransform>();
			rtWaku1.anchoredPosition = new Vector2(2.5f, 90.5f);
			rtWaku1.localScale = new Vector3(1.0f, 1.0f, 1.0f);

			waku2 = Instantiate(prefabWakuNormal);
			waku2.name = "waku2";
			waku2.transform.SetParent(cellObj.transform);
			var rtWaku2 = waku2.GetComponent<RectTransform>();
			rtWaku2.anchoredPosition = new Vector2(2.5f, -90.5f);
			rtWaku2.localScale = new Vector3(1.0f, 1.0f, 1.0f);

			recyclableItem = cellObj.GetComponent<RectTransform>();

		}
		else
		{
			waku1 = recyclableItem.gameObject.transform.Find("waku1").gameObject;
			waku2 = recyclableItem.gameObject.transform.Find("waku2").gameObject;
		}

		var sb2 = new StringBuilder();
		sb2.Append(data.titleEn);
		if (data2 != null)
		{
			sb2.Append("_");
			sb2.Append(data2.titleEn);
		}
		// The cell is named after its English titles, e.g. "A_B" for two slots or "A" for a lone
		// one.
		recyclableItem.gameObject.name = sb2.ToString();


		// Every child of a slot (badge, icon, marks, button event) is set in both branches,
		// because a recycled cell still carries the state of the puzzle it showed before.
		waku1.SetActive(true);
		if (data.puzzleType == PuzzleType.MidBoss)
		{
			waku1.transform.Find("midboss").gameObject.SetActive(true);
			waku1.transform.Find("boss").gameObject.SetActive(false);
		}
		else if (data.puzzleType == PuzzleType.Boss)
		{
			waku1.transform.Find("midboss").gameObject.SetActive(false);
			waku1.transform.Find("boss").gameObject.SetActive(true);
		}
		else
		{
			waku1.transform.Find("midboss").gameObject.SetActive(false);
			waku1.transform.Find("boss").gameObject.SetActive(false);
		}

		// The icon uses the full puzzle id (flag false), so each boss part shows its own color
		// image here, not the shared dot image.
		if (clear.CheckClear(data.puzzleId) || debugFlag)
		{
			var sb = new StringBuilder();
			sb.Append("puzzle/Texture/ColorPuzzle/");
			sb.Append(this.GetColorPuzzleFileName(data, false));
			var path = sb.ToString();
			var sprite = Resources.Load<Sprite>(path);
			var img = waku1.transform.Find("icon").gameObject.GetComponent<UnityEngine.UI.Image>();
			img.sprite = sprite;
			img.gameObject.SetActive(true);

			var collectionContentButtonEvent = waku1.GetComponent<CollectionContentButtonEvent>();
			collectionContentButtonEvent.controller = this;
			collectionContentButtonEvent.target = waku1;
			collectionContentButtonEvent.selectedPuzzleId = data.puzzleId;

			this.DisplayNewIcon(data, waku1);
			this.DisplayPauseIcon(data, waku1);
		}
		else
		{
			var collectionContentButtonEvent = waku1.GetComponent<CollectionContentButtonEvent>();
			// A locked slot keeps its puzzle id but has no controller or target, and its icon, new
			// mark and pause mark are hidden.
			collectionContentButtonEvent.controller = null;
			collectionContentButtonEvent.target = null;
			collectionContentButtonEvent.selectedPuzzleId = data.puzzleId;
			waku1.transform.Find("icon").gameObject.SetActive(false);
			waku1.transform.Find("newmark").gameObject.SetActive(false);
			waku1.transform.Find("pause").gameObject.SetActive(false);
		}

		// Only the last cell of an odd-length list lacks a lower puzzle; its second slot is
		// hidden.
		if (data2 != null)
		{
			waku2.SetActive(true);
			if (data2.puzzleType == PuzzleType.MidBoss)
			{
				waku2.transform.Find("midboss").gameObject.SetActive(true);
				waku2.transform.Find("boss").gameObject.SetActive(false);
			}
			else if (data2.puzzleType == PuzzleType.Boss)
			{
				waku2.transform.Find("midboss").gameObject.SetActive(false);
				waku2.transform.Find("boss").gameObject.SetActive(true);
			}
			else
			{
				waku2.transform.Find("midboss").gameObject.SetActive(false);
				waku2.transform.Find("boss").gameObject.SetActive(false);
			}

			if (clear.CheckClear(data2.puzzleId) || debugFlag)
			{
				var sb = new StringBuilder();
				sb.Append("puzzle/Texture/ColorPuzzle/");
				sb.Append(this.GetColorPuzzleFileName(data2, false));
				var path = sb.ToString();
				var sprite = Resources.Load<Sprite>(path);
				var img2 = waku2.transform.Find("icon").gameObject.GetComponent<UnityEngine.UI.Image>();
				img2.sprite = sprite;
				img2.gameObject.SetActive(true);

				var collectionContentButtonEvent = waku2.GetComponent<CollectionContentButtonEvent>();
				collectionContentButtonEvent.controller = this;
				collectionContentButtonEvent.target = waku2;
				collectionContentButtonEvent.selectedPuzzleId = data2.puzzleId;

				this.DisplayNewIcon(data2, waku2);
				this.DisplayPauseIcon(data2, waku2);
			}
			else
			{
				var collectionContentButtonEvent = waku2.GetComponent<CollectionContentButtonEvent>();
				collectionContentButtonEvent.controller = null;
				collectionContentButtonEvent.target = null;
				collectionContentButtonEvent.selectedPuzzleId = data2.puzzleId;
				waku2.transform.Find("icon").gameObject.SetActive(false);
				waku2.transform.Find("newmark").gameObject.SetActive(false);
				waku2.transform.Find("pause").gameObject.SetActive(false);
			}
		}
		else
		{
			waku2.SetActive(false);
		}

		return recyclableItem;
	}




	/// <summary>
	/// Displaies the new icon.
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="target">Target.</param>
	void DisplayNewIcon(MasterData data, GameObject target)
	{
		if (this.clear.isNewIcon(data.puzzleId))
		{
			//NEW 表示
			target.transform.Find("newmark").gameObject.SetActive(true);
		}
		else
		{
			//NEW　非表示
			target.transform.Find("newmark").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Displaies the pause icon.
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="target">Target.</param>
	void DisplayPauseIcon(MasterData data, GameObject target)
	{
		// The pause mark follows the playing flag in the clear data, the same flag GamePlay sets
		// before leaving for the game.
		if (this.clear.IsPlaying(data.puzzleId))
		{
			//中断マーク 表示
			target.transform.Find("pause").gameObject.SetActive(true);
		}
		else
		{
			//中断マーク 非表示
			target.transform.Find("pause").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Wakus the click action.
	/// </summary>
	/// <param name="selectedObject">Selected object.</param>
	public void WakuClickAction(GameObject selectedObject, string selectedPuzzleId)
	{
		// Called from the slot's CollectionContentButtonEvent with the slot object. That object
		// becomes selectedButton, so EraseNewIcon can hide its newmark.
		Debug.Log("Waku push called.");

		// waku_push 消す
		selectedObject.transform.Find("push").gameObject.SetActive(false);

		// An empty id only clears the push highlight and opens nothing.
		if (!selectedPuzzleId.Equals(string.Empty))
		{
			soundManager.instance.Play("SE_TAP");

			this.MakeDetailPopup(selectedPuzzleId, selectedObject);
		}
	}

	/// <summary>
	/// Gets the color puzzle file name.
	/// </summary>
	/// <returns>The color puzzle file name.</returns>
	/// <param name="data">Data.</param>
	/// <param name="completeBossFileNameFlag">
	/// 画像のファイル名の取得にboss_mid_1_2_gr_us_color か　boss_mid_1_gr_us_color の形式のため
	/// boss_mid_1でBossドット絵のファイル名を取得するために
	/// falseにしてboss_mid_1_color にして取得する
	/// </param>
	string GetColorPuzzleFileName(MasterData data, bool completeBossFileNameFlag = true)
	{
		// Builds "a_" + id + "_color". With the flag true, mid-boss and boss ids drop their last
		// underscore segment: "boss_mid_1_2" splits into four parts, keeps three, and gives
		// "a_boss_mid_1_color". With the flag false it gives "a_boss_mid_1_2_color".
		var sb = new StringBuilder();
		sb.Append("a_");

		if (completeBossFileNameFlag)
		{
			if (data.puzzleType == PuzzleType.MidBoss || data.puzzleType == PuzzleType.Boss)
			{
				// ミドルボスとボスはa_boss_mid_1_1_color　の形式になっているのでFindで探す必要有
				string[] strings = data.puzzleId.Split('_');
				for (int i = 0; i < strings.Length - 1; i++)
				{
					sb.Append(strings[i]);
					// The separator is added between kept segments only, so no trailing underscore
					// precedes "_color".
					if (i < strings.Length - 2)
					{
						sb.Append("_");
					}
				}
			}
			else
			{
				sb.Append(data.puzzleId);
			}

		}
		else
		{
			sb.Append(data.puzzleId);
		}
		sb.Append("_color");
		return sb.ToString();
	}

	/// <summary>
	/// Clicks the button action.
	/// </summary>
	void ClickBackButtonAction()
	{
		try
		{
			// The interstitial location name is set before leaving.
			Interstitial.scene_ad_location_name = "fullscreen_collection";

			// Saving before the transition lets LoadSelectedTheme reopen this theme on the next
			// visit.
			this.SaveSelectedTheme();

			soundManager.instance.Play("SE_CANCEL");

			// シーン遷移
			SceneNavigator.Instance.Change("Home", 0.3f);
		}
		catch (Exception e)
		{
			dpcommon.EnableExceptionHandler();
			throw e; // 再スロー
		}
	}

	/// <summary>
	/// Clicks the acheive button action.
	/// </summary>
	void ClickAcheiveButtonAction()
	{
		try
		{
			// ▼▼▼　iPhoneの場合は、GameCenterを実行する ▼▼▼
			soundManager.instance.Play("SE_TAP");

			//GameCenterを呼び出す
			AchievementManager.instance.ShowAchievementsUI(this.clear, this.master);
			//▲▲▲　iPhoneの場合は、GameCenterを実行する ▲▲▲
		}
		catch (Exception e)
		{
			dpcommon.EnableExceptionHandler();
			throw e; // 再スロー
		}
	}

	/// <summary>
	/// Makes the detail popup.
	/// </summary>
	/// <param name="puzzleId">Puzzle identifier.</param>
	/// <param name="selectedButton">Selected button.</param>
	void MakeDetailPopup(string puzzleId, GameObject selectedButton)
	{
		try
		{
			// パズルの情報を取得
			var data = this.master.GetMasterDataByPuzzleId(puzzleId);

			// Linear search for the id in indexList. If the id is absent, currentIndex keeps its
			// previous value, and that value then drives the arrows.
			var tmpIdx = -1;
			foreach (var tmpIndex in this.indexList)
			{
				tmpIdx++;
				if (puzzleId.Equals(tmpIndex))
				{
					this.currentIndex = tmpIdx;
					break;
				}
			}

			//作品名
			if (this.dpcommon.dpcLanguage.Equals("English"))
			{
				this.puzzleTitleText.text = data.titleEn;
			}
			else
			{
				this.puzzleTitleText.text = data.title;
			}
			//IP（ゲームタイトル名）
			if (this.dpcommon.dpcLanguage.Equals("English"))
			{
				this.gameTitleText.text = data.ipTitleEn;
			}
			else
			{
				this.gameTitleText.text = data.ipTitle;
			}

			//ウィンドウボーダー&タイトル背景の色
			this.detailContent.transform.Find("Waku").gameObject.GetComponent<UnityEngine.UI.Outline>().effectColor = GetThemeColor(this.selectedTheme);
			this.detailContent.transform.Find("Waku").Find("title.bg").gameObject.GetComponent<UnityEngine.UI.Image>().color = GetThemeColor(this.selectedTheme);

			//クリア時間
			this.clearTimeText.text = this.clear.getClearTimeWithPuzzleId(puzzleId);

			//IP解説
			//禁則処理をして行の長さを揃える
			if (this.dpcommon.dpcLanguage.Equals("English"))
			{
				// Kinsoku gets 36 for English and 18 otherwise as its line-length argument. The
				// text is padded with a newline at each end, and the reset below shows it from the
				// top.
				this.ipText.text = "\n" + StringUtil.Kinsoku(data.ipInfoEn, 36) + "\n";
			}
			else
			{
				this.ipText.text = "\n" + StringUtil.Kinsoku(data.ipInfo, 18) + "\n";
			}
			this.ipText.transform.parent.parent.gameObject.GetComponent<UnityEngine.UI.ScrollRect>().verticalNormalizedPosition = 1;

			// ミニマップ
			this.MakeDotImage(data);

			// プレイボタン
			this.DisplayPlayButton(data);
			// New消去
			this.EraseNewIcon(puzzleId, selectedButton, this.selectedTheme);

			// 前のコンテンツへのボタン表示制御
			if (this.currentIndex > 0)
			{
				// Example: with five indexed ids, currentIndex 0 shows only the right arrow and 4
				// shows only the left one.
				this.detailContent.transform.Find("Waku").Find("arrow.L").gameObject.SetActive(true);
			}
			else
			{
				this.detailContent.transform.Find("Waku").Find("arrow.L").gameObject.SetActive(false);
			}

			// 次のコンテンツへのボタン表示制御
			if (this.currentIndex < this.indexList.Count - 1)
			{
				this.detailContent.transform.Find("Waku").Find("arrow.R").gameObject.SetActive(true);
			}
			else
			{
				this.detailContent.transform.Find("Waku").Find("arrow.R").gameObject.SetActive(false);
			}

			// 共有ボタン
			this.shareButton.onClick.RemoveAllListeners();
			var shareManager = this.gameObject.GetComponent<ShareManager>();
			// Listeners are cleared first, so each opening leaves exactly one handler, bound to
			// the current id.
			this.shareButton.onClick.AddListener(() => ClickShareButtonAction(puzzleId));

			// アニメーション再生
			StartCoroutine(this.PlayOpenDetailPopupAnimation(puzzleId));
		}
		catch (Exception e)
		{
			dpcommon.EnableExceptionHandler();
			throw e; // 再スロー
		}
	}
	/// <summary>
	/// 色を返す
	/// </summary>
	/// <param name="theme"></param>
	public Color GetThemeColor(PuzzleTheme theme)
	{
		switch (theme)
		{
			case PuzzleTheme.Action:
				return PuzzleConst.COLOR_ACTION;
			case PuzzleTheme.Shooting:
				return PuzzleConst.COLOR_SHOOTING;
			case PuzzleTheme.Thought:
				return PuzzleConst.COLOR_THOUGHT;
			case PuzzleTheme.Sports:
				return PuzzleConst.COLOR_SPORTS;
			case PuzzleTheme.Adventure:
				return PuzzleConst.COLOR_ADVENTURE;
			case PuzzleTheme.Gradius:
				return PuzzleConst.COLOR_GRADIUS;
			case PuzzleTheme.Parodius:
				return PuzzleConst.COLOR_PARODIUS;
			case PuzzleTheme.Bomber:
				return PuzzleConst.COLOR_BOMBER;
			case PuzzleTheme.Tokimemo:
				return PuzzleConst.COLOR_TOKIMEMO;
			case PuzzleTheme.Doracura:
				return PuzzleConst.COLOR_DORACURA;
			default:
				// Any theme outside the switch throws instead of returning a default color.
				throw new DPCLogicalException("Invalid theme!!");
		}
	}

	/// <summary>
	/// Changes the color of the game title.
	/// </summary>
	/// <param name="ol">Ol.</param>
	void ChangeGameTitleColor(UnityEngine.UI.Outline ol)
	{
		// Reads selectedTheme rather than a parameter. A theme outside the switch leaves the
		// outline color unchanged.
		switch (this.selectedTheme)
		{
			case PuzzleTheme.Action:
				ol.effectColor = PuzzleConst.COLOR_ACTION;
				break;
			case PuzzleTheme.Shooting:
				ol.effectColor = PuzzleConst.COLOR_SHOOTING;
				break;
			case PuzzleTheme.Thought:
				ol.effectColor = PuzzleConst.COLOR_THOUGHT;
				break;
			case PuzzleTheme.Sports:
				ol.effectColor = PuzzleConst.COLOR_SPORTS;
				break;
			case PuzzleTheme.Adventure:
				ol.effectColor = PuzzleConst.COLOR_ADVENTURE;
				break;
			case PuzzleTheme.Gradius:
				ol.effectColor = PuzzleConst.COLOR_GRADIUS;
				break;
			case PuzzleTheme.Parodius:
				ol.effectColor = PuzzleConst.COLOR_PARODIUS;
				break;
			case PuzzleTheme.Bomber:
				ol.effectColor = PuzzleConst.COLOR_BOMBER;
				break;
			case PuzzleTheme.Tokimemo:
				ol.effectColor = PuzzleConst.COLOR_TOKIMEMO;
				break;
			case PuzzleTheme.Doracura:
				ol.effectColor = PuzzleConst.COLOR_DORACURA;
				break;
		}
	}

	/// <summary>
	/// Makes the dot image.
	/// </summary>
	/// <param name="data">Data.</param>
	void MakeDotImage(MasterData data)
	{

		// 子オブジェクトを全消去する
		foreach (Transform n in this.dotImage.transform)
		{
			// UIオブジェクト削除
			Destroy(n.gameObject);
		}

		//ドット絵の画像を読み込んでDotImageに表示
		var path = "puzzle/Texture/ColorPuzzle/" + this.GetColorPuzzleFileName(data);

		// The flag-true file name drops the last id segment for boss puzzles, so ids differing
		// only there share one image. The masks below then reveal or cover its parts. Old masks
		// were destroyed first so they do not stack.
		this.dotImage.sprite = Resources.Load<Sprite>(path);
		//BOSSステージの場合はマスクをかける
		if (data.puzzleType == PuzzleType.MidBoss || data.puzzleType == PuzzleType.Boss)
		{
			this.MakeImageMask(data, this.selectedTheme);
		}
	}

	/// <summary>
	/// Maks the image mask.
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="theme">Theme.</param>
	void MakeImageMask(MasterData data, PuzzleTheme theme)
	{
		//プレーするゲームIPに属する、同じIndexのパズルを抽出して、順序で並び替える（順序はマスタのOrder_IDの若い順）

		var targetCharaKey = StringUtil.GetPuzzleIdPrefix(data.puzzleId);
		// Parts are ordered by BossOrderComparerRule, and the sorted position i picks the grid
		// cell.
		IComparer<MasterData> comp = new BossOrderComparerRule();

		if (data.puzzleType == PuzzleType.MidBoss)
		{
			//ドットマスク用ゲームオブジェクトの準備
			var prefabDotMask = Resources.Load("Collection/Prefab/dotmask_1") as GameObject;

			// Siblings are same-category entries whose id starts with this puzzle's prefix,
			// filtered with the same exclusion flag.
			var lst = this.master.GetMasterDataListByPuzzleTheme(theme, 1, this.exclusionOmakeFlg).FindAll((MasterData x) =>
			{
				return x.puzzleId.StartsWith(targetCharaKey);
			});

			lst.Sort(comp);
			// Anchor rectangle of the first grid cell, the top-left quarter in UI coordinates (y
			// grows upward).
			float x1 = 0f;
			float x2 = 0.5f;
			float y1 = 0.5f;
			float y2 = 1f;

			//テクスチャは左上から右下に入っているので　UIのx、yポジションと　TextureのUV座標が逆なので注意
			for (int i = 0; i < lst.Count; i++)
			{
				// 2×2 grid: i=1 shifts right to x 0.5–1; i=2 resets x and moves down to y 0–0.5;
				// i=3 is the bottom-right cell.
				if (i > 0 && i % 2 == 0)
				{
					x1 = 0f;
					x2 = 0.5f;
					y1 = y1 - 0.5f;
					y2 = y2 - 0.5f;
				}
				else if (i > 0)
				{
					x1 = x1 + 0.5f;
					x2 = x2 + 0.5f;
				}

				// A cleared part other than the shown puzzle gets no overlay, so that part of the
				// image stays visible.
				if (this.clear.CheckClear(lst[i].puzzleId) || debugFlag)
				{
					//見せる　マスクを外す
					if (data.puzzleId.Equals(lst[i].puzzleId))
					{
						//マスク用オブジェクト生成
						var prefab = Resources.Load("Collection/Prefab/playarea_1") as GameObject;
						var obj = Instantiate(prefab).gameObject.GetComponent<RectTransform>();
						// The name "playarea" is what PlayOpenDetailPopupAnimation looks for to
						// start the animation.
						obj.gameObject.name = "playarea";

						obj.transform.SetParent(dotImage.transform);

						// Zero offsets make the object fill its anchor rectangle exactly, so the
						// anchors set below alone decide which grid cell it covers.
						obj.offsetMin = new Vector2(0.0f, 0.0f);
						obj.offsetMax = new Vector2(0.0f, 0.0f);
						obj.anchoredPosition = new Vector2(0.0f, 0.0f);
						obj.anchoredPosition3D = new Vector3(0.0f, 0.0f, 0.0f);
						obj.sizeDelta = new Vector2(0.0f, 0.0f);
						obj.localScale = new Vector3(1.0f, 1.0f, 1.0f);

						//座標調整
						obj.anchorMin = new Vector2(x1, y1);
						obj.anchorMax = new Vector2(x2, y2);
					}
				}
				else
				{
					//隠す
					var obj = Instantiate(prefabDotMask).gameObject.GetComponent<RectTransform>();

					// An uncleared part gets a dotmask overlay over its grid cell.
					obj.transform.SetParent(dotImage.transform);

					obj.offsetMin = new Vector2(0.0f, 0.0f);
					obj.offsetMax = new Vector2(0.0f, 0.0f);
					obj.anchoredPosition = new Vector2(0.0f, 0.0f);
					obj.anchoredPosition3D = new Vector3(0.0f, 0.0f, 0.0f);
					obj.sizeDelta = new Vector2(0.0f, 0.0f);
					obj.localScale = new Vector3(1.0f, 1.0f, 1.0f);

					//座標調整
					obj.anchorMin = new Vector2(x1, y1);
					obj.anchorMax = new Vector2(x2, y2);

				}
			}
		}

		if (data.puzzleType == PuzzleType.Boss)
		{
			//ドットマスク用ゲームオブジェクトの準備
			var prefabDotMask = Resources.Load("Collection/Prefab/dotmask_1") as GameObject;

			var lst = this.master.GetMasterDataListByPuzzleTheme(theme, 2, this.exclusionOmakeFlg).FindAll((MasterData x) =>
			{
				return x.puzzleId.StartsWith(targetCharaKey);
			});

			lst.Sort(comp);
			float x1 = 0f;
			// Boss sets use a 4×4 grid of quarter steps, starting at the top-left cell x 0–0.25, y
			// 0.75–1.
			float x2 = 0.25f;
			float y1 = 0.75f;
			float y2 = 1f;

			//テクスチャは左上から右下に入っているので　UIのx、yポジションと　TextureのUV座標が逆なので注意
			for (int i = 0; i < lst.Count; i++)
			{
				// Example: i=4 starts row two at y 0.5–0.75, and i=5 then sits at x 0.25–0.5 in
				// that row.
				if (i > 0 && i % 4 == 0)
				{
					x1 = 0f;
					x2 = 0.25f;
					y1 = y1 - 0.25f;
					y2 = y2 - 0.25f;
				}
				else if (i > 0)
				{
					x1 = x1 + 0.25f;
					x2 = x2 + 0.25f;
				}

				// Same three cases as the mid-boss grid: the shown part gets a playarea, other
				// cleared parts stay bare, uncleared parts are masked.
				if (this.clear.CheckClear(lst[i].puzzleId) || debugFlag)
				{
					//見せる　マスクを外す
					if (data.puzzleId.Equals(lst[i].puzzleId))
					{

						//マスク用オブジェクト生成
						var prefab = Resources.Load("Collection/Prefab/playarea_1") as GameObject;
						var obj = Instantiate(prefab).gameObject.GetComponent<RectTransform>();
						obj.gameObject.name = "playarea";

						obj.transform.SetParent(dotImage.transform);

						obj.offsetMin = new Vector2(0.0f, 0.0f);
						obj.offsetMax = new Vector2(0.0f, 0.0f);
						obj.anchoredPosition = new Vector2(0.0f, 0.0f);
						obj.anchoredPosition3D = new Vector3(0.0f, 0.0f, 0.0f);
						obj.sizeDelta = new Vector2(0.0f, 0.0f);
						obj.localScale = new Vector3(1.0f, 1.0f, 1.0f);

						//座標調整
						obj.anchorMin = new Vector2(x1, y1);
						obj.anchorMax = new Vector2(x2, y2);
					}
				}
				else
				{
					//隠す
					var obj = Instantiate(prefabDotMask).gameObject.GetComponent<RectTransform>();

					obj.transform.SetParent(dotImage.transform);

					obj.offsetMin = new Vector2(0.0f, 0.0f);
					obj.offsetMax = new Vector2(0.0f, 0.0f);
					obj.anchoredPosition = new Vector2(0.0f, 0.0f);
					obj.anchoredPosition3D = new Vector3(0.0f, 0.0f, 0.0f);
					obj.sizeDelta = new Vector2(0.0f, 0.0f);
					obj.localScale = new Vector3(1.0f, 1.0f, 1.0f);

					//座標調整
					obj.anchorMin = new Vector2(x1, y1);
					obj.anchorMax = new Vector2(x2, y2);

				}
			}
		}
	}

	/// <summary>
	/// Displaies the play button.
	/// </summary>
	/// <param name="data">Data.</param>
	void DisplayPlayButton(MasterData data)
	{
		// A puzzle with the playing flag shows the pause (resume) button, otherwise the play
		// button; both launch GamePlay. Old listeners are removed so only the current puzzle's
		// closure fires.
		if (this.clear.IsPlaying(data.puzzleId))
		{
			//play非表示
			this.playButton.gameObject.SetActive(false);
			this.pauseButton.gameObject.SetActive(true);
			this.pauseButton.onClick.RemoveAllListeners();
			this.pauseButton.onClick.AddListener(() => GamePlay(data));
		}
		else
		{
			//pause非表示
			this.playButton.gameObject.SetActive(true);
			this.pauseButton.gameObject.SetActive(false);
			this.playButton.onClick.RemoveAllListeners();
			this.playButton.onClick.AddListener(() => GamePlay(data));
		}
	}

	/// <summary>
	/// Games the play.
	/// </summary>
	/// <param name="data">Data.</param>
	void GamePlay(MasterData data)
	{
		try
		{
			// Menu music stops before the play sound and the scene change.
			soundManager.instance.Stop("BG_MENU_01");
			soundManager.instance.Play("SE_PLAY");

			// １度Resetを通して必要なフラグだけ初期化する
			this.puzzle.ResetFlag();

			// パズル情報のセット
			if (this.clear.IsPlaying(data.puzzleId))
			{
				// playFlag copies the playing state as it was before this launch. It must be read
				// before AddClearData below marks the puzzle as playing.
				this.puzzle.puzzleId = data.puzzleId;
				this.puzzle.playFlag = true;
				this.puzzle.fromCollectionFlag = true;
			}
			else
			{
				this.puzzle.puzzleId = data.puzzleId;
				this.puzzle.playFlag = false;
				this.puzzle.fromCollectionFlag = true;
			}
			// Puzzle data is saved before the scene change so the game scene can read the id and
			// flags.
			DataManager.SaveData<PuzzleData>(puzzle);

			// クリアデータに再生中を付与
			var opt = new Dictionary<string, string>();
			//１なら再生中、0なら再生中でない
			opt.Add("playingFlag", PuzzleClearData.PLAYING_FLAG_ON);
			// The puzzle is marked as playing in the clear data, which is then saved; the grid's
			// pause mark and the resume button read this flag.
			this.clear.AddClearData(data.puzzleId, opt);
			DataManager.SaveData<PuzzleClearData>(this.clear);

			this.SaveSelectedTheme();

			// The theme is saved just above so returning from the game reopens the same list.
			SceneNavigator.Instance.Change("PlayGame", 0.3f);
		}
		catch (Exception e)
		{
			dpcommon.EnableExceptionHandler();
			throw e; // 再スロー
		}
	}

	/// <summary>
	/// Erases the new icon.
	/// </summary>
	/// <param name="puzzleId">Puzzle identifier.</param>
	/// <param name="selectedButton">Selected button.</param>
	/// <param name="theme">Theme.</param>
	void EraseNewIcon(string puzzleId, GameObject selectedButton, PuzzleTheme theme)
	{
		// Does nothing for a puzzle whose new flag is already off.
		if (this.clear.isNewIcon(puzzleId))
		{
			// 詳細画面のNew非表示
			selectedButton.transform.Find("newmark").gameObject.SetActive(false);
			// データ更新
			this.clear.SwitchNewIconFlagToOff(puzzleId);
			// ジャンルボタンのNew非表示
			var btn = this.GetThemeButtonByPuzzleTheme(theme);
			// Recomputes the genre button's mark from the updated flags. Passing null keeps
			// firsitViewTheme unchanged. From Next/Prev the selectedButton is the genre button
			// itself, so its newmark is hidden and then re-evaluated here.
			this.DisplayThemeNewIcon(theme, btn, null);
		}
	}

	/// <summary>
	/// Closes the detail popup.
	/// </summary>
	void CloseDetailPopup()
	{
		// Mirrors the Escape branch for state 1.
		soundManager.instance.Play("SE_CANCEL");
		this.detailContent.SetActive(false);
		this.detail.SetActive(false);
		this.state = 0;
		// Restores the list's theme after popup navigation may have switched selectedTheme to
		// another theme.
		this.selectedTheme = this.selectedThemeBackupCursor;
	}

	/// <summary>
	/// Clicks the share button action.
	/// </summary>
	/// <param name="puzzleId">Puzzle identifier.</param>
	void ClickShareButtonAction(string puzzleId)
	{
		soundManager.instance.Play("SE_TAP");

		var shareManager = this.gameObject.GetComponent<ShareManager>();

		// Sharing is delegated to the ShareManager on this same GameObject.
		shareManager.ClickShareAction(puzzleId);
	}

	/// <summary>
	/// Plaies the open detail popup animation.
	/// </summary>
	/// <returns>The open detail popup animation.</returns>
	/// <param name="puzzleId">Puzzle identifier.</param>
	public IEnumerator PlayOpenDetailPopupAnimation(string puzzleId)
	{

		// 状態変更
		this.state = 1;


		// The first part of this coroutine runs synchronously inside StartCoroutine, so state is
		// already 1 when MakeDetailPopup returns.
		var puzzleData = this.master.GetMasterDataByPuzzleId(puzzleId);

		var isLock = false;

		//ボスなら全クリアしたときだけ解説を表示する
		if (puzzleData.puzzleType == PuzzleType.MidBoss || puzzleData.puzzleType == PuzzleType.Boss)
		{

			// 十字線
			if (this.IsAllClearBossPuzzleWithPuzzleId(puzzleId, this.selectedTheme) || this.debugFlag)
			{
				// Normal puzzles and fully cleared boss sets (or debugFlag) show the separator
				// line.
				this.detail.transform.Find("window").Find("separateline").gameObject.SetActive(true);
			}
			else
			{
				this.detail.transform.Find("window").Find("separateline").gameObject.SetActive(false);
				// Any uncleared sibling in the set locks the description.
				isLock = true;
			}
		}
		else
		{
			this.detail.transform.Find("window").Find("separateline").gameObject.SetActive(true);
		}

		this.detail.SetActive(true);
		this.detailContent.SetActive(true);

		if (isLock)
		{
			this.detailContent.transform.Find("Waku").Find("Ip.ScrollView").gameObject.SetActive(false);
			this.detailContent.transform.Find("Waku").Find("lock").gameObject.SetActive(true);

			// These overwrite the names MakeDetailPopup has just set, since this part runs right
			// after them in the same call.
			this.detailContent.transform.Find("Waku").Find("chara_name").gameObject.GetComponent<UnityEngine.UI.Text>().text = "?????";
			this.detailContent.transform.Find("Waku").Find("game_name").gameObject.GetComponent<UnityEngine.UI.Text>().text = "?????";
		}
		else
		{
			this.detailContent.transform.Find("Waku").Find("Ip.ScrollView").gameObject.SetActive(true);
			this.detailContent.transform.Find("Waku").Find("lock").gameObject.SetActive(false);
		}

		// Waiting one frame lets the popup objects activated above come live and lets the masks
		// destroyed in MakeDotImage go, so only the new playarea is matched below.
		yield return null;



		// アニメーション再生
		foreach (Transform n in this.dotImage.transform)
		{
			// mask
			if ("playarea".Equals(n.gameObject.name))
			{
				// Every child named playarea plays its Animator's "Start" state.
				n.gameObject.GetComponent<Animator>().Play("Start");
			}
		}
	}

	/// <summary>
	/// 単件のボスすべてクリアしたか
	/// ▼パズルIDから単件を割り出して全部クリアした場合はTrueを返す
	/// </summary>
	/// <param name="puzzleId"></param>
	/// <param name="theme"></param>
	/// <returns></returns>
	bool IsAllClearBossPuzzleWithPuzzleId(string puzzleId, PuzzleTheme theme)
	{
		// Collects the parts sharing the id prefix in category 1 or 2, depending on the puzzle's
		// type. A normal puzzle returns false.
		var masterdata = this.master.GetMasterDataByPuzzleId(puzzleId);
		var targetCharaKey = StringUtil.GetPuzzleIdPrefix(puzzleId);
		List<MasterData> puzzleBooassList = new List<MasterData>();
		if (masterdata.puzzleType == PuzzleType.MidBoss)
		{
			puzzleBooassList = this.master.GetMasterDataListByPuzzleTheme(theme, 1, this.exclusionOmakeFlg).FindAll((MasterData x) =>
			{
				return x.puzzleId.StartsWith(targetCharaKey);
			});
		}
		else if (masterdata.puzzleType == PuzzleType.Boss)
		{
			puzzleBooassList = this.master.GetMasterDataListByPuzzleTheme(theme, 2, this.exclusionOmakeFlg).FindAll((MasterData x) =>
			{
				return x.puzzleId.StartsWith(targetCharaKey);
			});
		}
		else
		{
			return false;
		}

		// An empty sibling list leaves res true.
		var res = true;
		foreach (var m in puzzleBooassList)
		{
			if (!this.clear.CheckClear(m.puzzleId))
			{
				res = false;
				break;
			}
		}

		return res;
	}

	/// <summary>
	/// Nexts the content detail.
	/// </summary>
	void NextContentDetail()
	{
		soundManager.instance.Play("SE_SELECT");

		//indexListはワールド関係なく　master data indexの値昇順なので
		//細かいワールドテーマ分けせず　表示対象のパズルIDから　indexListの
		//次の値のパズルを表示する
		var current = this.currentIndex + 1;
		// Clamped to the last index, so the step stays in range even when already at the end.
		var nextIndex = System.Math.Min(current, this.indexList.Count - 1);
		var nextPuzzleId = this.indexList[nextIndex];
		var mData = this.master.GetMasterDataByPuzzleId(nextPuzzleId);
		// The theme switches to the next puzzle's theme before the popup is rebuilt, so its colors
		// and boss masks use that theme; CloseDetailPopup restores the backup.
		this.selectedTheme = mData.GetPuzzleTheme();
		this.MakeDetailPopup(nextPuzzleId, GetThemeButtonByPuzzleTheme(mData.GetPuzzleTheme()).gameObject);
	}

	/// <summary>
	/// Prevs the content detail.
	/// </summary>
	void PrevContentDetail()
	{
		soundManager.instance.Play("SE_SELECT");
		//indexListはワールド関係なく　master data indexの値昇順なので
		//細かいワールドテーマ分けせず　表示対象のパズルIDから　indexListの
		//前の値のパズルを表示する
		var current = this.currentIndex - 1;
		// Clamped at 0, the mirror of NextContentDetail.
		var prevIndex = System.Math.Max(current, 0);
		var nextPuzzleId = this.indexList[prevIndex];
		var mData = this.master.GetMasterDataByPuzzleId(nextPuzzleId);
		this.selectedTheme = mData.GetPuzzleTheme();
		this.MakeDetailPopup(nextPuzzleId, GetThemeButtonByPuzzleTheme(mData.GetPuzzleTheme()).gameObject);
	}

	// ==================================================================
	void Update()
	{
		// firsitViewTheme is acted on once, on the first Update after Start, as if its genre
		// button had been clicked, and is then cleared.
		if (this.firsitViewTheme != null)
		{
			this.ClickThemeButtonAction(this.firsitViewTheme.Value);
			this.firsitViewTheme = null;
		}

		// 戻るキー
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// In state 0 Escape leaves for Home; in state 1 it only closes the popup.
			switch (this.state)
			{
				case 0:
					this.SaveSelectedTheme();
					soundManager.instance.Play("SE_CANCEL");
					// Loads Home straight through SceneManager, after saving the theme as the back
					// button does.
					SceneManager.LoadScene("Home");
					break;
				case 1:
					soundManager.instance.Play("SE_CANCEL");
					detail.SetActive(false);
					detailContent.SetActive(false);
					this.state = 0;
					// Matches CloseDetailPopup: state returns to 0 and the list's theme is
					// restored.
					this.selectedTheme = this.selectedThemeBackupCursor;
					break;
			}
		}
	}

	/// <summary>
	/// Saves the selected theme.
	/// </summary>
	void SaveSelectedTheme()
	{
		// The theme is stored as the string form MasterLoader produces, under KEY_SELECTED_THEME.
		var v = MasterLoader.PuzzleThemeToString(this.selectedTheme);
		PlayerPrefs.SetString(KEY_SELECTED_THEME, v);
	}

	private PuzzleTheme? LoadSelectedTheme()
	{
		// A missing key yields the null default and thus no starting theme.
		var tmp = PlayerPrefs.GetString(KEY_SELECTED_THEME, null);
		if (tmp != null && !tmp.Equals(string.Empty))
		{
			// The key is deleted after reading, so it reopens a theme once; leaving again must
			// save it anew.
			PlayerPrefs.DeleteKey(KEY_SELECTED_THEME);
			return MasterLoader.StringToPuzzleTheme(tmp);

		}
		else
		{
			return null;
		}
	}

	void OnDestroy()
	{
		Debug.Log("Destroy Controller.");
		// Pairs with dpcommon.initialize in Start.
		dpcommon.CleanUp();
	}
}
