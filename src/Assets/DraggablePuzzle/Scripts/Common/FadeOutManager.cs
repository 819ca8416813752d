using UnityEngine;
using UnityEngine.UI;

public class FadeOutManager : MonoBehaviour {

    // フェードアウトに掛かる時間
    public float duration = 0.0f;

    // 逆再生フラグ用(透明⇒アウト)
    public bool reverseFlag = false;

    public string sceneName = string.Empty;

    // フェードアウトに使うパネル
    Image panel;

    void Start()
    {
        // Needs an Image on the same GameObject; otherwise panel stays null.
        panel = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
    }
}
