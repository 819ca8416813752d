/*
 * Turns mouse-button and touch input into puzzle actions on the tile grid. An outside caller must
 * call keyManager once per frame; it runs the press, hold and release handlers and then copies the
 * current end touches into the "old" fields, so the next frame can measure movement per frame. In
 * tool mode 1 the screen touches are read, and a hold becomes a one-finger drag, a two-finger drag
 * or a pinch. In tool mode 2 the pointer tile's world position is used as the touch position, and
 * the pointer moves in the direction held on playerPointTile. Taps end in GoTap, which hit-tests a
 * tile, updates the board through tileManager, checks for a solved puzzle and records undo data.
 * The fields touchStatus, inputTime_asobi and dragMoveInterval carry the gesture state between
 * frames, and a release resets them.
 */
using UnityEngine;

public class multiTouch : MonoBehaviour
{
    enum RUN_STATUS
    {
        INPUT_WAIT, RUNNING, END
    }
    private int runStatus;

    //タッチの状態によってかき分けできそうです
    enum TOUCHSTATUS
    {
        CHECK_COUNT, WAITING_JUDGE, RUN_DRAG_SINGLE, RUN_DRAG_DOUBLE, RUN_TAP_SINGLE, RUN_TAP_DOUBLE, RUN_PINCH_IN, RUN_PINCH_OUT
    }
    /// <summary>
    /// Gesture state that persists between frames. It starts at CHECK_COUNT (the enum's zero value)
    /// and is set to WAITING_JUDGE on press. A hold moves it to RUN_DRAG_SINGLE, RUN_DRAG_DOUBLE,
    /// RUN_PINCH_IN or RUN_PINCH_OUT, and every release puts it back to WAITING_JUDGE.
    /// </summary>
    private TOUCHSTATUS touchStatus;

    /// <summary>
    /// The start records are captured on press. The end records are refreshed on every held frame.
    /// The Old records hold the previous frame's end, so per-frame deltas are end minus Old.
    /// </summary>
    private Touch touchStartPos0;
    private Touch touchEndPos0;
    private Touch touchStartPos1;
    private Touch touchEndPos1;
    private Touch touchEndPosOld0;
    private Touch touchEndPosOld1;

    private bool isDragging;
    private bool isPinch;
    private bool isTap;

    private int TOUCH_INPUT_MAX = 2; //最大入力可能なタッチ数
    private float JUDGE_DRAG_RANGE = 20f; //ドラッグ判定を行う範囲指定

    //使う手段(デフォルトはペンシル)
    private int usedTool = 1; //1:=ペンシル 2:=マスの裏指

    //カスタム情報
    private float asobi = 1f;

    /// <summary>
    /// Hold time in seconds gathered while touchStatus is WAITING_JUDGE. It is reset to 0 on every
    /// release.
    /// </summary>
    private float inputTime_asobi = 0f;

    /// <summary>
    /// Drag thresholds. With about 0.0167 s per frame at 60 fps, the 0.1 s threshold is reached on
    /// the sixth qualifying frame, while 0.01 s is passed on the first one.
    /// </summary>
    private float inputTime_asobi_maxA = 0.1f;
    private float inputTime_asobi_maxB = 0.01f;

    /// <summary>
    /// Timer for repeated pointer steps in tool mode 2. It is primed to the maximum when a drag
    /// starts, so the first step fires at once, then one step follows every 0.125 s (8 steps per
    /// second while held).
    /// </summary>
    private float dragMoveInterval;
    private float dragMoveInterval_max = 0.125f;
    /// <summary>
    /// Button flags set by setTool2PushBtn and read in the priority Maru, Batsu, Eraser. They are
    /// cleared after each use, so one press acts once.
    /// </summary>
    private bool pushTool2Maru;
    private bool pushTool2Batsu;
    private bool pushTool2Eraser;

    private bool k_commandStatus;
    /// <summary>
    /// Last ten values given to setKcommandInput, with index 0 the newest. It is prefilled with 5,
    /// which checkKcommand never accepts, so no match is possible until enough real entries have
    /// shifted in.
    /// </summary>
    private int[] k_commandInput = new int[10] { 5, 5, 5, 5, 5, 5, 5, 5, 5, 5 };

    private tileManager tileManager;
    private playMatManager playMatManager;
    private cameraManager cameraManager;
    private playerPointTile playerPointTile;
    private kakudaiBtn kakudaiBtn;
    private usedNumberKeyManager usedNumberKeyManager;

    private playGame playGame;
    private previewManager previewManager;
    private tutorialManager tutorialManager;

    public debugText debugTextObj;


    private gameBtn gameBtn;
    public GameObject gameBtnObj;

