/*
 * Debug toggle that switches tileManager's automatic batsu flag on and off.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class debugtoggle : MonoBehaviour
{
    public GameObject scriptObj;
    public debugText debugTextObj;

    puzzleLoad puzzleLoad;
    tileManager tileManager;
    [SerializeField]
    private Toggle Toggle = null;

    void Start()
    {
        puzzleLoad = scriptObj.GetComponent<puzzleLoad>();
        // The tileManager must be cached here before the first toggle event fires.
        tileManager = scriptObj.GetComponent<tileManager>();
    }

    //
    // 引数 : value => チェックを入れたらtrue
    //        チェックを外したらfalse
    // 戻り値 : void
    //

    public void OnValueChanged(bool value)
    {
        Debug.Log("debugtoggle!! value:" + value);

        // Writes straight through with no check, so the flag always mirrors the toggle.
        this.tileManager.autoBatsuFlag = value;
    }

}
