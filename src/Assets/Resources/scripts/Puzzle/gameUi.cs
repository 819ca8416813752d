using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class gameUi : MonoBehaviour{
    public Texture maruTexture;   // ボタン用テクスチャ   \/丸
    public Texture batsuTexture;  // ボタン用テクスチャ    ×
    public Texture normalTexture; // ボタン用テクスチャ   通常化
    public Texture used_maruTexture;    // ボタン用使用済みテクスチャー   \/丸
    public Texture used_batsuTexture;   // ボタン用使用済みテクスチャー    ×
    public Texture used_normalTexture;  // ボタン用使用済みテクスチャー   通常化

    public Graphic offGraphic;
    Image changeImage;
    // Start is called before the first frame update
    void Start(){
        // Requires an Image on this same object.
        this.changeImage = this.GetComponent<Image>();
    }

    /// <summary>
    /// Immediate-mode buttons, 50 pixels square, at fixed screen pixels x 20, 90 and 160, y 400.
    /// OnGUI can run several times per frame.
    /// </summary>
    void OnGUI (){
        if (GUI.Button (new Rect(20, 400, 50, 50), maruTexture)) {
        }
        if (GUI.Button (new Rect(90, 400, 50, 50), batsuTexture)) {
        }
        if (GUI.Button (new Rect(160, 400, 50, 50), normalTexture)) {
        }
    }
}