    // Use this for initialization
    private void Start()
    {
        // Most managers are looked up on this same GameObject; previewManager is taken from the
        // scene object named "preview". gameBtnObj must be assigned before Start runs, because
        // GetComponent is called on it directly.
        tileManager = GetComponent<tileManager>();
        playMatManager = GetComponent<playMatManager>();
        cameraManager = GetComponent<cameraManager>();
        playerPointTile = GetComponent<playerPointTile>();
        kakudaiBtn= GetComponent<kakudaiBtn>();
        usedNumberKeyManager = GetComponent<usedNumberKeyManager>();
        playGame=GetComponent<playGame>();
        previewManager = GameObject.Find("preview").GetComponent<previewManager>();
        tutorialManager = GetComponent<tutorialManager>();

        gameBtn = gameBtnObj.GetComponent<gameBtn>();
    }

    /// <summary>
    /// Not a Unity Update: it only runs when called. On the frame of a press, GetKey is also true,
    /// so keyDownControl and keyKeepControl both run in that frame.
    /// </summary>
    public void keyManager(){

        if (Input.GetKeyDown(KeyCode.Mouse0)){
         keyDownControl ();
        }

        if(Input.GetKey (KeyCode.Mouse0)){
            keyKeepControl ();
        }

        if(Input.GetKeyUp (KeyCode.Mouse0)){
            keyUpControl();
        }

        // Must run after the three handlers, so that on the next frame the "old" touches hold this
        // frame's values.
        oldkeyDataUpdate();
    }

    private void keyDownControl(){

          // In tool mode 1 the starting touch or touches are recorded. With zero or more than two
          // touches nothing is recorded and touchStatus keeps its value.
          if (getToolMode() == 1){

            int touchCount = Input.touchCount;

            if(touchCount==1){
                touchStartPos0 = Input.GetTouch(0);
                touchStatus=TOUCHSTATUS.WAITING_JUDGE;
            }
            else if(touchCount==2){
                touchStartPos0 = Input.GetTouch(0);//押し始めの情報
                touchStartPos1 = Input.GetTouch(1);

                touchStatus=TOUCHSTATUS.WAITING_JUDGE;
            }
            else {
            }
          }else{

                // Tool mode 2 starts from the pointer tile's world position, not a screen point.
                // Later code in this mode therefore handles world coordinates.
                if(Input.touchCount == 1){
              touchStartPos0.position=playerPointTile.playerPointTileObj.transform.position;

              touchStatus=TOUCHSTATUS.WAITING_JUDGE;
                }
          }
    }

