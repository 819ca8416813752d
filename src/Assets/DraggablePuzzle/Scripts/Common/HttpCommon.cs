/*
 * Fetches news text with an HTTP GET and hands the result to caller callbacks. GetNewsInfo builds
 * the URL with the lang query value and starts the GetText coroutine on this component. The
 * coroutine waits for the response and then calls exactly one callback: the error callback with
 * the error text, or the done callback with the body. Either callback may be null and is then
 * skipped. Awake keeps a single instance, reachable through the static field, across scene loads.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

// APIを使って、GET通信を行うときに使用する。
public class HttpCommon : MonoBehaviour {

    public delegate void OnRequestDone(string resultTxt); //結果表示
    public delegate void OnRequestError(string errorMessage); //エラー表示

    [SerializeField]
    public static HttpCommon instance;

    /// <summary>
    /// The first instance becomes the static instance; any later one destroys its own GameObject.
    /// </summary>
    void Awake()
    {
        // シーン遷移しても破棄しないObjectの生成
        if (instance != null)
        {
            Destroy(this.gameObject);
        }
        else if (instance == null)
        {
            instance = this;
        }
        DontDestroyOnLoad(this.gameObject);
    }

	// Use this for initialization
	void Start () {
        
    }

    // ニュース情報を取得するAPIへの接続をここに実装。
    // 言語を指定できるようにしておく。
    public void GetNewsInfo( string lang = "JA",  OnRequestDone onRequestDoneCallback = null, OnRequestError onRequestErrorCallback = null)
    {
        // ニュース情報取得用のURL
        string url = "https://news.example/aww/web/news/list.php?lang=" + lang;
        StartCoroutine(GetText(url, onRequestDoneCallback, onRequestErrorCallback));
    }

    IEnumerator GetText(string url, OnRequestDone onRequestDoneCallback = null, OnRequestError onRequestErrorCallback = null)
    {
        //使用後は自動破棄してくれる、らしい
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.Send();

            if (www.isNetworkError || www.isHttpError)
            {
                if (onRequestErrorCallback != null)
                {
                    onRequestErrorCallback(www.error);
                }
            }
            else
            {
                if (onRequestDoneCallback != null)
                {
                    onRequestDoneCallback(www.downloadHandler.text);
                }

            }
        }
    }
}
