// Stand-ins for the Applilink ad SDK (ads: not rebuilt). Each writes what it is asked to the log;
// the SDK's answer (SendMessage to the caller's object with "opened", "closed", ...) comes from the
// player or a test through UnityApplilinkPlugin.Answer.
using UnityEngine;

public class UnityApplilinkListener : MonoBehaviour
{
    public string adName;
}

public static class UnityApplilinkPlugin
{
    public enum AdVerticalAlign { TOP, CENTER, Bottom }

    static string answerObject;
    static string answerFunction;

    public static void OpenRecommendInterstitial(string location, string gameObjectName, string functionName)
    {
        Debug.Log("[Applilink] OpenRecommendInterstitial " + location);
        answerObject = gameObjectName;
        answerFunction = functionName;
    }

    public static void OpenRecommendInterstitial(string location, int posX, int posY, int length, AdVerticalAlign valign, string gameObjectName, string functionName)
    {
        Debug.Log("[Applilink] OpenRecommendInterstitial " + location + " at " + posX + "," + posY + " " + length + " " + valign);
        answerObject = gameObjectName;
        answerFunction = functionName;
    }

    public static void CloseRecommendInterstitial()
    {
        if (answerObject == null) return;
        Debug.Log("[Applilink] CloseRecommendInterstitial");
        answerObject = null;
    }

    public static void SetRecommendAdAreaVisible(int visible)
    {
        Debug.Log("[Applilink] SetRecommendAdAreaVisible " + visible);
    }

    /// <summary>The SDK's answer to the last open request ("opened", "closed", "ClosedWithError", ...).</summary>
    public static void Answer(string result)
    {
        if (answerObject != null) GameObject.Find(answerObject).SendMessage(answerFunction, result);
    }
}

public class IchioshiButton : MonoBehaviour
{
    public GameObject btnObj;

    public void OnOsusumeButtonClicked()
    {
        Debug.Log("[Applilink] recommended app (ichioshi) opened");
    }
}

public class IchioshiBanner : MonoBehaviour
{
    bool active;

    public void setActiveState(bool state) { active = state; }

    /// <summary>No banner is ever loaded here.</summary>
    public bool isBannerInitialized() { return false; }
}