    private void keyKeepControl(){

          if (getToolMode() == 1){

            int touchCount = Input.touchCount;

            if(touchCount==1){
                touchEndPos0 = Input.GetTouch(0);
            }
            else if(touchCount==2){
                touchEndPos0 = Input.GetTouch(0);
                touchEndPos1 = Input.GetTouch(1);
            }

            // Per-frame movement of each finger. With only one finger down, touch1sa is built from
            // finger 1 data left over from earlier frames.
            Vector2 touch0sa = (touchEndPos0.position-touchEndPosOld0.position);
            Vector2 touch1sa = (touchEndPos1.position-touchEndPosOld1.position);

            // Unit direction of finger 0 shrunk to length 0.2, whatever the speed. For example, a
            // delta of (30,40) normalizes to (0.6,0.8), which gives (0.12,0.16). It is used as the
            // pan step in GoDragDouble.
            Vector2 tempVec2 = new Vector2 (touch0sa.normalized.x/5,touch0sa.normalized.y/5);


            // World position of finger 0, passed to dragPlayMat as the finger point while panning.
            Vector3 canTouch0 = Camera.main.ScreenToWorldPoint(touchEndPos0.position);
            Vector3 canTouch1 = Camera.main.ScreenToWorldPoint(touchEndPosOld1.position);



            switch(touchStatus){
                case TOUCHSTATUS.WAITING_JUDGE:
            if(touchCount==1){

              // Distance is measured from the press point, not per frame. The finger must be at
              // least asobi (1 unit of touch position) away before the hold timer advances.
              float tempRange = Vector2.Distance (touchEndPos0.position,touchStartPos0.position);

              if(tempRange>=asobi){


                int input0x = 5;
                int input0y = 5;

                  // The direction code follows the dominant axis: 6 for right, 4 for left, 8 for
                  // up, 2 for down. For example, a delta of (3,-10) has the larger |y| and y below
                  // zero, which gives 2. Equal magnitudes, including a zero delta, leave the value
                  // at 5.
                  if(Mathf.Abs (touch0sa.normalized.x)>Mathf.Abs (touch0sa.normalized.y)){
                    if(touch0sa.normalized.x > 0){
                        input0x=6;
                        }
                        else{
                            input0x =4;
                        }
                        }else if(Mathf.Abs (touch0sa.normalized.x)<Mathf.Abs (touch0sa.normalized.y)){
                            if(touch0sa.normalized.y > 0){
                                input0x=8;
                                }
                                else{
                                    input0x =2;
                                }
                        }
                        else{

                        }

                        // When kakudaiBtn reports scale mode 1, the shorter 0.01 s threshold is
                        // used, so the drag starts almost at once.
                        float tempInputTime_asobi_maxA = inputTime_asobi_maxA;
                        if(kakudaiBtn.getScaleMode() == 1){
                            tempInputTime_asobi_maxA=inputTime_asobi_maxB;
                        }

                   // Time is added only on frames where the finger is far enough from its start,
                   // so a still finger never becomes a drag.
                   inputTime_asobi+=Time.deltaTime;

                   if(inputTime_asobi>=tempInputTime_asobi_maxA){

                   touchStatus=TOUCHSTATUS.RUN_DRAG_SINGLE;

                   isDragging=true;
                   isPinch=false;
                   isTap=false;

                    // Starts the counting in tileManager that keyUpControl stops with
                    // stopCountANumber when the drag ends.
                    tileManager.initCountANumber();

                   }
              }
            }
            else if(touchCount==2){

                  // Finger spread this frame compared with last frame. A growing or equal spread
                  // is taken as a pinch out, a shrinking spread as a pinch in.
                  float preDistance = Vector2.Distance (touchEndPos0.position,touchEndPos1.position); //次のフレーム
                  float oldDistance = Vector2.Distance (touchEndPosOld0.position,touchEndPosOld1.position); //前のフレーム

              float lineDistance = Vector2.Distance (touchEndPos0.position,touchStartPos0.position);

              if(lineDistance>=asobi){


                  int input0x = 5;
                  int input0y = 5;

                  int input1x = 5;
                  int input1y = 5;

                  // Each finger gets the same dominant-axis code as in the one-finger case: 6, 4,
                  // 8 or 2, or 5 when neither axis dominates.
                  if(Mathf.Abs (touch0sa.normalized.x)>Mathf.Abs (touch0sa.normalized.y)){
                    if(touch0sa.normalized.x > 0){
                        input0x=6;
                    }
                    else{
                        input0x=4;
                    }
                  }else if(Mathf.Abs (touch0sa.normalized.x)<Mathf.Abs (touch0sa.normalized.y)){
                      if(touch0sa.normalized.y > 0){
                          input0x=8;
                      }
                      else{
                          input0x=2;
                      }
                  }
                  else{

                  }
                  if(Mathf.Abs (touch1sa.normalized.x)>Mathf.Abs (touch1sa.normalized.y)){
                    if(touch1sa.normalized.x > 0){
                        input1x=6;
                    }
                    else{
                        input1x=4;
                    }
                  }else if(Mathf.Abs (touch1sa.normalized.x)<Mathf.Abs (touch1sa.normalized.y)){
                      if(touch1sa.normalized.y > 0){
                          input1x=8;
                      }
                      else{
                          input1x=2;
                      }
                  }
                  else{

                  }

                  // Both fingers with the same code means a two-finger drag. Opposite or
                  // perpendicular codes (for example 6 with 2) mean a pinch. If either code is 5,
                  // neither test matches and the state stays WAITING_JUDGE.
                  if((input0x==6 && input1x==6)||(input0x==4 && input1x==4)||(input0x==8 && input1x==8)||(input0x==2 && input1x==2)){
                      touchStatus=TOUCHSTATUS.RUN_DRAG_DOUBLE;

                      isDragging=true;
                      isPinch=false;
                      isTap=false;
                  }
                  else if (
                      (input0x==6 && input1x==4)
                      ||  (input0x==4 && input1x==6)

                      || (input0x==8 && input1x==2)
                      || (input0x==2 && input1x==8)

                      || (input0x==6 && input1x==2)
                      || (input0x==6 && input1x==8)
                      || (input0x==4 && input1x==2)
                      || (input0x==4 && input1x==8)

                      || (input0x==8 && input1x==4)
                      || (input0x==8 && input1x==6)
                      || (input0x==2 && input1x==4)
                      || (input0x==2 && input1x==6)
                  ){

                      isDragging=false;
                      isPinch=true;
                      isTap=false;

                      if(preDistance >= oldDistance){
                          touchStatus=TOUCHSTATUS.RUN_PINCH_OUT;
                      }else{
                          touchStatus=TOUCHSTATUS.RUN_PINCH_IN;
                      }

                  }
                  else{

                  }

                }
                }
                break;

            case TOUCHSTATUS.RUN_DRAG_SINGLE:

            // In scale mode 1, a one-finger drag pans the play mat instead of moving the pointer
            // tile.
            if(kakudaiBtn.getScaleMode() == 1){
                GoDragDouble(tempVec2,canTouch0);
            }
            else{

                // movePointer gives a position when the drag maps onto the grid. A null result
                // sends the finger position to GoDragSingle2, which handles the row and column
                // strips. The two distances tell whether the finger is moving away from its start
                // point.
                Vector3? tempTile = tileManager.movePointer(touchStartPos0.position,touchEndPos0.position);

                if(tempTile != null){

                    float preDistance = Vector2.Distance (touchStartPos0.position,touchEndPos0.position); //次のフレーム
                    float oldDistance = Vector2.Distance (touchStartPos0.position,touchEndPosOld0.position); //前のフレーム

                    if(preDistance >= oldDistance){
                        GoDragSingle(tempTile.Value ,true);
                    }else{
                        GoDragSingle(tempTile.Value ,false);
                    }

                }else{
                    GoDragSingle2(touchEndPos0.position,true);
                }
            }

                break;

            default :
                break;
            }
        }else{

                // In tool mode 2 the end position follows the pointer tile every frame, and the
                // target is dropped so that the step calls below move the pointer.
                if(Input.touchCount == 1){
                    touchEndPos0.position = this.playerPointTile.playerPointTileObj.transform.position;
                    playerPointTile.unSetTarget();
                }

                if(touchStatus==TOUCHSTATUS.WAITING_JUDGE){

                    // Tool mode 2 always uses the 0.1 s threshold and has no distance check, so
                    // holding the button starts a drag after 0.1 s.
                    float tempInputTime_asobi_maxA=inputTime_asobi_maxA;

                    inputTime_asobi += Time.deltaTime;

                        if (inputTime_asobi >= tempInputTime_asobi_maxA) {

                    touchStatus=TOUCHSTATUS.RUN_DRAG_SINGLE;

                    // Primed to the maximum, so the direction step below fires in the same frame
                    // the drag starts.
                    dragMoveInterval=dragMoveInterval_max;

                    isDragging=true;
                    isPinch=false;
                    isTap=false;

                    tileManager.initCountANumber();

                        }
                        else{

                        }
                }

                if(touchStatus==TOUCHSTATUS.RUN_DRAG_SINGLE){

                        dragMoveInterval+=Time.deltaTime;

                    // When the interval is reached, the timer is zeroed and the pointer takes one
                    // step in the held direction. A held value of 5 or anything else gives no
                    // step.
                    if(dragMoveInterval >= dragMoveInterval_max){
                        dragMoveInterval=0;

                        if(playerPointTile.getBtnKeepDir()==8){
                            //上
                            playerPointTile.moveUpPointTile();
                        }
                        else if(playerPointTile.getBtnKeepDir()==2){
                            //下
                            playerPointTile.moveDownPointTile();
                        }
                        else if(playerPointTile.getBtnKeepDir()==4){
                            //左
                            playerPointTile.moveLeftPointTile();
                        }
                        else if(playerPointTile.getBtnKeepDir()==6){
                            //右
                            playerPointTile.moveRightPointTile();
                        }
                    }

                        // All three button values call GoTap with the pointer's world position,
                        // which GoTap takes as world space in tool mode 2. The flags are then
                        // cleared, so each button press marks only once.
                        if(getTool2PushBtn()==1){//○
                        GoTap(touchEndPos0.position);
                        }
                        else if(getTool2PushBtn()==2){//☓
                        GoTap(touchEndPos0.position);
                        }
                        else if(getTool2PushBtn()==3){//けし
                        GoTap(touchEndPos0.position);
                        }
                        else{

                        }
                        resetTool2PushBtn();
                }
            }
        }

