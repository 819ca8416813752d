/*
 * Moves a cursor tile over the play mat grid. Each arrow move raycasts at the cursor's position to
 * find the tile under it and reads its x and y from the tile name through tileManager. If the
 * neighbour exists, the cursor snaps onto that tile, the new position goes to multiTouch and
 * gameBtn.changeLockBtn is called. Separately, Update eases the cursor toward followTarget while
 * one is set. The press and keep handlers record the held direction, and the keep handlers also
 * pass it to multiTouch.
 */
using UnityEngine;
using UnityEngine.UI;

public class playerPointTile : MonoBehaviour {

    public GameObject playerPointTileObj;
    public GameObject playMat;
    public GameObject gameBtnObj;
    /// <summary>
    /// The object holding the multiTouch component read in Start.
    /// </summary>
    public GameObject scriptObg;
      


    private tileManager tileManager;
    private gameBtn gameBtn;
    private multiTouch multiTouch;

    private int LastPosx;
    private int LastPosy;
    private Transform followTarget;

    /// <summary>
    /// SmoothDamp settings: about 0.3 s to reach the target, capped at 8 units per second. velocity
    /// carries the damping state between frames.
    /// </summary>
    float smoothTime = 0.3f;
    float maxSpeed = 8f;
    Vector2 velocity = Vector2.zero;

    private int btnKeepDir = 0;

    // Use this for initialization
    void Start () {
        tileManager = GetComponent<tileManager>();
        gameBtn = gameBtnObj.GetComponent<gameBtn>();
        multiTouch = scriptObg.GetComponent<multiTouch>();
    }
	
	// Update is called once per frame
	void Update () {
        movePlayerPintTile();
    }

    /// <summary>
    /// Picks a start tile by grid size. A size of 5 gives tile_2_2, the middle of 0..4; 10 gives
    /// tile_4_4; any other size gives tile_7_7.
    /// </summary>
    public void initPlayerPointTile( int size )
    {
        string targetTile;
        if (size == 5)
        {
            targetTile = "tile_2_2";
        }
        else if (size == 10)
        {
            targetTile = "tile_4_4";
        }
        else
        {
            targetTile = "tile_7_7";
        }

        GameObject obj = playMat.transform.Find(targetTile).gameObject;
        playerPointTileObj.transform.position = obj.transform.position;
    }

    public void setTarget(Transform targetObj)
    {
        followTarget = targetObj;
    }
    public void unSetTarget()
    {
        followTarget = null;
    }
    public void movePlayerPintTile()
    {
        if (followTarget != null)
        {
            // The Vector2 conversion drops z, so the cursor's z becomes 0 on each frame it
            // follows. While a target is set, the snap from a key move is pulled back toward that
            // target.
            playerPointTileObj.transform.position = Vector2.SmoothDamp(playerPointTileObj.transform.position, followTarget.transform.position, ref velocity, smoothTime, maxSpeed, Time.deltaTime);
        }
    }

