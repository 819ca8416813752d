/*
 * Lets a debug dropdown pick the puzzle to load: the options come from one of the puzzleLoad
 * lists, and each choice is stored in PlayerPrefs. A choice saves both the picked string and its
 * index, rebuilds the puzzle id from all three stored parts, and saves it through DataManager. It
 * then shows or hides a marker depending on whether the matching problem file exists. Start fills
 * the list and restores the saved index. OnValueChanged is the handler for a user choice.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class debugDropdown : MonoBehaviour{
    public GameObject scriptObj;
    public debugText debugTextObj;
    /// <summary>
    /// Picks the list: 2 for ids, 3 for numA, 4 for numB, and any other value for the full file
    /// name list. The same mapping is repeated in all three methods below.
    /// </summary>
    public int debugNum = 1;
    public Scrollbar Scrollbar;
    /// <summary>
    /// Hidden when the three stored selections name an existing problem file, and shown when they
    /// do not.
    /// </summary>
    public GameObject findBatsu;
    private puzzleLoad puzzleLoad;

    [SerializeField] private Dropdown dropdown = null;
    
    void Start(){
        debugTextObj.GetComponent<debugText>().debug_text = "ドロップボックス";
        debugTextObj.GetComponent<debugText>().debug_text = "パス：" + Application.dataPath;
        // Must be fetched before setDropdownItem runs, because that method reads its lists.
        puzzleLoad = scriptObj.GetComponent<puzzleLoad>();
        setDropdownItem();
    }

    void Update(){
    }

    public void OnInitializePotentialDrag(){
        return;
    }

    public void OnValueChanged(int result){
        string[] array = new string[0];
        string prefKey = String.Empty;
        string prefKeyPos = String.Empty;
        if (debugNum == 2){
            array = puzzleLoad.getFileIdList();
            prefKey = "SAVE_loadPuzzle_id";
            prefKeyPos = "SAVE_loadPuzzle_id_pos";
        }
        else if (debugNum == 3)
        {
            array = puzzleLoad.getFileNumAList();
            prefKey = "SAVE_loadPuzzle_numA";
            prefKeyPos = "SAVE_loadPuzzle_numA_pos";
        }
        else if (debugNum == 4)
        {
            array = puzzleLoad.getFileNumBList();
            prefKey = "SAVE_loadPuzzle_numB";
            prefKeyPos = "SAVE_loadPuzzle_numB_pos";
        }
        else {
            array = puzzleLoad.getFileNameList();
            prefKey = "SAVE_loadPuzzle";
            prefKeyPos = "SAVE_loadPuzzle_pos";
        }

        // The string and the index are stored separately. The string feeds the puzzle id below,
        // while the index restores the dropdown and builds the file path.
        PlayerPrefs.SetString(prefKey, array[result]);

        PlayerPrefs.SetInt(prefKeyPos, result);


        Debug.Log("SAVE_loadPuzzle:"+array[result]);
        var pData = DataManager.getPuzzleData(true);
        // The id is rebuilt from all three stored parts, with defaults for parts never chosen. For
        // example, id "twi", numA "05" and numB "01" give "twi_05_01".
        pData.puzzleId = PlayerPrefs.GetString("SAVE_loadPuzzle_id", "twi");
        pData.puzzleId += "_" + PlayerPrefs.GetString("SAVE_loadPuzzle_numA", "05") ;
        pData.puzzleId += "_" + PlayerPrefs.GetString("SAVE_loadPuzzle_numB", "01");
        DataManager.SaveData<PuzzleData>(pData);

        // The path is built from saved positions, not saved strings, so each index must still fall
        // inside the current list or the array access throws.
        var rootPos1 = PlayerPrefs.GetInt("SAVE_loadPuzzle_id_pos", 0);
        var rootPos2 = PlayerPrefs.GetInt("SAVE_loadPuzzle_numA_pos", 0);
        var rootPos3 = PlayerPrefs.GetInt("SAVE_loadPuzzle_numB_pos", 0);

        string[] allIdList = puzzleLoad.getFileIdList();
        string[] allANumList = puzzleLoad.getFileNumAList();
        string[] allBNumList = puzzleLoad.getFileNumBList();

        // A relative path, resolved against the process working directory, for example
        // Assets/Resources/puzzle/problems/twi_05_01.txt.
        string fileName2 = "Assets/Resources/puzzle/problems/" + allIdList[rootPos1] + "_" + allANumList[rootPos2] + "_" + allBNumList[rootPos3] + ".txt";
        if (System.IO.File.Exists(fileName2) == true)
        {
            findBatsu.gameObject.SetActive(false);
        }
        else
        {
            findBatsu.gameObject.SetActive(true);
        }
    }

    public void setDropdownItem(){
        var array = new string[0];
        if(debugNum == 2){
            array = puzzleLoad.getFileIdList();
        }else if (debugNum == 3){
            array = puzzleLoad.getFileNumAList();
        }else if (debugNum == 4){
            array = puzzleLoad.getFileNumBList();
        }else{
            array = puzzleLoad.getFileNameList();
        }
        // Options are appended without clearing the old ones, so a second call lists every entry
        // twice. Path.GetFileName keeps only the part after the last directory separator.
        foreach (var p in array){
            string fileName = Path.GetFileName(p);

            var opData = new Dropdown.OptionData(){
                text = fileName
            };
            dropdown.options.Add(opData);
        }

        // The position is set only after the options exist, because Dropdown clamps its value to
        // the option range. RefreshShownValue then updates the caption.
        setDropdownPos();
        dropdown.RefreshShownValue();
    }

    public void setDropdownPos()
    {
        var pos = 0;
        if (debugNum == 2)
        {
            pos = PlayerPrefs.GetInt("SAVE_loadPuzzle_id_pos", 0);
        }
        else if (debugNum == 3)
        {
            pos = PlayerPrefs.GetInt("SAVE_loadPuzzle_numA_pos", 0);
        }
        else if (debugNum == 4)
        {
            pos = PlayerPrefs.GetInt("SAVE_loadPuzzle_numB_pos", 0);
        }
        else
        {
            pos = PlayerPrefs.GetInt("SAVE_loadPuzzle_pos", 0);
        }
        
        // Setting a different value raises the dropdown's onValueChanged event, which runs
        // OnValueChanged again if that handler is wired to it.
        dropdown.value = pos;
    }
}
