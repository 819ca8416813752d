/*
 * Copies debug_text into this object's Text label every frame.
 */
using UnityEngine;
using UnityEngine.UI;

// デバッグ用のテキスト表示(debug_textに入れた文字列をラベルに出す)
public class debugText : MonoBehaviour
{
    public string debug_text;

    void Update()
    {
        GetComponent<Text>().text = debug_text;
    }
}