    private void keyUpControl(){

          if (getToolMode() == 1){

            int touchCount = Input.touchCount;

            // The final touches are read again on release. Input.touchCount is read at the time of
            // the button-up, so the values depend on the touches still reported then.
            if(touchCount==1){
                touchEndPos0 = Input.GetTouch(0);
                Vector2 asd=Camera.main.ScreenToWorldPoint(touchEndPos0.position);
            }
            else if(Input.touchCount==2){
                touchEndPos0 = Input.GetTouch(0);
                touchEndPos1 = Input.GetTouch(1);
            }
          }
          else{

          // In tool mode 2 the release position is the pointer tile's world position.
          if(Input.touchCount == 1){
                    touchEndPos0.position = this.playerPointTile.playerPointTileObj.transform.position;
              }
          }

          // Only a release that never left WAITING_JUDGE can count as a tap. Releases after a drag
          // or pinch skip this block.
          switch(touchStatus){
              case TOUCHSTATUS.WAITING_JUDGE:

              int nowInputnum = Input.touchCount;

              if(nowInputnum==1){

                  if(!isDragging && !isPinch){

                  isTap=true;

                  isTap=false;

                  // The screen point is adjusted through tileManager when it lies on a tile, so
                  // the tap lands on the tile it was meant for.
                  Vector3 getVector = miracleOffset(touchEndPos0.position);

                  // Tool mode 1 taps the adjusted point. Tool mode 2 either steps the pointer in
                  // the held direction or, with no direction held, moves the target to the touched
                  // tile.
                  if(getToolMode() == 1){
                  GoTap(getVector);
                  }else{
                      playerPointTile.unSetTarget();

                      if(playerPointTile.getBtnKeepDir()==8){
                        //上
                        playerPointTile.moveUpPointTile();
                      }
                    else if(playerPointTile.getBtnKeepDir()==2){
                        //下
                        playerPointTile.moveDownPointTile();
                      }
                      else if(playerPointTile.getBtnKeepDir()==4){
                        //左
                        playerPointTile.moveLeftPointTile();
                      }
                      else if(playerPointTile.getBtnKeepDir()==6){
                        //右
                        playerPointTile.moveRightPointTile();
                      }
                      else{
                          // Safe to read touch 0 here, because this branch runs only when exactly
                          // one touch is reported.
                          getVector = miracleOffset(Input.GetTouch(0).position);
                          GoTileTapToot2(getVector);

                      }

                      // Any direction step cancels an active count guide, which matches what
                      // happens when a drag ends.
                      if(playerPointTile.getBtnKeepDir()==8||playerPointTile.getBtnKeepDir()==2||playerPointTile.getBtnKeepDir()==4||playerPointTile.getBtnKeepDir()==6){
                      if(tileManager.getCountGuideMode()){
                          tileManager.stopCountGuideMode();
                      }

                      }

                      // 5 is the neutral direction: no branch of the step logic matches it.
                      playerPointTile.setBtnKeepDir(5);

                        if(getTool2PushBtn()==1){//○
                        GoTap(touchEndPos0.position);
                        }
                        else if(getTool2PushBtn()==2){//☓
                        GoTap(touchEndPos0.position);
                        }
                        else if(getTool2PushBtn()==3){//けし
                        GoTap(touchEndPos0.position);
                        }
                        else{

                        }
                        resetTool2PushBtn();

                  }

                  }
              }
              else if(nowInputnum==2){

              }
              break;

          }

          // End of a drag. The finger is released from the mat, effects are cleared and a hit test
          // is made against the grid frame before the result is checked.
          if(touchStatus==TOUCHSTATUS.RUN_DRAG_SINGLE){
              playMatManager.releaseFinger();
              tileManager.clearLineEffectFlag();
              tileManager.frameHitTile(tileManager.tile_x_max,tileManager.tile_y_max);
              //フレームでの指判定

              tileManager.stopCountANumber();

              // In tool mode 2 a pending button mark is applied on release, and the target moves
              // to the touched tile when a touch is still reported. GetTouch(0) needs at least one
              // touch, hence the guard.
              if(getToolMode() == 2){

              if(tileManager.getCountGuideMode()){
                  tileManager.stopCountGuideMode();
              }
              if(getTool2PushBtn()==1){//○
              GoTap(touchEndPos0.position);
              }
              else if(getTool2PushBtn()==2){//☓
              GoTap(touchEndPos0.position);
              }
              else if(getTool2PushBtn()==3){//けし
              GoTap(touchEndPos0.position);
              }
              else{

              }
              resetTool2PushBtn();

              playerPointTile.unSetTarget();
              if(Input.touchCount >= 1){
              GoTileTapToot2(miracleOffset(Input.GetTouch(0).position));
              }
              }

              isDragging=false;
              isPinch=false;
              isTap=false;

              // The gesture state, hold timer, held direction and step timer are reset, so the
              // next press starts clean.
              touchStatus=TOUCHSTATUS.WAITING_JUDGE;
              tileManager.deletePointer();

              inputTime_asobi=0;

                  playerPointTile.setBtnKeepDir(5);
                  dragMoveInterval=dragMoveInterval_max;

              // A drag can complete the puzzle, so the answer is checked. Undo data is then saved
              // and any row or column strip selection is cleared.
              if(tileManager.checkAnswer()){
                playGame.gameStatus=GAMESTATUS.INIT_RESULT;
              }

              //アンドゥリストに追加
              tileManager.addUndoList(tileManager.createUndoData(),false);

              tileManager.allClearYose();

          }
          else{

              // Releases that were not single drags reset the same shared fields, but touch no
              // board state.
              isDragging=false;
              isPinch=false;
              isTap=false;

              touchStatus=TOUCHSTATUS.WAITING_JUDGE;

              inputTime_asobi=0;

              playerPointTile.setBtnKeepDir(5);
              dragMoveInterval=dragMoveInterval_max;

          }
    }

