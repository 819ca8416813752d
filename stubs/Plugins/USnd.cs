// Stand-in for the USnd sound library: there is no sound device here, so it keeps what plays, what
// is paused and the volumes, and writes each change to the log.
using System.Collections.Generic;
using UnityEngine;

namespace USnd
{
    public class AudioManager : MonoBehaviour
    {
        static readonly HashSet<string> playing = new HashSet<string>();
        static readonly HashSet<string> paused = new HashSet<string>();
        static readonly Dictionary<string, float> volumes = new Dictionary<string, float>();

        /// <summary>A looping label plays until it is stopped; a one-shot ends at once.</summary>
        public static int Play(string labelName, float delay = -1, bool loop = false)
        {
            if (string.IsNullOrEmpty(labelName)) return -1;
            Debug.Log("[USnd] Play " + labelName + (loop ? " (loop)" : ""));
            if (loop) playing.Add(labelName);
            return labelName.GetHashCode() & 0x7fffffff;
        }

        public static void Stop(string labelName, float fadeTime = -1)
        {
            if (!playing.Remove(labelName)) return;
            paused.Remove(labelName);
            Debug.Log("[USnd] Stop " + labelName + (fadeTime > 0 ? " (fade " + fadeTime + " s)" : ""));
        }

        public static void StopAll()
        {
            playing.Clear();
            paused.Clear();
            Debug.Log("[USnd] StopAll");
        }

        public static void Pause(string labelName)
        {
            if (playing.Contains(labelName) && paused.Add(labelName)) Debug.Log("[USnd] Pause " + labelName);
        }

        public static void Resume(string labelName)
        {
            if (paused.Remove(labelName)) Debug.Log("[USnd] Resume " + labelName);
        }

        public static void SetVolume(string category, float volume)
        {
            volumes[category] = volume;
            Debug.Log("[USnd] Volume " + category + " " + volume);
        }

        public static float GetVolume(string category) { return volumes.TryGetValue(category, out float v) ? v : 1f; }
    }
}
