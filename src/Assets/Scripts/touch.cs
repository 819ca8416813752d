/*
 * Turns a pointer press, hold and release into either a four-way flick direction or a tap on a
 * tile. A press opens a 0.2-second flick window. A release inside that window with a move of at
 * least flick_blur pixels sets direction by the dominant axis. A shorter move raycasts at the
 * release point and passes any hit tile to the tileManager on the same object.
 */
using UnityEngine;

public class touch: MonoBehaviour
{
    private bool isFlick;
    private bool isClick;
    private Vector3 touchStartPos;
    private Vector3 touchEndPos;
    int direction;
    /// <summary>
    /// Pixel drag beyond which keyKeepControl clears a pending click.
    /// </summary>
    private float asobi = 20f;
    private float flick_blur = 30f;

    private tileManager tileManager;

    // Use this for initialization
    void Start()
    {
        this.tileManager = GetComponent<tileManager>();
    }

    public void keyDownControl()
    {
        this.isFlick = true;
        touchStartPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);
        CancelInvoke("FlickOff");
        // CancelInvoke stops an earlier press's timer from closing this window early; after 0.2 s
        // FlickOff makes any release fall into the direction 5 branch.
        Invoke("FlickOff", 0.2f);
    }

    public void keyKeepControl(){
        touchEndPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);
        // Vector2.Distance converts both points, so only x and y count.
        float dis = Vector2.Distance (touchStartPos, touchEndPos);
        if (dis > asobi)
        {
            ClickOff ();
        }
    }

    public void keyUpControl()
    {
        touchEndPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);
        Debug.Log(touchEndPos);
        if(IsFlick()){
            float fflickx = touchEndPos.x - touchStartPos.x;
            float fflicky = touchEndPos.y - touchStartPos.y;
            float dis = Vector2.Distance (touchStartPos, touchEndPos);
            if (dis >= flick_blur)
            {
                // Example: start (100,100), end (160,110) gives dx 60 against dy 10, so direction
                // 6; equal magnitudes match neither branch and keep the old direction.
                if(Mathf.Abs(fflicky) < Mathf.Abs(fflickx)){
                    if(0.0f < fflickx){
                        direction = 6;
                    }else{
                        direction = 4;
                    }
                }else if(Mathf.Abs(fflickx) < Mathf.Abs(fflicky)){
                    if(0.0f < fflicky){
                        direction = 8;
                    }else{
                        direction = 2;
                    }
                }
            }
            else
            {
                // Clearing the flick state first leaves direction at 5 for a tap.
                FlickOff ();
                Vector2 mouse = Camera.main.ScreenToWorldPoint(touchEndPos);
                RaycastHit2D ray = rayCast.checkHitObj(mouse);
                if (ray.collider != null){
                    Debug.Log(ray.collider.gameObject.name);
                    if (ray.collider.tag == "tile"){
                        this.tileManager.hitTile(ray);
                    }
                }
            }
        }else{
            direction = 5;
        }
    }
    public void FlickOff()
    {
        direction = 5;
        isFlick = false;
    }
    public bool IsFlick()
    {
        return this.isFlick;
    }
    public void ClickOn()
    {
        this.isClick = true;
        CancelInvoke("ClickOff");
        // The click flag lasts 0.2 s unless a drag in keyKeepControl clears it sooner.
        Invoke("ClickOff", 0.2f);
    }
    public bool IsClick()
    {
        return this.isClick;
    }
    public void ClickOff()
    {
        this.isClick = false;
    }
}
