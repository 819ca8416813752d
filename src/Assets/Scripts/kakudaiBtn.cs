/*
 * Animates a zoom toggle for a puzzle board. setScalePoint starts a transition and picks its
 * anchor, and Update calls goScaling every frame, which interpolates playMat_pivot's scale (and,
 * on the way back, its position) until the target is reached. Before zooming in, the pivot is
 * re-anchored under playerPointTileObj while playMat gets the opposite displacement, and the
 * column and row key mats are re-anchored the same way. During each animating frame the top and
 * left clue tiles are lined up with marker objects on playMat. For board sizes 5 and 10,
 * adjustPlayMatSize and chengeQTileNumberSize set a fixed base scale and shrink the clue numbers;
 * goScaling reads arrays filled in Start and initKakudaiBtnQtile, so both must run first.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class kakudaiBtn : MonoBehaviour {
	public GameObject playMat_pivot;
	public GameObject playMat;

	public GameObject rowKeyMat;
	public GameObject colKeyMat;
	public GameObject rowMat_pivot;
	public GameObject colMat_pivot;

	public GameObject playerPointTileObj;

	public GameObject testObjA;
	public GameObject testObjB;

	public GameObject rayCastScalingPointObj;


	public UnityEngine.UI.Image zoomInOutObj;


	/// <summary>
	/// 0 while at the base scale, 1 while zoomed to maxscale; goScaling flips it at the end of each
	/// transition and setScalePoint branches on it.
	/// </summary>
	private int scaleMode = 0;
	/// <summary>
	/// True while a transition runs; setScalePoint ignores calls until goScaling clears it.
	/// </summary>
	private bool started = false;
	private bool started_pos = false;
	private float maxSpeed = 0.1f;
	/// <summary>
	/// Target localScale of playMat_pivot when zooming in.
	/// </summary>
	private float maxscale = 2;
	/// <summary>
	/// Base scales that adjustPlayMatSize uses for boards of size 5, size 10 and any other size.
	/// </summary>
	private float AdjustScale5 = 3f;
	private float AdjustScale10 = 1.5f;
	private float AdjustScale15 = 1f;


	/// <summary>
	/// Extra factor multiplied into the clue-number scale for size 5 only.
	/// </summary>
	private float numberScale5 = 2;
	private float smoothTime = 1.3f;
	private float maxSpeed_pos = 0.7f;
	/// <summary>
	/// Lerp parameter, reset to 0 by setScalePoint; with scalingTime 5 it grows by 5 × deltaTime
	/// per frame, so it reaches 1 after about 0.2 s (Vector3.Lerp clamps t to 0..1).
	/// </summary>
	private float scalingTotalTime = 0;
	private Vector2 velocity = Vector2.zero;
	private float scalingTime = 5f;
	private float scalingTime_test = 1f;

	private Transform StartingPoint_playMat;
	private Transform StartingPoint_pivotMat;

	/// <summary>
	/// Base pose restored when zooming out; Start sets it to the origin and unit scale and
	/// adjustPlayMatSize may overwrite it.
	/// </summary>
	private Vector3 StartingPoint_pivotMat_pos;
	private Vector3 StartingPoint_playMat_pos;
	private Vector3 StartingPoint_pivotMat_scale;
	private Vector3 StartingPoint_playMat_scale;

	private Vector3 StartingPoint_pivotRowMat_pos;
	private Vector3 StartingPoint_rowMat_pos;
	private Vector3 StartingPoint_pivotRowMat_scale;
	private Vector3 StartingPoint_rowMat_scale;

	private Vector3 StartingPoint_pivotColMat_pos;
	private Vector3 StartingPoint_colMat_pos;
	private Vector3 StartingPoint_pivotColMat_scale;
	private Vector3 StartingPoint_colMat_scale;

	private Vector3 matDefaultScale;

	private Vector3 StartingPoint_colNumber_pos0;
	private Vector3 StartingPoint_colNumber_pos1;
	private Vector3 StartingPoint_colNumber_pos2;
	private Vector3 StartingPoint_colNumber_pos3;
	private Vector3 StartingPoint_colNumber_pos4;
	private Vector3 StartingPoint_colNumber_pos5;

	private puzzleLoad puzzleLoad;
	private tileManager tileManager;
	private playerPointTile playerPointTile;
	private pauseManager pauseManager;

	/// <summary>
	/// Marker per row or column line, looked up in Start; the arrays hold 15, so xLineMax and
	/// yLineMax must not exceed 15.
	/// </summary>
	private GameObject[] qtile_yoko_posMarker = new GameObject[15];
	private GameObject[] qtile_tate_posMarker = new GameObject[15];

	/// <summary>
	/// Clue tile objects per line and slot (six slots), filled by initKakudaiBtnQtile.
	/// </summary>
	private GameObject[,] qtile_yoko_obj = new GameObject[15,6];
	private GameObject[,] qtile_tate_obj = new GameObject[15, 6];

	/// <summary>
	/// Pivot local position recorded right after the zoom-in re-anchoring; zoom-out subtracts it
	/// from the pivot's current position to find how far the pivot has moved since.
	/// </summary>
	private Vector3 tempPivotMat_pos;
	private Vector3 tempPivotMat_pos2;
	private Vector3 tempPlayMat_pos;
	private Vector3 tempPlayMat_pos2;
	/// <summary>
	/// Pivot scale captured when zoom-out starts, used as the fixed Lerp origin.
	/// </summary>
	private Vector3 tempPivotMat_scale;

	/// <summary>
	/// Local position the pivot moves toward during zoom-out.
	/// </summary>
	private Vector3 tempGoal_pos;
	private bool test_flag;

	/// <summary>
	/// The four helper components must sit on the same GameObject, and rowMat_pivot, colMat_pivot,
	/// rowKeyMat, colKeyMat and playMat must be assigned, or the lookups below fail.
	/// </summary>
	void Start () {
		this.puzzleLoad = GetComponent<puzzleLoad> ();
		this.tileManager = GetComponent<tileManager> ();
		this.playerPointTile = GetComponent<playerPointTile> ();
		this.pauseManager = GetComponent<pauseManager> ();

		//スクロール位置のデフォルト設定
		StartingPoint_pivotMat_pos = new Vector3(0,0,0);
		StartingPoint_playMat_pos = new Vector3(0,0,0);
		StartingPoint_pivotMat_scale = new Vector3(1,1,1);
		StartingPoint_playMat_scale = new Vector3(1,1,1);

		StartingPoint_pivotRowMat_pos = new Vector3(rowMat_pivot.transform.position.x,rowMat_pivot.transform.position.y,-10);
		StartingPoint_rowMat_pos = new Vector3(rowKeyMat.transform.position.x,rowKeyMat.transform.position.y,0);
		StartingPoint_pivotRowMat_scale = new Vector3(1,1);
		StartingPoint_rowMat_scale = new Vector3(1,1);

		StartingPoint_pivotColMat_pos = new Vector3(colMat_pivot.transform.position.x,colMat_pivot.transform.position.y,-10);
		StartingPoint_colMat_pos = new Vector3(colKeyMat.transform.position.x,colKeyMat.transform.position.y,0);
		StartingPoint_pivotColMat_scale = new Vector3(1,1);
		StartingPoint_colMat_scale = new Vector3(1,1);

		matDefaultScale = rowKeyMat.transform.lossyScale;

		// Each marker must exist as a direct child of playMat named with its line index; if Find
		// returns null, reading .gameObject throws.
		for (int y = 0; y < puzzleLoad.xLineMax; y++) {
			string search_yoko = "qtile_yoko_posMarker" + y;
			qtile_yoko_posMarker[y] = playMat.transform.Find (search_yoko).gameObject;
		}

		for (int y = 0; y < puzzleLoad.yLineMax; y++) {
			string search_tate = "qtile_tate_posMarker" + y;
			qtile_tate_posMarker[y] = playMat.transform.Find (search_tate).gameObject;
		}

	}

	void Update() {
		goScaling ();
	}

	public int getScaleMode() {
		return scaleMode;
	}


	public void goScaling(){
		
		if (this.started) {

			// scalingTime sets the speed: e.g. at 60 fps, t grows by about 0.083 per frame.
			scalingTotalTime += Time.deltaTime * scalingTime;

			if (scaleMode == 0) {
				Vector3 targetScale = new Vector3 (maxscale, maxscale, maxscale);

				// Zoom-in lerps from the current scale, so every frame closes part of the
				// remaining gap; once t reaches 1 the result is exactly maxscale and the check
				// below passes.
				playMat_pivot.transform.localScale = Vector3.Lerp (
					playMat_pivot.transform.localScale,
					targetScale, 
					scalingTotalTime
				);

				// Snaps to the exact target and ends the transition in the zoomed state.
				if (playMat_pivot.transform.localScale.x >= maxscale) {
					if (playMat_pivot.transform.localScale.y >= maxscale) {
						playMat_pivot.transform.localScale = new Vector3 (maxscale, maxscale, maxscale);
						scaleMode = 1;
						this.started = false;
					}
				}

			} else {
				Vector3 targetScale = new Vector3 (StartingPoint_pivotMat_scale.x, StartingPoint_pivotMat_scale.y, StartingPoint_pivotMat_scale.z);

				// Zoom-out lerps from the scale captured in setScalePoint, so the shrink is linear
				// in t instead of easing.
				playMat_pivot.transform.localScale = Vector3.Lerp (
					tempPivotMat_scale,
					targetScale, 
					scalingTotalTime
				);

				Vector3 startPos = new Vector3 (StartingPoint_playMat_pos.x,StartingPoint_playMat_pos.y,StartingPoint_playMat_pos.z);
				Vector3 targetPos = new Vector3 (tempGoal_pos.x,tempGoal_pos.y,tempGoal_pos.z);

				// The pivot travels from the base playMat position toward tempGoal_pos while it
				// shrinks.
				playMat_pivot.transform.localPosition = Vector3.Lerp (
					startPos,
					targetPos, 
					scalingTotalTime
				);

				// When the base scale is reached, both the pivot and playMat snap back to their
				// stored base positions, so the travel toward tempGoal_pos only lasts for the
				// animation.
				if (playMat_pivot.transform.localScale.x <= StartingPoint_pivotMat_scale.x) {
					if (playMat_pivot.transform.localScale.y <= StartingPoint_pivotMat_scale.y) {

						playMat_pivot.transform.localScale = new Vector3 (StartingPoint_pivotMat_scale.x, StartingPoint_pivotMat_scale.y, StartingPoint_pivotMat_scale.z);
						this.playMat_pivot.transform.localPosition  = this.StartingPoint_pivotMat_pos;
						this.playMat.transform.localPosition = this.StartingPoint_playMat_pos;

						scaleMode = 0;
						this.started = false;
					}
				}
			}


			// Each top clue tile keeps its own y but takes its column marker's x. Each left clue
			// tile below keeps its x but takes its row marker's y. This runs in every animating
			// frame, including the one that ends the transition.
			for (int i = 0;i < puzzleLoad.yLineMax;i++) {
				Vector2 target_qTileTatePos = qtile_tate_posMarker [i].transform.position;

				for (int o = 0;o < 6;o++) {
					target_qTileTatePos.y = qtile_tate_obj [i, o].transform.position.y;
					qtile_tate_obj [i,o].transform.position =  new Vector2(target_qTileTatePos.x,target_qTileTatePos.y);
				}
			}

			for (int i = 0;i < puzzleLoad.xLineMax;i++) {
				Vector2 target_qTileYokoPos = qtile_yoko_posMarker [i].transform.position;

				for (int o = 0;o < 6;o++) {
					target_qTileYokoPos.x = qtile_yoko_obj [i, o].transform.position.x;
					qtile_yoko_obj [i, o].transform.position = new Vector2 (target_qTileYokoPos.x, target_qTileYokoPos.y);
				}
			}
		}
			


	}

	public void setScalePoint(){
		// Calls made while a transition is running are ignored; each accepted call restarts t at
		// 0.
		if (!this.started) {
			
			this.started = true;
			this.scalingTotalTime = 0;

			// Mode 1 means currently zoomed in, so this branch starts the return to the base
			// scale.
			if (scaleMode == 1) {
				//ズームイン
				if (!pauseManager.checkPause()) {
					soundManager.instance.Play ("SE_ZOOMOUT");
				}
				//ボタンの表示を変える
				zoomInOutObj.sprite = Resources.Load<Sprite>("puzzle/Texture/zoom_in");

				this.tempPivotMat_pos2 = playMat_pivot.transform.localPosition;
				this.tempPlayMat_pos = playMat.transform.localPosition;
				this.tempPivotMat_scale = playMat_pivot.transform.localScale;

				// The offset the pivot has moved since the zoom-in anchoring. It is added to
				// playMat's position and halved. For example, with no offset and playMat at (-4,
				// 2, 0), tempPlayMat_pos2 is (-2, 1, 0) and the goal is (2, -1, 0).
				float tempPos_fixX = this.tempPivotMat_pos2.x - this.tempPivotMat_pos.x;
				float tempPos_fixY = this.tempPivotMat_pos2.y - this.tempPivotMat_pos.y;

				this.tempPlayMat_pos2 = new Vector3 ((tempPos_fixX + playMat.transform.localPosition.x)/ 2, (tempPos_fixY + playMat.transform.localPosition.y)/ 2,playMat.transform.localPosition.z/2);
				this.tempGoal_pos = new Vector3 (tempPlayMat_pos2.x * -1,tempPlayMat_pos2.y * -1,tempPlayMat_pos2.z* -1); 

				// The pivot returns to its base position at once, and playMat takes the halved
				// position rounded to two decimals (e.g. -1.237 becomes -1.24).
				playMat_pivot.transform.localPosition = new Vector3 (StartingPoint_pivotMat_pos.x, StartingPoint_pivotMat_pos.y,StartingPoint_pivotMat_pos.z);

				Vector2 temp_pos = new Vector2 (Mathf.Round(tempPlayMat_pos2.x* 100f) /100f, Mathf.Round(tempPlayMat_pos2.y * 100f) / 100f);
				playMat.transform.localPosition = new Vector3 (temp_pos.x,temp_pos.y,tempPlayMat_pos2.z);

				Vector2 raycast_pos = new Vector2(rayCastScalingPointObj.transform.position.x,rayCastScalingPointObj.transform.position.y);

				// If the point under rayCastScalingPointObj hits a collider tagged "tile", the
				// goal becomes that tile's local position instead; checkCenter is zeroed first, so
				// no offset is applied.
				RaycastHit2D checkHit = rayCast.checkHitObj (raycast_pos);

				//タイルがヒットしたとき
				if (checkHit.collider != null && checkHit.collider.tag.Equals("tile")) {
					Vector2 checkCenter = new Vector2 (raycast_pos.x - checkHit.transform.position.x,raycast_pos.y - checkHit.transform.position.y);

					checkCenter = new Vector2(0,0);
					this.tempGoal_pos =  new Vector3 (checkHit.transform.localPosition.x -  checkCenter.x,checkHit.transform.localPosition.y - checkCenter.y,checkHit.transform.localPosition.z); 

					float width = ((Renderer)checkHit.transform.Find("normal").gameObject.GetComponent<SpriteRenderer>()).bounds.size.x;
					float height = ((Renderer)checkHit.transform.Find("normal").gameObject.GetComponent<SpriteRenderer>()).bounds.size.y;
				}

			}else{
				//ズームアウト
				soundManager.instance.Play ("SE_ZOOMIN");
				//ボタンの表示を変える
				zoomInOutObj.sprite = Resources.Load<Sprite>("puzzle/Texture/zoom_out");
				string x_number = string.Empty;
				string y_number = string.Empty;

				float width = 0;
				float height = 0;
				float punish_x = 0;
				float punish_y = 0;

				// Zoom-in anchors on the tile under the player's point; if no tile is found,
				// x_number and y_number stay empty and the edge offsets stay 0.
				GameObject checkHit = this.playerPointTile.checkHitPointTile ();

				if (checkHit != null) {
					// Half of the tile sprite's world size, used to push the anchor to the outer
					// edge of edge tiles.
					width = ((Renderer)checkHit.transform.Find ("normal").gameObject.GetComponent<SpriteRenderer> ()).bounds.size.x / 2;
					height = ((Renderer)checkHit.transform.Find ("normal").gameObject.GetComponent<SpriteRenderer> ()).bounds.size.y / 2;

					x_number = this.tileManager.getTileNumberX (checkHit.name);
					y_number = this.tileManager.getTileNumberY (checkHit.name);

					// Tile numbers are compared as strings. Column "0" moves the anchor left by
					// half a width and "14" moves it right; row "0" moves it up and "14" moves it
					// down.
					if (x_number == "0") {
						punish_x += -width;
					} else if (x_number == "14") {
						punish_x += width;
					}

					if (y_number == "0") {
						punish_y += height;
					} else if (y_number == "14") {
						punish_y += -height;
					}

				}


				//サイズをとる

				float kago = playerPointTileObj.transform.position.x;
				float kago2 = playerPointTileObj.transform.position.y;
				kago += punish_x;
				kago2 += punish_y;

				// kago_8/kago_9 are the pivot's old position minus its new one; playMat is moved
				// by that same amount after the pivot is placed on the anchor.
				float kago_8 = playMat_pivot.transform.position.x - kago;
				float kago_9 = playMat_pivot.transform.position.y - kago2;

				playMat_pivot.transform.position = new Vector2 (kago, kago2);

				float kago_6 = playMat.transform.position.x;
				float kago_7 = playMat.transform.position.y;

				playMat.transform.position = new Vector2 (kago_6 + kago_8, kago_7 + kago_9);

				// Saved for the zoom-out branch, which measures any later pivot movement against
				// it.
				this.tempPivotMat_pos = playMat_pivot.transform.localPosition;

				// These lookups receive the tile numbers found above, which are empty strings when
				// no tile was hit.
				GameObject a =  this.tileManager.getQTileTopLastObject (x_number);
				GameObject b =  this.tileManager.getQTileLeftLastObject (y_number);

				float  qTileTopLastObjectWidth = ((Renderer)a.transform.Find("base").gameObject.GetComponent<SpriteRenderer>()).bounds.size.x / 2;
				float  qTileTopLastObjectHeight = ((Renderer)a.transform.Find("base").gameObject.GetComponent<SpriteRenderer>()).bounds.size.y / 2;
				float  qTileLeftLastObjectWidth = ((Renderer)b.transform.Find("base").gameObject.GetComponent<SpriteRenderer>()).bounds.size.x / 2;
				float  qTileLeftLastObjectHeight = ((Renderer)b.transform.Find("base").gameObject.GetComponent<SpriteRenderer>()).bounds.size.y / 2;

				// The column pivot goes to the anchor x and the bottom edge of the top clue object
				// (its y minus half its base height). The row pivot goes to the right edge of the
				// left clue object and the anchor y.
				float tempPosX = kago;
				float tempPosY = a.gameObject.transform.position.y;
				float tempPosX_left = b.gameObject.transform.position.x;
				float tempPosY_left = kago2;

				tempPosY += -qTileTopLastObjectHeight;
				tempPosX_left += qTileLeftLastObjectWidth;

				// Each key mat then moves by its pivot's old position minus its new one. For
				// example, with the column pivot at (0, 5) and a target of (1.5, 4.6), colKeyMat
				// shifts by (-1.5, 0.4).
				float gara_x = colMat_pivot.transform.position.x - tempPosX;
				float gara_y = colMat_pivot.transform.position.y - tempPosY;

				float gara_x_left = rowMat_pivot.transform.position.x - tempPosX_left;
				float gara_y_left = rowMat_pivot.transform.position.y - tempPosY_left;

				colMat_pivot.transform.position = new Vector3 (tempPosX, tempPosY, colMat_pivot.transform.position.z);
				rowMat_pivot.transform.position = new Vector3 (tempPosX_left, tempPosY_left, rowMat_pivot.transform.position.z);

				float pre_pos_x = colKeyMat.transform.position.x;
				float pre_pos_y = colKeyMat.transform.position.y;

				colKeyMat.transform.position = new Vector3 (pre_pos_x +  gara_x, pre_pos_y +  gara_y, colKeyMat.transform.position.z);


				float pre_pos_x_left = rowKeyMat.transform.position.x;
				float pre_pos_y_left = rowKeyMat.transform.position.y;

				rowKeyMat.transform.position = new Vector3 (pre_pos_x_left +  gara_x_left, pre_pos_y_left +  gara_y_left, rowKeyMat.transform.position.z);

			}
		}
	}

	//numberをかくだいする
	public void chengeQTileNumberSize(int size){
		// Only sizes 5 and 10 change anything. The factor is numberScale / adjustScale: 2 / 3 ≈
		// 0.667 for size 5 and 1 / 1.5 ≈ 0.667 for size 10. It multiplies the current localScale,
		// so repeated calls compound.
		if (size == 5 || size == 10) {

			float adjustScale = 1;
			float numberScale = 1;

			if (size == 5) {
				adjustScale = AdjustScale5;

				numberScale = numberScale5;
			} else {
				adjustScale = AdjustScale10;
			}

			for (int y = 0; y < puzzleLoad.xLineMax; y++) {
				//Qタイルの本数だけ繰り返す

				for (int l = 0;l < this.puzzleLoad.xLineQuestionList[y].Count;l++) {

					string search_tile = "qTile_left_" + y + "_" + l;
					GameObject kago = rowKeyMat.transform.Find (search_tile).gameObject;

					Vector3 kago4x = kago.transform.lossyScale;

					Vector3 kago2x = kago.transform.localScale;

					kago.transform.localScale = new Vector3 (kago.transform.localScale.x * 1 / adjustScale * numberScale ,kago.transform.localScale.y * 1 / adjustScale * numberScale,kago.transform.localScale.z * 1 / adjustScale * numberScale);

				}

			}

			for (int t = 0; t < puzzleLoad.yLineMax; t++) {
				//このqtileのだい何問繰り返すかを取得

				float shuukyokuSetti = 6 - this.puzzleLoad.yLineQuestionList [t].Count;
				// Same scaling for column clues, found under colKeyMat by column and slot.
				for (int l = 0;l < this.puzzleLoad.yLineQuestionList[t].Count;l++) {
					string search_tile = "qTile_top_"+t+ "_" + l;
					GameObject kago = colKeyMat.transform.Find (search_tile).gameObject;

					Vector3 kago4x = kago.transform.lossyScale;

					Vector3 kago2x = kago.transform.localScale;

					kago.transform.localScale = new Vector3 (kago.transform.localScale.x * 1 / adjustScale * numberScale ,kago.transform.localScale.y * 1 / adjustScale * numberScale,kago.transform.localScale.z * 1 / adjustScale * numberScale);
				}
			}

		}
	}

	//サイズが5か10だったらかくだい用のボタンをけす
	public void setShowBtn(int size){
		// Searches the scene by name; when the button is found, it is hidden for sizes 5 and 10
		// and shown otherwise.
		GameObject kago = GameObject.Find ("Button_kakudai");
		if (kago != null) {

			GameObject kago_hojin = GameObject.Find ("Button_kakudai").gameObject;
			if (size == 5 || size == 10) {
				kago_hojin.SetActive (false);
			} else {
				kago_hojin.SetActive (true);
			}
		}
	}

	//playmatの大きさを調整する
	public void adjustPlayMatSize(int size){

		// For sizes 5 and 10 the board is anchored at the top-left corner of tile_0_0 (its centre
		// moved left by half a width and up by half a height), using the same re-anchoring steps
		// as a zoom-in. The board is then fixed at its base scale.
		if (size == 5 || size == 10) {

			string x_number = string.Empty;
			string y_number = string.Empty;

			float width = 0;
			float height = 0;
			float punish_x = 0;
			float punish_y = 0;



			string checkHit = "tile_0_0";


			GameObject target =playMat.transform.Find(checkHit).gameObject;

			width = ((Renderer)target.transform.Find("normal").gameObject.GetComponent<SpriteRenderer>()).bounds.size.x / 2;
			height = ((Renderer)target.transform.Find("normal").gameObject.GetComponent<SpriteRenderer>()).bounds.size.y / 2;

			x_number = this.tileManager.getTileNumberX (target.name);
			y_number = this.tileManager.getTileNumberY (target.name);


			// Same sign convention as the zoom-in edge offsets for column "0" and row "0".
			punish_x += -width;
			punish_y += height;

			float tempMat_pivot_posX = target.transform.position.x;
			float tempMat_pivot_posY = target.transform.position.y;

			tempMat_pivot_posX += punish_x;
			tempMat_pivot_posY += punish_y;

			float gosei_x = playMat_pivot.transform.position.x - tempMat_pivot_posX;
			float gosei_y = playMat_pivot.transform.position.y - tempMat_pivot_posY;

			playMat_pivot.transform.position = new Vector2 (tempMat_pivot_posX, tempMat_pivot_posY);

			float kago_6 = playMat.transform.position.x;
			float kago_7 = playMat.transform.position.y;

			playMat.transform.position = new Vector2 (kago_6 + gosei_x, kago_7+ gosei_y);

			GameObject a =  this.tileManager.getQTileTopLastObject (x_number);
			GameObject b =  this.tileManager.getQTileLeftLastObject (y_number);

			float  qTileTopLastObjectWidth = ((Renderer)a.transform.Find("base").gameObject.GetComponent<SpriteRenderer>()).bounds.size.x / 2;
			float  qTileTopLastObjectHeight = ((Renderer)a.transform.Find("base").gameObject.GetComponent<SpriteRenderer>()).bounds.size.y / 2;
			float  qTileLeftLastObjectWidth = ((Renderer)b.transform.Find("base").gameObject.GetComponent<SpriteRenderer>()).bounds.size.x / 2;
			float  qTileLeftLastObjectHeight = ((Renderer)b.transform.Find("base").gameObject.GetComponent<SpriteRenderer>()).bounds.size.y / 2;

			float tempPosX = tempMat_pivot_posX;
			float tempPosY = a.gameObject.transform.position.y;
			float tempPosX_left = b.gameObject.transform.position.x;
			float tempPosY_left = tempMat_pivot_posY;


			tempPosY += -qTileTopLastObjectHeight;
			tempPosX_left += qTileLeftLastObjectWidth;

			float gara_x = colMat_pivot.transform.position.x - tempPosX;
			float gara_y = colMat_pivot.transform.position.y - tempPosY;

			float gara_x_left = rowMat_pivot.transform.position.x - tempPosX_left;
			float gara_y_left = rowMat_pivot.transform.position.y - tempPosY_left;




			colMat_pivot.transform.position = new Vector3 (tempPosX, tempPosY, colMat_pivot.transform.position.z);
			rowMat_pivot.transform.position = new Vector3 (tempPosX_left, tempPosY_left, rowMat_pivot.transform.position.z);

			float pre_pos_x = colKeyMat.transform.position.x;
			float pre_pos_y = colKeyMat.transform.position.y;

			colKeyMat.transform.position = new Vector3 (pre_pos_x +  gara_x, pre_pos_y +  gara_y, colKeyMat.transform.position.z);

			float row_posX = rowKeyMat.transform.position.x;
			float row_posY = rowKeyMat.transform.position.y;

			rowKeyMat.transform.position = new Vector3 (row_posX + gara_x_left, row_posY + gara_y_left, rowKeyMat.transform.position.z);

			float size_result;

			// Size 5 keeps the base positions at the origin set in Start. Size 10 records the
			// positions it has just set, so later zoom-outs return there.
			if (size == 5) {
				size_result = AdjustScale5;
				this.StartingPoint_pivotMat_scale = new Vector3 (AdjustScale5,AdjustScale5,AdjustScale5);
				this.StartingPoint_playMat_scale = new Vector3 (AdjustScale5,AdjustScale5,AdjustScale5);
			}else{
				size_result = AdjustScale10;
				this.StartingPoint_pivotMat_scale = new Vector3 (AdjustScale10,AdjustScale10,AdjustScale10);
				this.StartingPoint_playMat_scale = new Vector3 (AdjustScale10,AdjustScale10,AdjustScale10);
				this.StartingPoint_pivotMat_pos = this.playMat_pivot.transform.localPosition;
				this.StartingPoint_playMat_pos = this.playMat.transform.localPosition;
			}

			// The pivot and both key pivots jump straight to the base scale (e.g. 3 for size 5),
			// with no animation.
			this.playMat_pivot.transform.localScale = new Vector3 (size_result,size_result,size_result);

			this.colMat_pivot.transform.localScale = new Vector3 (size_result,size_result,size_result);
			this.rowMat_pivot.transform.localScale = new Vector3 (size_result,size_result,size_result);
		} else {
			
			// Other sizes only change the base scale used by zoom-out, to 1; nothing is moved or
			// rescaled now.
			this.StartingPoint_pivotMat_scale = new Vector3 (AdjustScale15,AdjustScale15,AdjustScale15);
			this.StartingPoint_playMat_scale = new Vector3 (AdjustScale15,AdjustScale15,AdjustScale15);
		}

	}

	public void playAnimPressed(){
		// Expects a child named "Button_undo" with an Animator under this object, and plays its
		// "Pressed" state.
		Animator undoAnimator = transform.Find ("Button_undo").gameObject.GetComponent<Animator> ();
		undoAnimator.Play ("Pressed");
	}

	/// <summary>
	/// Must run before the first transition, because goScaling reads all six slots of every line.
	/// Each qTile_top_ and qTile_left_ child for slots 0–5 must exist, or Find returns null and
	/// reading .gameObject throws.
	/// </summary>
	public void initKakudaiBtnQtile(){

		for (int x = 0;x < 6;x++) {
			for (int y = 0; y < puzzleLoad.yLineMax; y++) {
				string target_col = "qTile_top_"+y+ "_" + x;
				GameObject target_col_obj = colKeyMat.transform.Find (target_col).gameObject;
				qtile_tate_obj [y, x] = target_col_obj;
			}
			for (int y = 0; y < puzzleLoad.xLineMax; y++) {
				string target_row = "qTile_left_"+ y + "_" + x;
				GameObject target_row_obj = rowKeyMat.transform.Find (target_row).gameObject;
				qtile_yoko_obj [y, x] = target_row_obj;
			}
		}
	}
}