    /// <summary>
    /// With zero touches the old values are kept. With one touch only finger 0 is copied, so
    /// touchEndPosOld1 keeps its last two-finger value.
    /// </summary>
    public void oldkeyDataUpdate(){

        int touchCount=Input.touchCount;

        switch(touchCount){

        case 0:

            break;

        case 1:

            if(getToolMode() == 1){
                touchEndPosOld0 = touchEndPos0;//特定用指情報
            }
            else{
                touchEndPosOld0 = touchEndPos0;
            }

            break;

        case 2:
                touchEndPosOld0 = touchEndPos0;
                touchEndPosOld1 = touchEndPos1;
            break;
        default :
            break;
        }
    }

    public Vector3 getKeyDataEndPos(){
      return touchEndPos0.position;
    }

    /// <summary>
    /// The current end is shifted into old first, so the next per-frame delta is measured against
    /// the position being replaced.
    /// </summary>
    public void setKeyDataEndPos(Vector3 tempVec){
        touchEndPosOld0=touchEndPos0;
        touchEndPos0.position = tempVec;
    }


    /// <summary>
    /// Takes a screen point and returns a screen point. If the point hits a collider tagged "tile",
    /// tileManager.doMiracleOffset gives a world position from the tile's name, which is converted
    /// back to screen space. Any other hit, or no hit, returns the input unchanged.
    /// </summary>
    private Vector3 miracleOffset(Vector3 TocuhPos){

        Vector3 getOffseted;

        Vector2 tile = Camera.main.ScreenToWorldPoint(TocuhPos);

        //タッチされた座標を求める
        RaycastHit2D hit = tile.checkHitObj ();

        if(hit.collider != null) {

            if(hit.collider.tag == "tile"){

                    switch (hit.collider.tag) {
                        //Rayにタグ付け
                    case "tile" :

                        getOffseted = tileManager.doMiracleOffset(tile,hit.collider.gameObject.name);

                        getOffseted = Camera.main.WorldToScreenPoint (getOffseted);

                        break;
                    default :
                        getOffseted = TocuhPos;
                        break;
                    }

            }else{
                getOffseted = TocuhPos;
            }

        }
        else{
            getOffseted = TocuhPos;
        }

        return getOffseted;

    }

