// Stand-in for the SmartBeat SDK (crash reporting; no registry serves it): breadcrumbs go to the log.
using UnityEngine;

namespace SmartBeat
{
    public static class SmartBeat
    {
        public static void leaveBreadcrumb(string breadcrumb)
        {
            Debug.Log("[SmartBeat] leaveBreadcrumb " + breadcrumb);
        }
    }

    /// <summary>The SDK's scene hook; the crash reporting it starts has no device here.</summary>
    public class SmartBeatBehaviour : MonoBehaviour
    {
        void Awake()
        {
            Debug.Log("[SmartBeat] started");
        }
    }
}
