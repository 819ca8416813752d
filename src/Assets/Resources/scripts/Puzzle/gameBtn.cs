/*
 * Drives the puzzle footer's tool buttons (maru, batsu, eraser) across two panels, "tool" and
 * "tool_option", and the per-tool lock switches in tool_option. Start finds every button by
 * hierarchy name and caches its Image. Each xxxPush method swaps sprites on both panels so that
 * only the chosen tool shows its "2" sprite. The _Tool2 variants also drop any other lock and
 * report the tool to multiTouch as 1, 2 or 3. Each lock is an on/off pair of child objects, and at
 * most one lock is on at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class gameBtn : MonoBehaviour{
    public Sprite img_maru;     // ボタン用テクスチャ   \/丸
    public Sprite img_maru2;    // ボタン用テクスチャー  丸
    public Sprite img_batsu;    // ボタン用テクスチャ    ×
    public Sprite img_batsu2;   // ボタン用テクスチャー  ×
    public Sprite img_eraser;   // ボタン用テクスチャ   通常化
    public Sprite img_eraser2;  // ボタン用テクスチャー 通常化

    /// <summary>
    /// Root objects of the two panels. setTool shows one of them and hides the other.
    /// </summary>
    GameObject toolAObg,toolBObg;
    public GameObject  scriptObg;

    GameObject maruObj;
    GameObject batsuObj;
    GameObject eraserObj;

    GameObject maruObj2;
    GameObject batsuObj2;
    GameObject eraserObj2;

    /// <summary>
    /// Each lock object must have "on" and "off" children, and the active one encodes the lock
    /// state.
    /// </summary>
    GameObject maruLockObj;
    GameObject batsuLockObj;
    GameObject eraserLockObj;

    Image image_maru;
    Image image_batsu;
    Image image_eraser;

    Image image_maru2;
    Image image_batsu2;
    Image image_eraser2;

    multiTouch multiTouch;
    playerPointTile playerPointTile;

    bool maruLockFlag = false;
    bool batsuLockFlag = false;
    bool eraserLockFlag = false;

    // Start is called before the first frame update
    void Start(){
        this.multiTouch = scriptObg.GetComponent<multiTouch>();
        this.playerPointTile = scriptObg.GetComponent<playerPointTile>();
        var btnType = this.multiTouch.getToolMode();
        // Every lookup in Start depends on the exact UI.PuzzleFooter hierarchy names. A missing
        // child makes Transform.Find return null, and the following .gameObject throws.
        toolAObg = GameObject.Find("UI.PuzzleFooter").transform.Find("tool").gameObject;
        toolBObg = GameObject.Find("UI.PuzzleFooter").transform.Find("tool_option").gameObject;

        maruObj = GameObject.Find("UI.PuzzleFooter").transform.Find("tool").transform.Find("Button_maru").gameObject;
        batsuObj = GameObject.Find("UI.PuzzleFooter").transform.Find("tool").transform.Find("Button_batsu").gameObject;
        eraserObj = GameObject.Find("UI.PuzzleFooter").transform.Find("tool").transform.Find("Button_eraser").gameObject;

        maruLockObj = GameObject.Find("UI.PuzzleFooter").transform.Find("tool_option").transform.Find("maru_straight").gameObject;
        batsuLockObj = GameObject.Find("UI.PuzzleFooter").transform.Find("tool_option").transform.Find("batsu_straight").gameObject;
        eraserLockObj = GameObject.Find("UI.PuzzleFooter").transform.Find("tool_option").transform.Find("eraser_straight").gameObject;

        maruObj2 = GameObject.Find("UI.PuzzleFooter").transform.Find("tool_option").transform.Find("Button_maru").gameObject;
        batsuObj2 = GameObject.Find("UI.PuzzleFooter").transform.Find("tool_option").transform.Find("Button_batsu").gameObject;
        eraserObj2 = GameObject.Find("UI.PuzzleFooter").transform.Find("tool_option").transform.Find("Button_eraser").gameObject;


        image_maru = maruObj.GetComponent<Image>();
        image_batsu = batsuObj.GetComponent<Image>();
        image_eraser = eraserObj.GetComponent<Image>();

        image_maru2 = maruObj2.GetComponent<Image>();
        image_batsu2 = batsuObj2.GetComponent<Image>();
        image_eraser2 = eraserObj2.GetComponent<Image>();

        // Maru is highlighted at start, but multiTouch is not told about this choice here.
        maruPush();
    }

    public void setDefaultBtnType(){
        eraserPush();
        return;
    }
    //---------------------------------------
    // ツールボタン【丸】
    public void maruPush(){
        // The chosen tool gets its "2" sprite and the others get their base sprites, on both
        // panels, so the two panels stay in sync.
        image_maru.sprite = img_maru2;
        image_batsu.sprite = img_batsu;
        image_eraser.sprite = img_eraser;
        image_maru2.sprite = img_maru2;
        image_batsu2.sprite = img_batsu;
        image_eraser2.sprite = img_eraser;
    }
    // ツールボタン2.0【丸】
    public void maruPush_Tool2(){
        maruPush();
        // A lock on the same tool survives the press. A lock on any other tool, or no lock, leads
        // to all locks being cleared.
        if (getLockFlag() != 1){
            unLockAllBtn();
        }
        // Only maru and batsu also send a command-input code, 10 and 11 respectively. The eraser
        // variant sends only tool code 3.
        multiTouch.setTool2PushBtn(1);
        multiTouch.setKcommandInput(10);
    }

    // ツールボタン【×】
    public void batsuPush(){
        image_maru.sprite = img_maru;
        image_batsu.sprite = img_batsu2;
        image_eraser.sprite = img_eraser;
        image_maru2.sprite = img_maru;
        image_batsu2.sprite = img_batsu2;
        image_eraser2.sprite = img_eraser;
    }
    // ツールボタン2.0【×】
    public void batsuPush_Tool2(){
        batsuPush();
        if (getLockFlag() != 2){
            unLockAllBtn();
        }
        multiTouch.setTool2PushBtn(2);
        multiTouch.setKcommandInput(11);
    }
    // ツールボタン【消す】
    public void eraserPush(){
        image_maru.sprite = img_maru;
        image_batsu.sprite = img_batsu;
        image_eraser.sprite = img_eraser2;
        image_maru2.sprite = img_maru;
        image_batsu2.sprite = img_batsu;
        image_eraser2.sprite = img_eraser2;
    }
    // ツールボタン2.0【消す】
    public void eraserPush_Tool2(){
        eraserPush();

        if (getLockFlag() != 3)
        {
            unLockAllBtn();
        }
        multiTouch.setTool2PushBtn(3);
    }
    public int getMode(){
        var ret = 0;
        // The mode is derived from the texture name behind each Image's sprite. It is 1 if maru's
        // texture is "pencil_press", otherwise 2 if batsu's is "batsu_press", otherwise 3.
        if(image_maru.mainTexture.name == "pencil_press"){
            ret = 1;
        }else if(image_batsu.mainTexture.name == "batsu_press"){
            ret = 2;
        }else{
            ret = 3;
        }
        return ret;
    }

    /// <summary>
    /// Clears the player's target tile first, then flips the mode between 1 and 2: mode 1 goes to
    /// 2, and anything else goes to 1.
    /// </summary>
    public void changeTool(){
        this.playerPointTile.unSetTarget();
        var mode = this.multiTouch.getToolMode();
        if(mode == 1){
            setTool(2);
        }else{
            setTool(1);
        }
    }

    /// <summary>
    /// Any ToolNum other than 1 means mode 2, which shows tool_option. The mode read above is
    /// always overwritten.
    /// </summary>
    public void setTool(int ToolNum){
        var mode = this.multiTouch.getToolMode();
        if(ToolNum == 1){
            mode = 1;
            toolAObg.gameObject.SetActive(true);
            toolBObg.gameObject.SetActive(false);
        }else{
            mode = 2;
            toolAObg.gameObject.SetActive(false);
            toolBObg.gameObject.SetActive(true);
        }
        multiTouch.setToolMode(mode);
    }

    /// <summary>
    /// Returns 1, 2 or 3 for the first lock whose "on" child is active, checking maru then batsu
    /// then eraser, or 0 when none is on.
    /// </summary>
    public int getLockFlag() {
            int ret = 0;
        if (maruLockObj.transform.Find("on").gameObject.activeSelf){
            ret = 1;
        }else if (batsuLockObj.transform.Find("on").gameObject.activeSelf){
            ret = 2;
        }else if (eraserLockObj.transform.Find("on").gameObject.activeSelf){
            ret = 3;
        }
        return ret;
    }

    public void pushLockBtnMaru()
    {
        // Pressing an active lock turns every lock off, and multiTouch is not notified.
        if (maruLockObj.transform.Find("on").gameObject.activeSelf){
            maruLockObj.transform.Find("on").gameObject.SetActive(false);
            maruLockObj.transform.Find("off").gameObject.SetActive(true);

            batsuLockObj.transform.Find("on").gameObject.SetActive(false);
            batsuLockObj.transform.Find("off").gameObject.SetActive(true);
            
            eraserLockObj.transform.Find("on").gameObject.SetActive(false);
            eraserLockObj.transform.Find("off").gameObject.SetActive(true);
        }else if (maruLockObj.transform.Find("off").gameObject.activeSelf){
            maruLockObj.transform.Find("on").gameObject.SetActive(true);
            maruLockObj.transform.Find("off").gameObject.SetActive(false);
            
            batsuLockObj.transform.Find("on").gameObject.SetActive(false);
            batsuLockObj.transform.Find("off").gameObject.SetActive(true);
            
            eraserLockObj.transform.Find("on").gameObject.SetActive(false);
            eraserLockObj.transform.Find("off").gameObject.SetActive(true);

            multiTouch.setTool2PushBtn(1);
        }

        // The sound and the sprite highlight run whether the lock was turned on or off.
        soundManager.instance.Play("SE_SELECT");
        maruPush();
    }
    public void pushLockBtnBatsu(){
        if (batsuLockObj.transform.Find("on").gameObject.activeSelf){
            maruLockObj.transform.Find("on").gameObject.SetActive(false);
            maruLockObj.transform.Find("off").gameObject.SetActive(true);

            batsuLockObj.transform.Find("on").gameObject.SetActive(false);
            batsuLockObj.transform.Find("off").gameObject.SetActive(true);
            
            eraserLockObj.transform.Find("on").gameObject.SetActive(false);
            eraserLockObj.transform.Find("off").gameObject.SetActive(true);
        }else if (batsuLockObj.transform.Find("off").gameObject.activeSelf){
            maruLockObj.transform.Find("on").gameObject.SetActive(false);
            maruLockObj.transform.Find("off").gameObject.SetActive(true);
            
            batsuLockObj.transform.Find("on").gameObject.SetActive(true);
            batsuLockObj.transform.Find("off").gameObject.SetActive(false);
            
            eraserLockObj.transform.Find("on").gameObject.SetActive(false);
            eraserLockObj.transform.Find("off").gameObject.SetActive(true);

            multiTouch.setTool2PushBtn(2);
        }

        soundManager.instance.Play("SE_SELECT");
        batsuPush();
    }
    public void pushLockBtnEraser(){
        if (eraserLockObj.transform.Find("on").gameObject.activeSelf){
            maruLockObj.transform.Find("on").gameObject.SetActive(false);
            maruLockObj.transform.Find("off").gameObject.SetActive(true);

            batsuLockObj.transform.Find("on").gameObject.SetActive(false);
            batsuLockObj.transform.Find("off").gameObject.SetActive(true);
            
            eraserLockObj.transform.Find("on").gameObject.SetActive(false);
            eraserLockObj.transform.Find("off").gameObject.SetActive(true);
        }else if (eraserLockObj.transform.Find("off").gameObject.activeSelf){
            maruLockObj.transform.Find("on").gameObject.SetActive(false);
            maruLockObj.transform.Find("off").gameObject.SetActive(true);

            batsuLockObj.transform.Find("on").gameObject.SetActive(false);
            batsuLockObj.transform.Find("off").gameObject.SetActive(true);
            
            eraserLockObj.transform.Find("on").gameObject.SetActive(true);
            eraserLockObj.transform.Find("off").gameObject.SetActive(false);

            multiTouch.setTool2PushBtn(3);
        }

        soundManager.instance.Play("SE_SELECT");
        eraserPush();
    }
    public void unLockAllBtn() {
        maruLockObj.transform.Find("on").gameObject.SetActive(false);
        batsuLockObj.transform.Find("on").gameObject.SetActive(false);
        eraserLockObj.transform.Find("on").gameObject.SetActive(false);

        maruLockObj.transform.Find("off").gameObject.SetActive(true);
        batsuLockObj.transform.Find("off").gameObject.SetActive(true);
        eraserLockObj.transform.Find("off").gameObject.SetActive(true);

    }

    public void changeLockBtn()
    {
        
        // Re-applies the locked tool through its _Tool2 method, which keeps the lock because it
        // matches. With no lock on, only the SE_DRAG sound plays.
        if (getLockFlag() == 1){
             maruPush_Tool2();
        }else if (getLockFlag() == 2){
            batsuPush_Tool2();
        }else if (getLockFlag() == 3){
        eraserPush_Tool2();
        }else{
            soundManager.instance.Play("SE_DRAG");
        }

        
    }

    public void toolSelectSe() {
        soundManager.instance.Play("SE_SELECT");
    }
}
