/*
 * Draws a small preview grid of a puzzle's saved play state from PlayerPrefs. initPreviewManager
 * or updatePreviewManager only store the puzzle id and size type; the work happens in Update on
 * later frames. The first time, loadPreviewObject reads the save through loadData and builds a
 * base sprite plus a circle and a cross tile for every cell. After that, updatePreviewManager
 * makes Update call UpdatePreviewObject, which only toggles the named tiles it built. Each load
 * that finds no save returns false and is retried every frame.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

public class previewManager : MonoBehaviour
{
    DPCommon dpcommon;
    /// <summary>
    /// Prefab holding one child per grid size, loaded in Start.
    /// </summary>
    GameObject previewPrefab;

    private string[] lineData;
    private string[] qTileLeftData;
    private string[] qTileTopData;
    /// <summary>
    /// loadFlag marks that the current request was drawn, updateFlag that a refresh was asked for,
    /// and initFlag that the tiles exist.
    /// </summary>
    private bool loadFlag = false;
    private bool updateFlag = false;
    private bool initFlag = false;

    public string loadPuzzleId = string.Empty;
    private string loadLineData = string.Empty;
    private string loadQTileLeftData = string.Empty;
    private string loadQTileTopData = string.Empty;
    private int loadPuzzleSize = -1;
    private string loadSizeType = string.Empty;

    // Use this for initialization
    void Start () 
	{
        dpcommon = DPCommon.getInstance();
        dpcommon.initialize();

        PuzzleData puzzleData = DataManager.getPuzzleData();

		//プレハブ取得
		previewPrefab = (GameObject)Resources.Load("Common/Prefab/preview");
	}

	/// <summary>
	/// Before the first build, each frame retries loadPreviewObject until save data exists; after
	/// it, only a request from updatePreviewManager causes a refresh.
	/// </summary>
	void Update ()
	{
        //初期化
        if (!initFlag)
        {
            if (loadPuzzleId != string.Empty)
            {
                if (loadPreviewObject(loadPuzzleId, loadSizeType))
                {
                    loadFlag = true;
                    initFlag = true;
                }
            }
            else
            {
                // With no id set, any pending refresh request is dropped.
                updateFlag = false;
            }
        }
        //更新
        else if(initFlag && !loadFlag && updateFlag)
        {
            if (loadPuzzleId != string.Empty)
            {
                // A refresh that fails because the save is missing leaves updateFlag set, so it is
                // tried again next frame.
                if (!loadFlag && UpdatePreviewObject(loadPuzzleId, loadSizeType))
                {
                    loadFlag = true;
                    updateFlag = false;
                }
            }
            else
            {
                updateFlag = false;
            }
        }
    }

    //---------------------
    //初期化
    //--------------------
    public void initPreviewManager(string puzzleId, string sizeType)
    {
        // Does not set updateFlag, so once the tiles exist this alone causes no refresh.
        loadPuzzleId = puzzleId;
        loadSizeType = sizeType;
        loadFlag = false;
    }

    //---------------------
    //更新
    //--------------------
    public void updatePreviewManager(string puzzleId, string sizeType)
    {
        loadPuzzleId = puzzleId;
        loadSizeType = sizeType;
        loadFlag = false;
        updateFlag = true;
    }

    //--------------------------
    //ロード
    //--------------------------
    public bool loadData(string puzzleId)
    {
        // The default null means a missing key yields null; a missing size yields 0, and either
        // makes the load fail.
        loadLineData = PlayerPrefs.GetString("SAVE_PREFIX_PLAYGAME_RECORD" + puzzleId, null);
        loadQTileLeftData = PlayerPrefs.GetString("SAVE_PREFIX_PLAYGAME_QTILE_LEFT" + puzzleId, null);
        loadQTileTopData = PlayerPrefs.GetString("SAVE_PREFIX_PLAYGAME_QTILE_TOP" + puzzleId, null);
        loadPuzzleSize = PlayerPrefs.GetInt("SAVE_PREFIX_PLAYGAME_SIZE" + puzzleId, 0);

        //データがない場合は失敗
        if (loadLineData == null || loadPuzzleSize == 0)
        {
            return false;
        }
        // The record holds one comma-separated string per line; each character of a string is one
        // cell.
        lineData = loadLineData.Split(',');
        // Fields set before a failed check keep their new values even when the method returns
        // false.
        if (loadQTileLeftData == null || loadPuzzleSize == 0)
        {
            return false;
        }
        qTileLeftData = loadQTileLeftData.Split(',');
        if (loadQTileTopData == null || loadPuzzleSize == 0)
        {
            return false;
        }
        qTileTopData = loadQTileTopData.Split(',');

        return true;
    }

    //--------------------
    //プレビューオブジェクト生成
    //-------------------
    public bool loadPreviewObject(string puzzleId, string sizeType)
    {
        // Returns false without creating any object when the save is missing.
        if (!loadData(puzzleId))
        {
            return false;
        }
        GameObject temp_prefab_base = null;
        GameObject temp_prefab_maru = null;
        GameObject temp_prefab_batsu = null;

        string key;

        // Size 5 uses "5_5", 10 uses "10_10", any other size uses "15_15"; sizeType "small" adds
        // "_small", e.g. "10_10_small".
        if (loadPuzzleSize == 5)
        {
            key = "5_5";

            if (sizeType == "small")
            {
                key += "_" + sizeType;
            }

            temp_prefab_base = previewPrefab.gameObject.transform.Find(key).Find("base").gameObject;
            temp_prefab_maru = previewPrefab.gameObject.transform.Find(key).Find("maru").gameObject;
            temp_prefab_batsu = previewPrefab.gameObject.transform.Find(key).Find("batsu").gameObject;
        }
        else if (loadPuzzleSize == 10)
        {
            key = "10_10";

            if (sizeType == "small")
            {
                key += "_" + sizeType;
            }

            temp_prefab_base = previewPrefab.gameObject.transform.Find(key).Find("base").gameObject;
            temp_prefab_maru = previewPrefab.gameObject.transform.Find(key).Find("maru").gameObject;
            temp_prefab_batsu = previewPrefab.gameObject.transform.Find(key).Find("batsu").gameObject;
        }
        else
        {
            key = "15_15";

            if (sizeType == "small")
            {
                key += "_" + sizeType;
            }


            temp_prefab_base = previewPrefab.gameObject.transform.Find(key).Find("base").gameObject;
            temp_prefab_maru = previewPrefab.gameObject.transform.Find(key).Find("maru").gameObject;
            temp_prefab_batsu = previewPrefab.gameObject.transform.Find(key).Find("batsu").gameObject;
        }

        // Cell spacing comes from the circle sprite's bounds and the base offset from the base
        // sprite's bounds.
        float maru_x = temp_prefab_maru.transform.gameObject.GetComponent<SpriteRenderer>().bounds.size.x;
        float maru_y = temp_prefab_maru.transform.gameObject.GetComponent<SpriteRenderer>().bounds.size.y;
        float base_x = temp_prefab_base.transform.gameObject.GetComponent<SpriteRenderer>().bounds.size.x;
        float base_y = temp_prefab_base.transform.gameObject.GetComponent<SpriteRenderer>().bounds.size.y;

        GameObject obj_base = null;
        obj_base = Instantiate(temp_prefab_base);
        obj_base.transform.SetParent(transform, false);
        obj_base.name = "previewBase";
        // Places the base so its top-left sits near the parent origin, nudged by the fixed -0.15
        // and +0.2 offsets.
        obj_base.transform.localPosition = new Vector2((base_x / 2) - 0.15f, (-1 * base_y / 2) + 0.2f);

        GameObject obj_maru = null;
        GameObject obj_batsu = null;

        // lineData needs at least loadPuzzleSize entries, each at least loadPuzzleSize characters
        // long, or the indexing below throws.
        for (int line = 0; line < loadPuzzleSize; line++)
        {
            string col = lineData[line];

            for (int row = 0; row < loadPuzzleSize; row++)
            {
                obj_maru = null;
                obj_batsu = null;

                obj_batsu = Instantiate(temp_prefab_batsu);
                obj_maru = Instantiate(temp_prefab_maru);

                // Names carry column then line, e.g. "previewTile_maru_2_1"; UpdatePreviewObject
                // finds tiles by these exact names.
                obj_batsu.name = "previewTile_batsu_" + row + "_" + line;
                obj_maru.name = "previewTile_maru_" + row + "_" + line;

                obj_batsu.transform.SetParent(transform, false);
                obj_maru.transform.SetParent(transform, false);

                obj_batsu.transform.localPosition = new Vector2((maru_x * row) + (maru_x / 2), (maru_y * line * -1) - (maru_y / 2));
                obj_maru.transform.localPosition = new Vector2((maru_x * row) + (maru_x / 2), (maru_y * line * -1) - (maru_y / 2));

                string type = col.Substring(row, 1);

                // "1" shows the circle; "3" and every other character show the cross.
                if (type == "3")
                {
                    transform.Find(obj_batsu.name).gameObject.SetActive(true);
                    transform.Find(obj_maru.name).gameObject.SetActive(false);
                }
                else if (type == "1")
                {
                    transform.Find(obj_batsu.name).gameObject.SetActive(false);
                    transform.Find(obj_maru.name).gameObject.SetActive(true);
                }
                else
                {
                    transform.Find(obj_batsu.name).gameObject.SetActive(true);
                    transform.Find(obj_maru.name).gameObject.SetActive(false);
                }
            }
        }
        return true;
    }

    //--------------------
    //プレビューオブジェクト更新
    //-------------------
    public bool UpdatePreviewObject(string puzzleId, string sizeType)
    {
        // Reloads the save so the tiles reflect its current contents.
        if (!loadData(puzzleId))
        {
            return false;
        }

        //オブジェクト初期化
        GameObject obj_batsu = null;
        GameObject obj_maru = null;

        for (int line = 0; line < loadPuzzleSize; line++)
        {
            string col = lineData[line];

            for (int row = 0; row < loadPuzzleSize; row++)
            {

                // Cells without both named tiles are skipped, so a size larger than the built grid
                // changes nothing for the extra cells.
                if (transform.Find("previewTile_batsu_" + row + "_" + line) != null && transform.Find("previewTile_maru_" + row + "_" + line) != null)
                {
                    obj_batsu = transform.Find("previewTile_batsu_" + row + "_" + line).gameObject;
                    obj_maru = transform.Find("previewTile_maru_" + row + "_" + line).gameObject;

                    string type = col.Substring(row, 1);
                    if (type == "3")
                    {

                        transform.Find(obj_batsu.name).gameObject.SetActive(true);
                        transform.Find(obj_maru.name).gameObject.SetActive(false);
                    }
                    else if (type == "1")
                    {

                        transform.Find(obj_batsu.name).gameObject.SetActive(false);
                        transform.Find(obj_maru.name).gameObject.SetActive(true);
                    }
                    else
                    {
                        transform.Find(obj_batsu.name).gameObject.SetActive(true);
                        transform.Find(obj_maru.name).gameObject.SetActive(false);
                    }
                }
            }
        }

        // Returns true once the data loaded, even if no tile was found to update.
        return true;
    }
}
