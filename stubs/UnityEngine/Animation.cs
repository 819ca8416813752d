// Stand-in for Unity: animations do not render here; Animator and PlayableDirector keep the state
// they are given, and their clock rises by one per second after Play.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    public class Animator : Behaviour
    {
        readonly System.Collections.Generic.Dictionary<string, object> parameters = new System.Collections.Generic.Dictionary<string, object>();
        string state = "";
        float playTime;

        public void Play(string stateName) { Play(stateName, 0, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            playTime = Time.time - normalizedTime;
        }
        /// <summary>
        /// Update does nothing here, unlike Unity's Animator.Update, which advances the animator by
        /// deltaTime.
        /// </summary>
        public void Update(float deltaTime) { }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) ? (int)v : 0; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // Here normalizedTime is seconds since Play, not Unity's fraction of the state's
            // length.
            return new AnimatorStateInfo { normalizedTime = Time.time - playTime };
        }
    }
}
