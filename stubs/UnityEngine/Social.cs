// Stand-in for Unity's Social API (Game Center / Google Play Games: a sign-in service, not rebuilt).
// No player is signed in here: each request is written to the log and answered as failed.
using System;

namespace UnityEngine
{
    public static class Social
    {
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("[Social] ReportProgress " + achievementID + " " + progress);
            callback(false);
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("[Social] ShowAchievementsUI");
        }
    }
}
