// Stand-in for Unity: nothing is drawn here. Sprites are one world unit square, so a renderer's
// bounds are its lossy scale; 2D colliders are hit-tested by point.
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents { get { return size / 2f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
        /// <summary>
        /// z is not tested here, unlike Unity, whose Contains checks all three axes.
        /// </summary>
        public bool Contains(Vector3 p)
        {
            return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Collider2D : Behaviour
    {
        public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset = Vector2.zero;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position + Vector3.Scale(s, offset), Vector3.Scale(s, size));
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        /// <summary>The 2D hit at the origin: the last active, enabled collider (drawn on top) whose bounds hold the point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            // The direction is ignored here; Unity casts along it and returns the nearest hit.
            Collider2D hit = Engine.AllObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.GetComponents<Collider2D>())
                .LastOrDefault(c => c.enabled && c.bounds.Contains(origin));
            return new RaycastHit2D { collider = hit, point = origin };
        }
    }

    /// <summary>Immediate-mode GUI: nothing is drawn and OnGUI is not called, so no button is ever pressed.</summary>
    public static class GUI
    {
        public static bool Button(Rect position, Texture image) { return false; }
    }
}

namespace UnityEngine.Playables
{
    /// <summary>A timeline's clock: time rises by one per second after Play.</summary>
    public class PlayableDirector : Behaviour
    {
        float startTime;
        bool playing;
        public double time
        {
            get { return playing ? Time.time - startTime : 0.0; }
            set { startTime = Time.time - (float)value; }
        }
        public void Play() { playing = true; startTime = Time.time; }
        public void Stop() { playing = false; }
    }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : System.Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}
