/*
 * Detects taps and flicks of the left mouse button and dispatches them by name through SendMessage
 * to handlers that drive tutorialManager steps. Update pairs a button-down with the next
 * button-up. On release, elapsed time and distance decide whether the gesture is a tap or a flick.
 * A flick's angle then picks the first rule whose deg lies within validityFlickDegRange of it.
 * Left flicks advance the tutorial while the step is at most 6, and right flicks step it back.
 * scriptObg must hold a tutorialManager when Start runs.
 */
using System;
using UnityEngine;

[Serializable]
public class FlickCallBackRule {
	/// <summary>
	/// Compared against getDeg's clockwise-from-up angle.
	/// </summary>
	public int deg; // 角度
	public string callbackName; // コールバック名
}

public class tutorialFlick : MonoBehaviour {
	public FlickCallBackRule[] rules;
	public float validityTouchTime = 0.5f; // タップ検出: 有効とするタッチ秒数
	public float validityTouchDistance = 20f; // タップ検出: 有効とするタッチ距離
	public float validityFlickTime = 0.5f; // フリック検出: 有効とするタッチ秒数
	public float validityFlickMinDistance = 30f; // フリック検出: 有効とするタッチ距離(最低限)
	public float validityFlickMaxDistance = 300f; // フリック検出: 有効とするタッチ距離(最大)
	public int validityFlickDegRange = 20; // フリック検出: 有効とする角度範囲
	public bool enabledOnTouch = true;

	private float touchTime = 0;
	private bool isTouch = false;

	private tutorialManager tutorialManager;
	public GameObject scriptObg;
	private Vector3 touchPosition;


	void Start() {
		tutorialManager = scriptObg.GetComponent<tutorialManager>();
	}
	void Update () {
		if( Input.GetMouseButtonDown(0) ){
			Down();
		}
		if( Input.GetMouseButtonUp(0) ){
			Up();
		}
	}

	private void Down() {
		touchPosition = Input.mousePosition;
		touchTime = Time.time;
		isTouch = true;
	}
	private void Up() {
		if( !isTouch ){
			return;
		}

		Vector3 currentPosition = Input.mousePosition;
		float deltaTime = Time.time - touchTime;
		float distance = Vector3.Distance( touchPosition, currentPosition );
		int deg = getDeg( touchPosition,  currentPosition );

		// タップ検出
		if( enabledOnTouch && ValidateTouch( deltaTime, distance ) ){
			SendMessage("OnTutorialTouch");
		}

		// フリック検出
		if( ValidateFlick( deltaTime, distance ) ){
			// Only the first matching rule fires, so rule order matters where windows overlap.
			foreach(FlickCallBackRule rule in rules) {
				if( ValidateFlickDeg( rule.deg, deg ) ){
					SendMessage( rule.callbackName );
					break;
				}
			}
		}

		// A later button-up with no new press is ignored.
		isTouch = false;
	}
	private bool ValidateTouch( float deltaTime, float distance ){
		if( validityTouchTime < deltaTime ){
			return false;
		}
		if( validityTouchDistance < distance ){
			return false;
		}
		return true;
	}
	private bool ValidateFlick( float deltaTime, float distance ){
		if( validityFlickTime < deltaTime ){
			return false;
		}else if( distance <= validityFlickMinDistance || validityFlickMaxDistance <= distance ){
			return false;
		}
		return true;
	}
	private bool ValidateFlickDeg( int ruleDeg, int deg ){
		int min = ruleDeg - validityFlickDegRange;
		int max = ruleDeg + validityFlickDegRange;

		if( min < deg && deg < max ){
			return true;
		}

		// 境界補正
		min = min + 360;
		max = max + 360;

		if( min < deg && deg < max ){
			return true;
		}

		return false;
	}
	private int getDeg( Vector3 a, Vector3 b ) {
		// Angle of the move from a to b, clockwise from up: right 90, down 180, left 270, up 0 or
		// 360.
		return Mathf.RoundToInt( 180f + Mathf.Atan2(a.x-b.x, a.y-b.y) * Mathf.Rad2Deg );
	}

	/* tutorial callbacks */
	void OnTutorialTouch(){
	}
	void OnTutorialFlickUp(){
	}
	void OnTutorialFlickDown(){
	}
	void OnTutorialFlickRight(){

		// backStep runs at every step; the sound plays only from step 2 on.
		if(this.tutorialManager.getTutorialStep() >= 2){
			soundManager.instance.Play("SE_SELECT");
		}

		this.tutorialManager.backStep();

	}
	void OnTutorialFlickLeft(){
		if(this.tutorialManager.getTutorialStep() <= 6){
			this.tutorialManager.nextStep();

			soundManager.instance.Play("SE_SELECT");
		}

	}

}