    /// <summary>
    /// pos is a screen point in tool mode 1 and a world point in tool mode 2. The mode decides
    /// whether it is converted before the raycast.
    /// </summary>
    public void GoTap(Vector3 pos){//Rayメソッドを使いたい

        Vector2 doTile;
        if(getToolMode()==1){
        var tile = Camera.main.ScreenToWorldPoint (pos);
        doTile=tile;
        }
        else{
            doTile=pos;
        }
        //タッチされた座標を求める
        RaycastHit2D hit = doTile.checkHitObj ();

        if(hit.collider != null) {

            // During the tutorial, a tile tap that judgeAnswerTile rejects for the current game
            // mode is ignored completely, and the board is not changed.
            if(tutorialManager.getTutorialFlag()){
                if(hit.collider.tag=="tile"){
                    int nowGameMode=gameBtnObj.GetComponent<gameBtn>().getMode();

                    if(!tileManager.judgeAnswerTile(hit.collider.gameObject.name,nowGameMode)){
                        return;
                    }

                }
            }

            if(hit.collider.gameObject.name == "absorber"){

            }

            if (hit.collider.tag=="tile"){

                    // A tile whose "maru" child is active, in game mode 1, only retargets the
                    // pointer and toggles the count guide: it stops an active guide, otherwise it
                    // starts one for this tile.
                    if(hit.transform.Find("maru").gameObject.activeSelf && gameBtnObj.GetComponent<gameBtn>().getMode()==1){
                        if(getToolMode() == 1){
                            playerPointTile.setTarget(hit.transform);

                            if(tileManager.getCountGuideMode()){
                                tileManager.stopCountGuideMode();
                            }
                            else{
                                tileManager.setCountGuideMode(hit.collider.name);
                            }
                        }else{
                            playerPointTile.setTarget(hit.transform);

                            if(tileManager.getCountGuideMode()){
                                tileManager.stopCountGuideMode();
                            }
                            else{
                                tileManager.setCountGuideMode(hit.collider.name);
                            }
                    }
                }

                else{

                            // Any other tile is marked through hitTile after guides and line
                            // effects are cleared. The pointer follows the tile only in tool mode
                            // 1.
                            tileManager.stopCountGuideMode();
                            tileManager.clearLineEffectFlag();
                            tileManager.hitTile(hit);

                            if(getToolMode() == 1){
                            playerPointTile.setTarget(hit.transform);
                            }

                        // The grid coordinates come from the tile's name through tileManager.
                        // int.Parse throws a FormatException if those parts are not numeric.
                        string tile_x_st = tileManager.getTileNumberX(hit.collider.name);
                        string tile_y_st = tileManager.getTileNumberY(hit.collider.name);

                        // Order of board updates: clear crosses, record used numbers, fill
                        // crosses, check lines. Only then is the answer checked, undo data saved
                        // and the preview refreshed.
                        tileManager.clearQTileBatsu(int.Parse(tile_x_st),int.Parse(tile_y_st));
                        usedNumberKeyManager.setUsedNumber(int.Parse(tile_x_st),int.Parse(tile_y_st));

                        tileManager.fillTileBatsu(int.Parse(tile_x_st),int.Parse(tile_y_st));

                        tileManager.checkHitline(int.Parse(tile_x_st),int.Parse(tile_y_st));

                        if(tileManager.checkAnswer()){
                            playGame.gameStatus = GAMESTATUS.INIT_RESULT;

                        }

                        //アンドゥリストに追加
                        tileManager.addUndoList(tileManager.createUndoData(),false);
                        previewManager.updatePreviewManager(previewManager.loadPuzzleId,"normal");
                }
                tutorialManager.tutorialTouch();

                }else{
                    tileManager.stopCountGuideMode();
                }

            }

            // Tool mode 1 returns to WAITING_JUDGE after every tap that hits a collider.
            if(getToolMode() == 1){
                isTap = false;
                touchStatus=TOUCHSTATUS.WAITING_JUDGE;
            }



    }

