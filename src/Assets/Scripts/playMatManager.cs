/*
 * Pans the play mat with finger drags and lets it glide after release. While dragging, each
 * dragPlayMat call moves the mat by the change in finger position and keeps that step in lastVec.
 * After releaseFinger, Update calls dragPlayMat with no arguments every frame, shrinking lastVec
 * by 10% and moving by it. moveMat cancels any axis step that would pull the outer tiles past a
 * mask's inner edge. It then moves the mat pivot, the column pivot along X only and the row pivot
 * along Y only.
 */
using UnityEngine;

public class playMatManager : MonoBehaviour
{
    public GameObject playMatObj;
    public GameObject playMat_pivot;
    public GameObject colMat_pivot;
    public GameObject rowMat_pivot;

    public GameObject maskTop;
    public GameObject maskBot;
    public GameObject maskLeft;
    public GameObject maskRight;

    private puzzleLoad puzzleLoad;

    /// <summary>
    /// The last per-frame step, reused as the glide velocity after release.
    /// </summary>
    private Vector3 lastVec;
    private Vector3 nowTouchPos;
    private Vector3 lastTouchPos;
    private bool dragFlag;

    private float limit_top;
    private float limit_bot;
    private float limit_left;
    private float limit_right;

    private float moveK = 1.0f;

    private float temp_w;
    private float temp_h;


    // Use this for initialization
    void Start()
    {
        puzzleLoad = GetComponent<puzzleLoad>();
    }

    // Update is called once per frame
    void Update()
    {
        // The glide runs until lastVec compares equal to zero. Unity's Vector3 != is approximate,
        // so 0.2 shrinks to 0.18, then 0.162 and so on, until the step is tiny.
        if (lastVec != Vector3.zero && !dragFlag)
        {
            dragPlayMat();
        }
    }

    public void dragPlayMat(Vector3 addVec = default(Vector3), Vector3 fingerPos = default(Vector3))
    {
        // A finger exactly at the world origin counts as no finger and causes a glide step
        // instead.
        if (fingerPos != Vector3.zero)
        {
            dragFlag = true;

            lastTouchPos = nowTouchPos;
            nowTouchPos = fingerPos;

            // The first call of a drag only records the position, so the mat does not jump by the
            // whole finger position.
            if (lastTouchPos != Vector3.zero)
            {
                Vector3 tempVec = nowTouchPos - lastTouchPos;
                lastVec = tempVec;
                moveMat(tempVec);
            }

        }
        else
        {
            // Resetting both makes the next drag start again without a step.
            nowTouchPos = Vector3.zero;
            lastTouchPos = Vector3.zero;

            // 移動はした方が良い気がするので、低速移動を入れました。
            lastVec = lastVec * 0.9f;

            Vector3 autoMoveVec = lastVec;
            moveMat(autoMoveVec);
        }
    }

    private void moveMat(Vector3 addVec)
    {
        float addVecX = addVec.x;
        float addVecY = addVec.y;

        float tempAddVecX = 0;
        float tempAddVecY = 0;

        float addVecZ = addVec.z;

        // Top and right limits come from tile_(xLineMax-1)_0, and bottom and left from
        // tile_0_(yLineMax-1), each widened by half its "normal" sprite. They are recomputed on
        // every call.
        string tile_10x10_bottom = "tile_"+(puzzleLoad.xLineMax -1)+"_"+0;
        GameObject hoge1 = playMatObj.transform.Find(tile_10x10_bottom).gameObject;

        temp_w = hoge1.transform.Find("normal").gameObject.GetComponent<SpriteRenderer>().bounds.size.x / 2;
        temp_h = hoge1.transform.Find("normal").gameObject.GetComponent<SpriteRenderer>().bounds.size.y / 2;

        limit_top = hoge1.transform.position.y + temp_h;
        limit_right = hoge1.transform.position.x + temp_w;




        string tile_10x10_right = "tile_" + 0 + "_" + (puzzleLoad.yLineMax - 1);
        GameObject hoge2 = playMatObj.transform.Find(tile_10x10_right).gameObject;

        temp_w = hoge2.transform.Find("normal").gameObject.GetComponent<SpriteRenderer>().bounds.size.x / 2;
        temp_h = hoge2.transform.Find("normal").gameObject.GetComponent<SpriteRenderer>().bounds.size.y / 2;

        limit_bot = hoge2.transform.position.y - temp_h;
        limit_left = hoge2.transform.position.x - temp_w;

        if (addVecX <= 0 )
        {
            // Example: the right edge is at 5.0 and the right mask's inner edge at 4.8. A step of
            // -0.3 gives 4.7 < 4.8, so X does not move at all rather than by -0.2. A step of 0
            // runs both checks, and both give 0.
            if (limit_right + addVecX < maskRight.transform.position.x - maskRight.GetComponent<SpriteRenderer>().bounds.size.x / 2)
            {
                tempAddVecX = 0;
            }
            else
            {
                tempAddVecX = addVecX;
            }
        }
        if (addVecX >= 0)
        {
            if (limit_left + addVecX > maskLeft.transform.position.x + maskLeft.GetComponent<SpriteRenderer>().bounds.size.x / 2)
            {
                tempAddVecX = 0;
            }
            else
            {
                tempAddVecX = addVecX;
            }
        }

        if (addVecY >= 0)
        {
            if (limit_bot + addVecY > maskBot.transform.position.y + maskBot.GetComponent<SpriteRenderer>().bounds.size.y / 2)
            {
                tempAddVecY = 0;
            }
            else
            {
                tempAddVecY = addVecY;
            }
        }

        if (addVecY <= 0)
        {
            if (limit_top + addVecY < maskTop.transform.position.y - maskTop.GetComponent<SpriteRenderer>().bounds.size.y / 2)
            {
                tempAddVecY = 0;
            }
            else
            {
                tempAddVecY = addVecY;
            }
        }


        // Z passes through unclamped, and only to the mat pivot.
        playMat_pivot.transform.position += new Vector3(tempAddVecX, tempAddVecY, addVecZ);

        float v_tempAddVecX = tempAddVecX;

        float v_tempAddVecY = 0;
        float z_addVecZ = 0;

        float tempAddVecXr = 0;
        float tempAddVecYr = tempAddVecY;
        float k_addVecZ = 0;


        colMat_pivot.transform.position += new Vector3(v_tempAddVecX, v_tempAddVecY, z_addVecZ);
        rowMat_pivot.transform.position += new Vector3(tempAddVecXr, tempAddVecYr, k_addVecZ);

        // ずらした後、可動域を越えた場合、移動しない仕様
    }

    // 離されたらdragPlayMatにnullで再起
    public void releaseFinger()
    {
        dragFlag = false;
    }
    //拡大
    public void pinchPlayMat(Vector3 addVec)
    {
        // Moves playMatObj itself with no limit check, unlike moveMat.
        playMatObj.transform.position += addVec;
    }
}
