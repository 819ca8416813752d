// Stand-in for Unity: input as the host delivers it, one event a frame (a key, or a finger going
// down, moving or up). The mouse and the first touch are the same finger, as on a phone.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None, Backspace, Return, Escape, Space, Mouse0 }
    /// <summary>
    /// Only position exists here, whereas Unity's Touch also has phase, fingerId, deltaPosition and
    /// more.
    /// </summary>
    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        enum Kind { Key, Down, Move, Up }
        struct Event { public Kind kind; public KeyCode key; public Vector2 position; }

        static readonly Queue<Event> pending = new Queue<Event>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly List<KeyCode> releaseNext = new List<KeyCode>();
        static Vector2 pointer;

        public static Vector3 mousePosition { get { return pointer; } }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        /// <summary>
        /// Only button 0 can be pressed in this stub, so any other button gives false, whereas
        /// Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down.Contains(KeyCode.Mouse0); }
        public static bool GetMouseButton(int button) { return button == 0 && held.Contains(KeyCode.Mouse0); }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up.Contains(KeyCode.Mouse0); }
        public static int touchCount { get { return held.Contains(KeyCode.Mouse0) || up.Contains(KeyCode.Mouse0) ? 1 : 0; } }
        public static Touch GetTouch(int index)
        {
            if (index >= touchCount) throw new System.ArgumentException("Index out of bounds.");
            return new Touch { position = pointer };
        }

        /// <summary>Queues a key pressed for one frame.</summary>
        public static void SimulateKey(KeyCode key) { pending.Enqueue(new Event { kind = Kind.Key, key = key }); }
        /// <summary>Queues a finger (mouse button 0) going down, moving, or going up at a screen point.</summary>
        public static void SimulatePointerDown(Vector2 position) { pending.Enqueue(new Event { kind = Kind.Down, position = position }); }
        public static void SimulatePointerMove(Vector2 position) { pending.Enqueue(new Event { kind = Kind.Move, position = position }); }
        public static void SimulatePointerUp(Vector2 position) { pending.Enqueue(new Event { kind = Kind.Up, position = position }); }
        public static bool HasPendingInput { get { return pending.Count > 0; } }

        /// <summary>
        /// One queued event is applied per frame, and a simulated key stays held for just that
        /// frame.
        /// </summary>
        internal static void BeginFrame()
        {
            foreach (KeyCode k in releaseNext) { held.Remove(k); up.Add(k); }
            releaseNext.Clear();
            if (pending.Count == 0) return;
            Event e = pending.Dequeue();
            switch (e.kind)
            {
                case Kind.Key:
                    down.Add(e.key); held.Add(e.key); releaseNext.Add(e.key);
                    break;
                case Kind.Down:
                    pointer = e.position;
                    down.Add(KeyCode.Mouse0); held.Add(KeyCode.Mouse0);
                    break;
                case Kind.Move:
                    pointer = e.position;
                    break;
                case Kind.Up:
                    pointer = e.position;
                    held.Remove(KeyCode.Mouse0); up.Add(KeyCode.Mouse0);
                    break;
            }
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }

        internal static void Reset()
        {
            pending.Clear(); down.Clear(); held.Clear(); up.Clear(); releaseNext.Clear();
        }
    }
}
