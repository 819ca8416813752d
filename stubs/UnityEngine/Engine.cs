// Stand-in for Unity: the host side of the engine stand-in. The player (and the tests) drive the
// game through this class: it holds the scene's objects, runs frames (Awake/Start/Update,
// coroutines, Invoke, deferred Destroy), loads scenes through the player's scene table and quits.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The frame loop keeps the root objects, the awoken behaviours, the running coroutines, the
    /// pending Invoke calls and a destroy queue, and Step walks them in a fixed order. Destroy and
    /// LoadScene calls made during a frame take effect at its end. Time comes from frames: each
    /// Step passes the new FrameCount to Time.Advance, and Run turns seconds into a count of 1/60 s
    /// frames, at least one.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        static string pendingScene;
        static bool quitDone;

        /// <summary>Builds a scene's objects; returns false when the scene table has no entry.</summary>
        public static Func<string, bool> SceneBuilder;
        /// <summary>Adds the project components a prefab carries (the player's prefab table).</summary>
        public static Action<string, GameObject> PrefabBuilder;

        public static int FrameCount { get; private set; }
        public static string ActiveScene { get; private set; } = "";
        public static bool QuitRequested { get; internal set; }

        sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
        }

        // ---- objects and scenes ----

        internal static void AddRoot(GameObject go)
        {
            if (!roots.Contains(go)) roots.Add(go);
        }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

        public static IEnumerable<GameObject> Roots { get { return roots.ToArray(); } }

        internal static IEnumerable<GameObject> AllObjects()
        {
            foreach (GameObject root in roots.ToArray())
                foreach (Transform t in root.transform.Subtree()) yield return t.gameObject;
        }

        internal static GameObject Find(string name)
        {
            // A path with slashes is walked from a root through active children, and every missing
            // level is created as a new object, where Unity's GameObject.Find returns null
            // instead.
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split('/');
                GameObject root = roots.FirstOrDefault(g => g.name == parts[0] && g.activeSelf)
                    ?? new GameObject(parts[0]);
                Transform t = root.transform;
                for (int i = 1; i < parts.Length; i++)
                {
                    Transform next = t.children.FirstOrDefault(c => c.name == parts[i] && c.gameObject.activeSelf);
                    t = next ?? new GameObject(parts[i], t, false).transform;
                }
                return t.gameObject;
            }
            // A plain name that matches no active object also yields a new empty GameObject here,
            // where Unity returns null.
            foreach (GameObject go in AllObjects())
                if (go.name == name && go.activeInHierarchy) return go;
            return new GameObject(name);
        }

        public static void LoadScene(string sceneName) { pendingScene = sceneName; }

        static void DoLoadScene(string sceneName)
        {
            foreach (GameObject root in roots.ToArray())
                if (!root.keepOnLoad) DestroyNow(root);
            ActiveScene = sceneName;
            Debug.Log("[Scene] " + sceneName);
            if (SceneBuilder == null || !SceneBuilder(sceneName))
                Debug.Log("[Scene] " + sceneName + " has no entry in the scene table: an empty scene is loaded");
        }

        /// <summary>Starts the game: loads the first scene at once.</summary>
        public static void Boot(string sceneName)
        {
            DoLoadScene(sceneName);
        }

        // ---- lifecycle ----

        internal static void OnComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy) Wake(mb);
        }

        /// <summary>Runs a change to the hierarchy (SetActive, SetParent), then wakes or disables the objects
        /// under go whose activeInHierarchy it turned on or off.</summary>
        internal static void ChangeHierarchy(GameObject go, Action change)
        {
            List<GameObject> subtree = go.transform.Subtree().Select(t => t.gameObject).ToList();
            List<bool> before = subtree.Select(g => g.activeInHierarchy).ToList();
            change();
            for (int i = 0; i < subtree.Count; i++)
            {
                bool now = subtree[i].activeInHierarchy;
                if (now && !before[i]) OnBecameActive(subtree[i]);
                else if (!now && before[i]) OnBecameInactive(subtree[i]);
            }
        }

        static void OnBecameActive(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    if (!mb.awoken) Wake(mb);
                    else if (mb.enabled) Call(mb, "OnEnable");
                }
        }

        static void OnBecameInactive(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && mb.enabled && !mb.destroyed)
                {
                    Call(mb, "OnDisable");
                    StopAllCoroutines(mb);
                }
        }

        static void Wake(MonoBehaviour mb)
        {
            mb.awoken = true;
            behaviours.Add(mb);
            Call(mb, "Awake");
            if (mb.enabled && !mb.destroyed) Call(mb, "OnEnable");
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            string key = type.FullName + ":" + name + ":" + parameterCount;
            if (methodCache.TryGetValue(key, out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount);
            methodCache[key] = found;
            return found;
        }

        /// <summary>Calls a message method (Awake, Update, ...) if the behaviour has it; an escaping exception is logged.</summary>
        internal static object Call(MonoBehaviour mb, string method)
        {
            MethodInfo m = FindMethod(mb.GetType(), method, 0);
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        // ---- frames ----

        /// <summary>Runs one frame: Start, Update, Invoke, coroutines, LateUpdate, deferred Destroy, scene load.</summary>
        public static void Step()
        {
            Input.BeginFrame();
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.destroyed || mb.started || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                if (Call(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) Call(mb, "Update");
            RunInvocations();
            RunCoroutines();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
            Input.EndFrame();
            RunDestroyQueue();
            behaviours.RemoveAll(b => b.destroyed);
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                DoLoadScene(scene);
            }
            FrameCount++;
            Time.Advance(FrameCount);
        }

        /// <summary>Runs frames for the given game time (60 frames a second).</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        /// <summary>Quits as the host does: OnApplicationQuit on every behaviour, then PlayerPrefs are saved.</summary>
        public static void Quit()
        {
            if (quitDone) return;
            quitDone = true;
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed) Call(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        /// <summary>Destroys every object and forgets all engine state (for tests that start the game anew).</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToArray()) DestroyNow(root);
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invocations.Clear();
            destroyQueue.Clear();
            pendingScene = null;
            ActiveScene = "";
            QuitRequested = false;
            quitDone = false;
            FrameCount = 0;
            Time.Advance(0);
            Input.Reset();
            Resources.Reset();
            PlayerPrefs.Reload();
            Application.ResetHandlers();
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            Coroutine c = new Coroutine { routine = routine, owner = owner };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.waitingFor = null;
            c.resumeTime = 0f;
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more) { c.finished = true; return; }
            object current = c.routine.Current;
            // Any other yielded value, null included, resumes the coroutine on the next frame,
            // unlike Unity's WaitForEndOfFrame, which resumes at the end of the same frame.
            if (current is WaitForSeconds wait) c.resumeTime = Time.time + wait.seconds;
            else if (current is Coroutine || current is AsyncOperation) c.waitingFor = current;
            else if (current is IEnumerator nested) c.waitingFor = StartCoroutine(c.owner, nested);
            c.lastFrame = FrameCount;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.finished || c.lastFrame == FrameCount) continue;
                if (c.owner.destroyed) { c.finished = true; continue; }
                if (c.waitingFor is Coroutine other && !other.finished) continue;
                if (c.waitingFor is AsyncOperation op && !op.isDone) continue;
                if (Time.time + 0.0001f < c.resumeTime) continue;
                Advance(c);
            }
            coroutines.RemoveAll(c => c.finished);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines) if (ReferenceEquals(c.owner, owner)) c.finished = true;
        }

        // ---- Invoke ----

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invocations.Add(new Invocation { owner = owner, method = method, due = Time.time + delay });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invocations.RemoveAll(inv => ReferenceEquals(inv.owner, owner) && inv.method == method);
        }

        static void RunInvocations()
        {
            foreach (Invocation inv in invocations.ToArray())
            {
                if (inv.owner.destroyed) { invocations.Remove(inv); continue; }
                if (Time.time + 0.0001f < inv.due) continue;
                invocations.Remove(inv);
                if (FindMethod(inv.owner.GetType(), inv.method, 0) == null)
                    Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
                else
                    Call(inv.owner, inv.method);
            }
        }

        // ---- Destroy ----

        internal static void ScheduleDestroy(Object obj)
        {
            destroyQueue.Add(obj);
        }

        static void RunDestroyQueue()
        {
            Object[] due = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (Object obj in due)
                if (!obj.destroyed) DestroyNow(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in go.components.ToArray()) DestroyComponent(c, active);
                if (go.transform.parentRef != null) go.transform.parentRef.children.Remove(go.transform);
                else roots.Remove(go);
                go.destroyed = true;
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
            {
                if (active && mb.enabled) Call(mb, "OnDisable");
                Call(mb, "OnDestroy");
                StopAllCoroutines(mb);
                invocations.RemoveAll(i => ReferenceEquals(i.owner, mb));
            }
            c.destroyed = true;
        }
    }
}