    // レイと重なっているピースがあったらそれを返す
    public GameObject checkHitPointTile()
    {
        // Returns null when the ray hits nothing or hits an object not tagged "tile".
        GameObject returnObj;
        Vector2 touchPos = playerPointTileObj.transform.position;

        RaycastHit2D hit = rayCast.checkHitObj(touchPos);

        if (hit.collider != null)
        {

            if (hit.collider.tag == "tile")
            {
                returnObj = hit.transform.gameObject;
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }

        return returnObj;
    }

    public void moveUpPointTile()
    {
        GameObject hitObj = checkHitPointTile();

        // If the cursor is not over any tile, the move is ignored.
        if (hitObj != null)
        {
            string checkString_x = tileManager.getTileNumberX(hitObj.name);
            string checkString_y = tileManager.getTileNumberY(hitObj.name);

            // Row 0 is the top edge. For example, the cursor moves from tile_3_4 to tile_3_3, but
            // stays on tile_3_0.
            if (checkString_y != "0")
            {
                int moveNum = int.Parse(checkString_y) - 1;
                string moveTile = "tile_" + checkString_x + "_" + moveNum;

                GameObject obj = playMat.transform.Find(moveTile).gameObject;
                playerPointTileObj.transform.position = obj.transform.position;

                // 移動先の値を保存して、リプレイデータに吐き出せるように
                multiTouch.setKeyDataEndPos(playerPointTileObj.transform.position);
                gameBtn.changeLockBtn();
            }
        }
        else
        {

        }
    }

    public void moveDownPointTile()
    {
        GameObject hitObj = checkHitPointTile();

        if (hitObj != null)
        {
            string checkString_x = tileManager.getTileNumberX(hitObj.name);
            string checkString_y = tileManager.getTileNumberY(hitObj.name);


            // With tile_y_max 10, row 8 moves to row 9, but row 9 stays.
            if (int.Parse(checkString_y) < tileManager.tile_y_max - 1)
            {
                int moveNum = int.Parse(checkString_y) + 1;
                string moveTile = "tile_" + checkString_x + "_" + moveNum;

                GameObject obj = playMat.transform.Find(moveTile).gameObject;
                playerPointTileObj.transform.position = obj.transform.position;

                // 移動先の値を保存して、リプレイデータに吐き出せるように
                multiTouch.setKeyDataEndPos(playerPointTileObj.transform.position);

                gameBtn.changeLockBtn();
            }
        }
        else
        {

        }
    }

    public void moveLeftPointTile()
    {
        GameObject hitObj = checkHitPointTile();

        if (hitObj != null)
        {
            string checkString_x = tileManager.getTileNumberX(hitObj.name);
            string checkString_y = tileManager.getTileNumberY(hitObj.name);

            // Column 0 is the left edge, compared as the string "0".
            if (checkString_x != "0")
            {
                int moveNum = int.Parse(checkString_x) - 1;
                string moveTile = "tile_" + moveNum + "_" + checkString_y;

                GameObject obj = playMat.transform.Find(moveTile).gameObject;
                playerPointTileObj.transform.position = obj.transform.position;

                // 移動先の値を保存して、リプレイデータに吐き出せるように
                multiTouch.setKeyDataEndPos(playerPointTileObj.transform.position);
                gameBtn.changeLockBtn();

            }
        }
        else
        {

        }
    }

    public void moveRightPointTile()
    {
        GameObject hitObj = checkHitPointTile();

        if (hitObj != null)
        {
            string checkString_x = tileManager.getTileNumberX(hitObj.name);
            string checkString_y = tileManager.getTileNumberY(hitObj.name);

            // The upper bound is tileManager.tile_x_max - 1, just as moveDownPointTile uses
            // tile_y_max.
            if (int.Parse(checkString_x) < tileManager.tile_x_max - 1)
            {
                int moveNum = int.Parse(checkString_x) + 1;
                string moveTile = "tile_" + moveNum + "_" + checkString_y;

                GameObject obj = playMat.transform.Find(moveTile).gameObject;
                playerPointTileObj.transform.position = obj.transform.position;

                // 移動先の値を保存して、リプレイデータに吐き出せるように
                multiTouch.setKeyDataEndPos(playerPointTileObj.transform.position);
                gameBtn.changeLockBtn();

            }
        }
        else
        {

        }
    }

    /// <summary>
    /// Stores the held direction as an int from Direction; getBtnKeepDir returns it unchanged.
    /// </summary>
    public void setBtnKeepDir( int setDir )
    {
        btnKeepDir = setDir;
    }

    public int getBtnKeepDir()
    {
        return btnKeepDir;
    }

    public void startKeyPressUp()
    {
        setBtnKeepDir(Direction.Up);
    }

    public void startKeyPressDown()
    {
        setBtnKeepDir(Direction.Down);

    }

    public void startKeyPressLeft()
    {
        setBtnKeepDir(Direction.Left);
    }

    public void startKeyPressRight()
    {
        setBtnKeepDir(Direction.Right);
    }



    /// <summary>
    /// Unlike startKeyPressUp, this also forwards the direction to multiTouch as command input.
    /// </summary>
    public void startKeyKeepUp()
    {
        setBtnKeepDir(Direction.Up);
        multiTouch.setKcommandInput(Direction.Up);
    }

    public void startKeyKeepDown()
    {
        setBtnKeepDir(Direction.Down);
        multiTouch.setKcommandInput(Direction.Down);


    }

    public void startKeyKeepLeft()
    {
        setBtnKeepDir(Direction.Left);
        multiTouch.setKcommandInput(Direction.Left);


    }

    public void startKeyKeepRight()
    {
        setBtnKeepDir(Direction.Right);
        multiTouch.setKcommandInput(Direction.Right);


    }

}