    /// <summary>
    /// Only moves the pointer target to the tile under the screen point. The board is not changed.
    /// </summary>
    public void GoTileTapToot2(Vector3 pos){
        Vector2 tile = Camera.main.ScreenToWorldPoint (pos);
        //タッチされた座標を求める
        RaycastHit2D hit = tile.checkHitObj ();

        if (hit.collider != null && hit.collider.tag == "tile")
        {
            playerPointTile.setTarget(hit.transform);
        }
    }

    /// <summary>
    /// Changes answer tiles by name, then follows the same steps as a tap: solved check, undo
    /// entry, preview refresh.
    /// </summary>
    public void GoTileTapAnswer(string tileNames){
        tileManager.changeAnswerTile(tileNames);

        if(tileManager.checkAnswer()){
            playGame.gameStatus = GAMESTATUS.INIT_RESULT;

        }

        //アンドゥリストに追加
        tileManager.addUndoList(tileManager.createUndoData(),false);
        previewManager.updatePreviewManager(previewManager.loadPuzzleId,"normal");
    }

    /// <summary>
    /// Screen point to world point to raycast. On a tile, the pointer target moves there.
    /// </summary>
    private void GoDragSingle(Vector3 pos, bool showing = true)//Rayメソッドを使いたい
    {
        Vector2 tile = Camera.main.ScreenToWorldPoint(pos);
                                                           //タッチされた座標を求める
        RaycastHit2D hit = tile.checkHitObj();

        if (hit.collider != null)
        {

            if (hit.collider.tag=="tile"){

                playerPointTile.setTarget(hit.transform);

            }
        }
    }

        /// <summary>
        /// Handles drags that fall outside the grid. A "yokoYose" hit selects the row at the
        /// point's y, a "tateYose" hit selects the column at its x, and any other non-tile collider
        /// clears the selection. A miss leaves it as it is.
        /// </summary>
        private void GoDragSingle2(Vector3 pos, bool showing = true)//Rayメソッドを使いたい
    {
        Vector2 tile = Camera.main.ScreenToWorldPoint(pos);
                                                           //タッチされた座標を求める
        RaycastHit2D hit = tile.checkHitObj();

        if (hit.collider != null)
        {

            if (hit.collider.tag=="tile"){

            }else if(hit.collider.tag=="yokoYose"){
                tileManager.setYokoYose(tileManager.getYTileName(tile));

            }else if(hit.collider.tag=="tateYose"){
                tileManager.setTateYose(tileManager.getXTileName(tile));

            }else{
                tileManager.allClearYose();
            }

        }
    }

    /// <summary>
    /// Public entry that repeats the pointer-drag step of keyKeepControl. In tool mode 2 it first
    /// syncs the end position to the pointer tile.
    /// </summary>
    public void GoDragSingleTool2(){

        if (getToolMode() == 1){

        }
        else{

            if(Input.touchCount == 1){
                touchEndPos0.position = this.playerPointTile.playerPointTileObj.transform.position;
              }
            }

        if(touchStatus==TOUCHSTATUS.RUN_DRAG_SINGLE){

                Vector3? tempTile = tileManager.movePointer(touchStartPos0.position,touchEndPos0.position);

                if(tempTile != null){

                    float preDistance = Vector2.Distance (touchStartPos0.position,touchEndPos0.position); //次のフレーム
                    float oldDistance = Vector2.Distance (touchStartPos0.position,touchEndPosOld0.position); //前のフレーム

                    if(preDistance >= oldDistance){
                        GoDragSingle(tempTile.Value ,true);
                    }else{
                        GoDragSingle(tempTile.Value ,false);
                    }
            }
        }
    }

