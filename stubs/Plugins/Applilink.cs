// Stand-ins for the Applilink ad SDK (ads: not rebuilt). Each writes what it is asked to the log.
// No ad can be shown here: an interstitial is answered at once with "ClosedWithError", sent to the
// named object's method as the SDK does through UnitySendMessage; no banner ever loads.
using UnityEngine;

public class UnityApplilinkListener : MonoBehaviour
{
    public string adName;
}

public static class UnityApplilinkPlugin
{
    public enum AdVerticalAlign { TOP, CENTER, Bottom }

    public static void OpenRecommendInterstitial(string location, string gameObjectName, string functionName)
    {
        Debug.Log("[Applilink] OpenRecommendInterstitial " + location);
        ClosedWithError(gameObjectName, functionName);
    }

    public static void OpenRecommendInterstitial(string location, int posX, int posY, int length, AdVerticalAlign valign, string gameObjectName, string functionName)
    {
        Debug.Log("[Applilink] OpenRecommendInterstitial " + location + " at " + posX + "," + posY + " " + length + " " + valign);
        ClosedWithError(gameObjectName, functionName);
    }

    /// <summary>The SDK's answer when no ad could be shown, to the object and method the caller named.</summary>
    static void ClosedWithError(string gameObjectName, string functionName)
    {
        Debug.Log("[Applilink] no ad: " + gameObjectName + "." + functionName + "(\"ClosedWithError\")");
        GameObject.Find(gameObjectName).SendMessage(functionName, "ClosedWithError");
    }

    /// <summary>No interstitial stays open (each is answered at once), so there is nothing to close.</summary>
    public static void CloseRecommendInterstitial()
    {
    }

    public static void SetRecommendAdAreaVisible(int visible)
    {
        Debug.Log("[Applilink] SetRecommendAdAreaVisible " + visible);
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
    public void setActiveState(bool state) { Debug.Log("[Applilink] banner " + (state ? "shown" : "hidden")); }

    /// <summary>No banner is ever loaded here.</summary>
    public bool isBannerInitialized() { return false; }
}
