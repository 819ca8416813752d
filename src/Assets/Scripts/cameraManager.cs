/*
 * Fits an orthographic camera to the device screen and provides zoom controls. At Awake,
 * adjustCamera derives the screen aspect, sets the viewport rect and sets orthographicSize so that
 * a fixed world width spans the screen horizontally. Pinch and step zoom change orthographicSize
 * later, always clamped to 0.1–20.
 */
using UnityEngine;
using UnityEngine.UI;

public class cameraManager : MonoBehaviour
{
    public GameObject cameraObj;
    public Text localizeText;

    private Camera cameraComponent;
    private int lastScreenWidth = 0;
    private int lastScreenHeight = 0;
    private float lastAspect = 0;
    private float lastWidth = 0;
    private float zoomSpeed = 0.005f;
    private float aspectHorizontal = 750;
    private float aspectVertical = 1334;
    private float width = 14.61746f;  //全画面縦横比カメラに映す横の広さ
    // Start is called before the first frame update
    void Start()
    {
        localizeText.text = textManager.Get(textManager.KEY.TEST_STR1);
    }

    private void Awake()
    {
        cameraComponent = cameraObj.GetComponent<Camera>();

        adjustCamera();
    }

    private void adjustCamera()
    {
        float aspect = (float)Screen.width / (float)Screen.height;
        // Half-height so the full width fits, e.g. a 750x1334 screen gives aspect ≈0.562 and size
        // ≈14.617/0.562/2 ≈13.0.
        float size = width / aspect / 2f;
        AdjustCameraViewPort(aspect);
        AdjustCameraSize(size);
    }

    // ビューポートを調整
    private void AdjustCameraViewPort(float aspect)
    {
        if (cameraComponent == null)
        {
            return;
        }
        cameraComponent.rect = GetViewPortRect(aspect);
    }

    // 指定の比率が出るビューポートを計算
    private Rect GetViewPortRect(float aspect)
    {
        float screenWidth = Screen.width;
        float screenHeight = Screen.height;
        float targetAspect = aspect;
        float screenAspect = screenWidth / screenHeight;

        // Letterboxing applies only when the passed aspect differs from the screen's, e.g. a
        // 1000x1000 screen with target 0.5 gives widthRate 0.5 and Rect(0.25, 0, 0.5, 1).
        if (Mathf.Abs(screenAspect - targetAspect) > 0.0001f)
        {
            if (screenAspect < targetAspect)
            {
                float heightRate = ((screenHeight - screenWidth / targetAspect) / screenHeight);
                return new Rect(0f, heightRate * 0.5f, 1f, 1f - heightRate);
            }
            else {
                float widthRate = ((screenWidth - screenHeight * targetAspect) / screenWidth);
                return new Rect(widthRate * 0.5f, 0, 1f - widthRate, 1f);
            }
        }
        else
        {
            return new Rect(0, 0, 1, 1);
        }
    }

    // 正方形が収まる範囲を指定
    private void AdjustCameraSize(float size)
    {
        if (cameraComponent == null)
        {
            return;
        }
        // Perspective cameras are left unchanged because orthographicSize has no effect on them.
        if (cameraComponent.orthographic == false)
        {
            return;
        }
        cameraComponent.orthographicSize = size;
    }

    public float CameraAspect
    {
        // Fixed design ratio 750/1334 ≈0.562, independent of the actual screen.
        get { return aspectHorizontal / aspectVertical; }
    }

    public float CameraWidth
    {
        get { return width; }
    }

    public void pinchCamera(Vector3 Pos0, Vector3 PosOld0, Vector3 Pos1, Vector3 PosOld1)
    {
        float distance = Vector2.Distance(Pos0, Pos1);
        float distanceOld = Vector2.Distance(PosOld0, PosOld1);


        // Fingers spreading apart give a negative amount, shrinking the size and zooming in, e.g.
        // 100→200 pixels gives −0.5.
        float zoomAmount = distanceOld - distance;
        cameraObj.GetComponent<Camera>().orthographicSize += zoomAmount * zoomSpeed;
        cameraObj.GetComponent<Camera>().orthographicSize = Mathf.Clamp(cameraObj.GetComponent<Camera>().orthographicSize, 0.1f, 20);
    }

    public void kakudaiCamera()
    {
        cameraObj.GetComponent<Camera>().orthographicSize--;
        cameraObj.GetComponent<Camera>().orthographicSize = Mathf.Clamp(cameraObj.GetComponent<Camera>().orthographicSize, 0.1f, 20);
    }

    public void syukusyouCamera()
    {
        cameraObj.GetComponent<Camera>().orthographicSize++;
        cameraObj.GetComponent<Camera>().orthographicSize = Mathf.Clamp(cameraObj.GetComponent<Camera>().orthographicSize, 0.1f, 20);
    }
}