    /// <summary>
    /// Pans the play mat by the step vector. The finger point defaults to the world origin.
    /// </summary>
    private void GoDragDouble(Vector3 addVec,Vector3 fingerPos = new Vector3()){//カメラとレイメソッドを使いたい

            playMatManager.dragPlayMat(addVec,fingerPos);
    }

    private void GoPinch(Vector3 Pos0,Vector3 PosOld0,Vector3 Pos1,Vector3 PosOld1)
    {

            cameraManager.pinchCamera(Pos0,PosOld0,Pos1,PosOld1);
   }

    public int getToolMode(){
        return usedTool;
    }

    public void setToolMode(int num){
        usedTool = num;
    }

    /// <summary>
    /// Unknown button numbers are ignored. Flags accumulate until resetTool2PushBtn clears them.
    /// </summary>
    public void setTool2PushBtn(int btnNum){
        switch(btnNum){
            case 1:
            pushTool2Maru = true;
            break;

            case 2:
            pushTool2Batsu = true;
            break;
            case 3:
            pushTool2Eraser = true;
            break;

            default:
            break;
        }
    }

    /// <summary>
    /// Returns 0 when no flag is set. If several are set, Maru wins over Batsu and Batsu over
    /// Eraser.
    /// </summary>
    public int getTool2PushBtn(){
        int getTempNum=0;

        if(pushTool2Maru){
            getTempNum=1;
        }else if(pushTool2Batsu){
            getTempNum=2;
        }else if(pushTool2Eraser){
            getTempNum=3;
        }

        return getTempNum;
    }

    public void resetTool2PushBtn(){
        pushTool2Maru=false;
        pushTool2Batsu=false;
        pushTool2Eraser=false;
    }

    /// <summary>
    /// Shifts the history one place toward index 9 and drops the oldest value. For example,
    /// {1,2,...} with input 7 becomes {7,1,2,...}.
    /// </summary>
    public void setKcommandInput(int inputNum){

        for (int k=k_commandInput.Length-1;k>=0;k--){
           switch(k){

            case 0:

            k_commandInput[k]=inputNum;

            break;

            default:

           int getTemp = k_commandInput[k-1];

           k_commandInput[k]=getTemp;

           break;
        }
        }

        // The result is recomputed after every input, so a single non-matching entry clears it.
        k_commandStatus = checkKcommand();
    }

    /// <summary>
    /// Checks the full history from oldest (index 9) to newest (index 0) against
    /// 8,8,2,2,4,6,4,6,10,11. It returns false at the first mismatch and true only if all ten
    /// match.
    /// </summary>
    public bool checkKcommand(){

            switch(k_commandInput[9]){
            case 8:
                break;
            case 2:
                return false;
            case 4:
                return false;
            case 6:
                return false;
            default:
                return false;
            }

            switch(k_commandInput[8]){
            case 8:
                break;
            case 2:
                return false;
            case 4:
                return false;
            case 6:
                return false;
            default:
                return false;
            }

 switch(k_commandInput[7]){
            case 2:
                break;

            case 8:
                return false;

            case 4:
                return false;
            case 6:
                return false;
            default:
                return false;
            }

switch(k_commandInput[6]){
            case 2:
                break;
            case 8:
                return false;

            case 4:
                return false;
            case 6:
                return false;
            default:
                return false;
            }

       switch(k_commandInput[5]){
            case 4:
                break;
            case 8:
                return false;
            case 2:
                return false;
            case 6:
                return false;
            default:
                return false;
            }

       switch(k_commandInput[4]){
            case 8:
               return false;
            case 2:
                return false;
            case 4:
                return false;
            case 6:
            break;

            default:
                return false;
            }

switch(k_commandInput[3]){
            case 4:
                break;
            case 8:
                return false;
            case 2:
                return false;
            case 6:
                return false;
            default:
                return false;
            }

switch(k_commandInput[2]){
            case 8:
                return false;
            case 2:
                return false;
            case 4:
                return false;
            case 6:
                break;
            default:
                return false;
            }

            // Only the exact values 10 at index 1 and 11 at index 0 are accepted in the two newest
            // places.
            switch(k_commandInput[1]){
                    case 10:
                    break;

                    default:
                        return false;
            }

              switch(k_commandInput[0]){
                    case 11:
                    break;

                    default:
                        return false;
            }
      return true;
    }

    /// <summary>
    /// Activates the child "yoseBtn" under both the row and the column key mats. Transform.Find
    /// returns null when the child is absent.
    /// </summary>
    public void showYoseBtn(){
        this.tileManager.rowKeyMat.transform.Find("yoseBtn").gameObject.SetActive(true);
        this.tileManager.colKeyMat.transform.Find("yoseBtn").gameObject.SetActive(true);
    }

    /// <summary>
    /// Plays a named sound effect through the shared soundManager instance.
    /// </summary>
    private void delayUnlockSe(){
        soundManager.instance.Play("SE_SPECIAL_02");
    }
}
