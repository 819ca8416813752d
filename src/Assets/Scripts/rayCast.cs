/*
 * Point-hit test for 2D colliders with an optional snap. The snap is used only when the flag is
 * set, the left mouse button is held and the plain test finds nothing. It then searches every
 * enabled Collider2D on objects tagged tile and repeats the test at the centre of the closest one.
 */
using UnityEngine;

// レイキャスト(2D)
//
// ワールド座標の1点に当たっているコライダーを返す(Physics2D.Raycast(pos, Vector2.zero) と同じ)。
// rayCast.checkHitObj(pos) とも pos.checkHitObj() とも呼べる。
//
// 範囲外にドラッグしたときの補正(setWorkingFlag(true)、チュートリアル以外のプレイ中):
// 指を置いたまま(ドラッグ中)盤面の外に出て、その点に何も当たらなかったときは、
// 一番近いタイルに寄せてそこに当たったことにする。
// 指を離したとき(タップ)や、何かに当たっているとき(寄せヒントの欄など)は補正しない。
public static class rayCast {

	// 盤面のタイルのタグ
	private const string TILE_TAG = "tile";

	// 範囲外にドラッグしたときの補正が働いているかどうか
	private static bool workingFlag = false;

	// 範囲外にドラッグしたときの補正を入れる/切る
	public static void setWorkingFlag(bool flag) {
		workingFlag = flag;
	}

	// 座標に当たっているものを返す
	public static RaycastHit2D checkHitObj(this Vector2 pos) {

		// A zero direction makes the raycast test only the colliders that overlap pos.
		RaycastHit2D hit = Physics2D.Raycast(pos, Vector2.zero);

		// 何かに当たっていればそのまま
		if(hit.collider != null) {
			return hit;
		}

		// 補正なし
		if(workingFlag == false) {
			return hit;
		}

		// 指を置いたままのときだけ(ドラッグ中)
		if(Input.GetMouseButton(0) == false) {
			return hit;
		}

		// 一番近いタイルを探す
		Collider2D nearest = null;
		float nearestLength = float.MaxValue;
		foreach(GameObject tileObj in GameObject.FindGameObjectsWithTag(TILE_TAG)) {
			foreach(Collider2D col in tileObj.GetComponents<Collider2D>()) {
				if(col.enabled == false) {
					continue;
				}
				Bounds b = col.bounds;
				float dx = pos.x - Mathf.Clamp(pos.x, b.min.x, b.max.x);
				float dy = pos.y - Mathf.Clamp(pos.y, b.min.y, b.max.y);
				// Squared distance from pos to the box, 0 when pos is inside; for example, pos (3,
				// 0) and a box spanning x 0 to 1 and y -1 to 1 give 4.
				float length = dx*dx + dy*dy;
				if(length < nearestLength) {
					nearestLength = length;
					nearest = col;
				}
			}
		}

		// タイルがなければ何も当たっていない
		if(nearest == null) {
			return hit;
		}

		// 寄せたタイルの中心でもう一度レイキャスト
		Vector2 correctPos = nearest.bounds.center;
		return Physics2D.Raycast(correctPos, Vector2.zero);
	}
}
