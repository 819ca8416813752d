// Stand-ins for the Applilink ad SDK (ads: not rebuilt). Each writes what it is asked to the log;
// no ad is ever shown, so the SDK never answers.
using UnityEngine;

public class UnityApplilinkListener : MonoBehaviour
{
    public string adName;
}

public static class UnityApplilinkPlugin
{
    public enum AdVerticalAlign { TOP, CENTER, Bottom }

    static bool open;

    public static void OpenRecommendInterstitial(string location, string gameObjectName, string functionName)
    {
        Debug.Log("[Applilink] OpenRecommendInterstitial " + location);
        open = true;
    }

    public static void OpenRecommendInterstitial(string location, int posX, int posY, int length, AdVerticalAlign valign, string gameObjectName, string functionName)
    {
        Debug.Log("[Applilink] OpenRecommendInterstitial " + location + " at " + posX + "," + posY + " " + length + " " + valign);
        open = true;
    }

    public static void CloseRecommendInterstitial()
    {
        if (!open) return;
        Debug.Log("[Applilink] CloseRecommendInterstitial");
        open = false;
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
