// The host's part: what a user does to the running game (taps, keys, controls), and what the
// screen shows. The player reads these as commands; the tests call them directly.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The error for a command the host cannot carry out: an unknown word, a missing or unparsable
    /// argument, a path that finds nothing, or an object that is off the screen.
    /// </summary>
    public class HostException : Exception
    {
        public HostException(string message) : base(message) { }
    }

    public class Host
    {
        public const string FirstScene = "Prepare";

        /// <summary>Loads the first scene and runs its first second.</summary>
        public static Host Start()
        {
            Engine.SceneBuilder = Scenes.Build;
            Engine.PrefabBuilder = Scenes.BuildPrefab;
            Engine.Boot(FirstScene);
            Engine.Run(1f);
            return new Host();
        }

        public void Execute(string line)
        {
            // Runs of spaces count as one separator, so no argument can hold a space. A blank line
            // leaves w empty, and w[0] then throws IndexOutOfRangeException rather than a
            // HostException.
            string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string arg = w.Length > 1 ? w[1] : null;
            switch (w[0])
            {
                case "click": Click(Need(arg)); break;
                case "tap": Tap(Need(arg)); break;
                case "drag": Drag(Need(arg), Need(w.Length > 2 ? w[2] : null)); break;
                case "flick": Flick(Need(arg), Need(w.Length > 2 ? w[2] : null)); break;
                case "key": Key(Need(arg)); break;
                case "slider": Slider(Need(arg), (float)Number(w.Length > 2 ? w[2] : null, NumberStyles.Float)); break;
                case "dropdown": Dropdown(Need(arg), (int)Number(w.Length > 2 ? w[2] : null, NumberStyles.Integer)); break;
                // Any third word other than exactly "on", including "off" or a misspelling, sets
                // the toggle off.
                case "toggle": Toggle(Need(arg), Need(w.Length > 2 ? w[2] : null) == "on"); break;
                // wait, show and quit return here, so they skip the extra frame and second that
                // the input commands get below.
                case "wait": Wait((float)Number(arg, NumberStyles.Float)); return;
                case "show": Console.Write(Show(arg)); return;
                case "quit": Quit(); return;
                default: throw new HostException("unknown command: " + w[0]);
            }
            // The command's own frame, then one second.
            Engine.Step();
            // Wait also steps until the simulated input queue is empty, so the next command starts
            // with nothing left pending.
            Wait(1f);
        }

        static string Need(string arg)
        {
            if (arg == null) throw new HostException("missing argument");
            return arg;
        }

        static double Number(string arg, NumberStyles style)
        {
            // The decimal separator follows the machine's current culture.
            if (!double.TryParse(Need(arg), style, CultureInfo.CurrentCulture, out double value)) throw new HostException("not a number: " + arg);
            return value;
        }

        // ---- finding what the user points at ----

        /// <summary>A Transform path from a root object, or a name anywhere in the scene (active objects first).
        /// A name may end in [N]: the N-th child of that name (from 1), as in a list of cloned items; alone, the
        /// N-th object of that name on the screen, in the order Show lists them.</summary>
        public static GameObject Resolve(string path)
        {
            string[] parts = path.Split('/');
            // Roots of the same name are tried active ones first. If a path fails under one root,
            // the next root of that name is tried.
            foreach (GameObject root in Engine.Roots.OrderBy(g => g.activeSelf ? 0 : 1))
            {
                if (root.name != parts[0]) continue;
                Transform t = root.transform;
                for (int i = 1; i < parts.Length && t != null; i++)
                {
                    int n = Indexed(parts[i], out string name);
                    // With [N], N counts every child of that name, active or not. Without it, the
                    // first active child wins, else the first inactive one.
                    if (n > 0)
                        t = Children(t).Where(c => c.name == name).ElementAtOrDefault(n - 1);
                    else
                        t = Children(t).Where(c => c.name == name).OrderBy(c => c.gameObject.activeSelf ? 0 : 1).FirstOrDefault();
                }
                if (t != null) return t.gameObject;
            }
            // Only a single-part path falls back to a search of the whole scene. A longer path
            // that fails throws.
            if (parts.Length == 1)
            {
                int n = Indexed(path, out string name);
                List<GameObject> all = Engine.Roots.SelectMany(r => Subtree(r.transform)).Select(t => t.gameObject).Where(g => g.name == name).ToList();
                // With [N], only objects active in the hierarchy are counted, depth-first from
                // each root in Engine.Roots order. Without it, an inactive match may be returned,
                // which ResolveActive then refuses.
                GameObject found = n > 0 ? all.Where(g => g.activeInHierarchy).ElementAtOrDefault(n - 1)
                    : all.FirstOrDefault(g => g.activeInHierarchy) ?? all.FirstOrDefault();
                if (found != null) return found;
            }
            throw new HostException("nothing at " + path);
        }

        /// <summary>The N of a name ending in [N] (0 when it has none), and the name without it.</summary>
        static int Indexed(string part, out string name)
        {
            // "item[3]" gives 3 and "item". "[3]" or "a[x]" keep the whole text as the name.
            // "a[0]" strips the suffix but returns 0, so it behaves like "a".
            int open = part.EndsWith("]") ? part.LastIndexOf('[') : -1;
            if (open > 0 && int.TryParse(part.Substring(open + 1, part.Length - open - 2), out int n))
            {
                name = part.Substring(0, open);
                return n;
            }
            name = part;
            return 0;
        }

        static IEnumerable<Transform> Children(Transform t)
        {
            foreach (Transform c in t) yield return c;
        }

        /// <summary>
        /// Parent before children, the same order in which Describe prints them.
        /// </summary>
        static IEnumerable<Transform> Subtree(Transform t)
        {
            yield return t;
            foreach (Transform c in t)
                foreach (Transform d in Subtree(c)) yield return d;
        }

        static GameObject ResolveActive(string path)
        {
            GameObject go = Resolve(path);
            if (!go.activeInHierarchy) throw new HostException(path + " is not on the screen");
            return go;
        }

        /// <summary>Where the object is on the screen, in pixels.</summary>
        public static Vector2 ScreenPoint(GameObject go)
        {
            // The depth the camera returns is dropped in the conversion to Vector2.
            return Camera.main.WorldToScreenPoint(go.transform.position);
        }

        // ---- input ----

        /// <summary>A UI tap: the object's pointer-down and -up handlers, then every pointer-click handler (Button,
        /// EventTrigger, the game's own), and the finger going down and up there, as the game's raw input sees it.</summary>
        public void Click(string path)
        {
            GameObject go = ResolveActive(path);
            PointerEventData data = new PointerEventData();
            // Pointer-down and pointer-up handlers are not caught, so a throw there ends the click
            // before any click handler runs.
            foreach (IPointerDownHandler h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
            foreach (IPointerUpHandler h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
            foreach (IPointerClickHandler h in go.GetComponents<IPointerClickHandler>())
            {
                // The event system logs what a handler throws and goes on, as Unity's does.
                try { h.OnPointerClick(data); }
                catch (Exception e) { Debug.LogException(e); }
            }
            // The raw finger comes after the UI handlers, so the game's touch code sees it once
            // the click handlers have run.
            Vector2 p = ScreenPoint(go);
            Input.SimulatePointerDown(p);
            Input.SimulatePointerUp(p);
        }

        /// <summary>A finger down and up on the object's screen position.</summary>
        public void Tap(string path)
        {
            Vector2 p = ScreenPoint(ResolveActive(path));
            Input.SimulatePointerDown(p);
            Input.SimulatePointerUp(p);
        }

        /// <summary>A finger down on one object, moved to the other, and up; the object pressed gets the pointer-up.</summary>
        public void Drag(string from, string to)
        {
            GameObject start = ResolveActive(from);
            Vector2 a = ScreenPoint(start), b = ScreenPoint(ResolveActive(to));
            // The pressed object gets pointer-down before the finger moves and pointer-up after it
            // lifts, each with a fresh PointerEventData.
            foreach (IPointerDownHandler h in start.GetComponents<IPointerDownHandler>()) h.OnPointerDown(new PointerEventData());
            Input.SimulatePointerDown(a);
            const int steps = 10;
            // The tenth move lands exactly on b. For a=(0,0) and b=(100,0) the finger moves in 10
            // px steps.
            for (int i = 1; i <= steps; i++) Input.SimulatePointerMove(a + (b - a) * ((float)i / steps));
            Input.SimulatePointerUp(b);
            foreach (IPointerUpHandler h in start.GetComponents<IPointerUpHandler>()) h.OnPointerUp(new PointerEventData());
        }

        /// <summary>A quick swipe of 100 px from the object's screen position.</summary>
        public void Flick(string path, string direction)
        {
            Vector2 a = ScreenPoint(ResolveActive(path));
            Vector2 d;
            switch (direction)
            {
                case "left": d = new Vector2(-100f, 0f); break;
                case "right": d = new Vector2(100f, 0f); break;
                case "up": d = new Vector2(0f, 100f); break;
                case "down": d = new Vector2(0f, -100f); break;
                default: throw new HostException("flick left|right|up|down");
            }
            Input.SimulatePointerDown(a);
            // One move at the midpoint. A left flick from (200,300) moves to (150,300) and lifts
            // at (100,300).
            Input.SimulatePointerMove(a + d * 0.5f);
            Input.SimulatePointerUp(a + d);
        }

        public void Key(string name)
        {
            // Enum.TryParse here is case-sensitive, and a numeric string parses to that KeyCode
            // value.
            if (!Enum.TryParse(name, out KeyCode key)) throw new HostException("unknown key: " + name);
            Input.SimulateKey(key);
        }

        public void Slider(string path, float value) { Control<Slider>(path).value = value; }
        public void Dropdown(string path, int index) { Control<Dropdown>(path).value = index; }
        public void Toggle(string path, bool on) { Control<Toggle>(path).isOn = on; }

        static T Control<T>(string path) where T : Component
        {
            // Only the object itself is searched. A control on a child is not found.
            T control = ResolveActive(path).GetComponents<T>().FirstOrDefault();
            if (control == null) throw new HostException(path + " has no " + typeof(T).Name);
            return control;
        }

        // ---- time, screen, quit ----

        public void Wait(float seconds)
        {
            // Time can run past seconds: frames keep stepping while simulated input is pending,
            // unless a quit was requested.
            Engine.Run(seconds);
            while (Input.HasPendingInput && !Engine.QuitRequested) Engine.Step();
        }

        /// <summary>The active objects under the path (default: the whole scene) with what they show.</summary>
        public string Show(string path = null)
        {
            StringBuilder sb = new StringBuilder();
            // Without a path, only roots active themselves are listed. With a path, the object
            // must be active in the hierarchy.
            IEnumerable<GameObject> tops = path == null ? Engine.Roots.Where(g => g.activeSelf) : new[] { ResolveActive(path) };
            foreach (GameObject go in tops) Describe(go.transform, 0, sb);
            return sb.ToString();
        }

        static void Describe(Transform t, int depth, StringBuilder sb)
        {
            // An inactive object hides its whole subtree from the listing.
            if (!t.gameObject.activeSelf) return;
            sb.Append(' ', depth * 2).Append(t.name);
            foreach (Component c in t.gameObject.GetComponents<Component>())
            {
                // Newlines are escaped so each object stays on one line. An empty Text adds
                // nothing, and a Button is noted only when it is not interactable.
                if (c is Text text && !string.IsNullOrEmpty(text.text)) sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
                else if (c is Slider s) sb.Append(" [slider ").Append(s.value).Append(']');
                else if (c is Toggle tg) sb.Append(" [toggle ").Append(tg.isOn ? "on" : "off").Append(']');
                else if (c is Dropdown dd) sb.Append(" [dropdown ").Append(dd.value).Append(']');
                else if (c is Button b && !b.interactable) sb.Append(" [disabled]");
            }
            sb.Append('\n');
            foreach (Transform c in t) Describe(c, depth + 1, sb);
        }

        public void Quit()
        {
            Engine.Quit();
        }
    }
}
