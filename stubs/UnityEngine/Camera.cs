// Stand-in for Unity: an orthographic camera over the phone-sized screen (100 pixels a world unit
// at size 6.67); ScreenToWorldPoint and WorldToScreenPoint agree with each other.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = Screen.height / 200f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        /// <summary>The object tagged MainCamera; the scene's camera is created when none is there.</summary>
        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault();
                // Unity's Camera.main gives null when no camera is tagged; this stub makes a
                // GameObject instead.
                if (go == null)
                {
                    go = new GameObject("Main Camera");
                    go.tag = "MainCamera";
                }
                return go.GetComponent<Camera>();
            }
        }

        float PixelsPerUnit { get { return Screen.height / (2f * orthographicSize); } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) / PixelsPerUnit, c.y + (p.y - Screen.height / 2f) / PixelsPerUnit, p.z + c.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) * PixelsPerUnit + Screen.width / 2f, (w.y - c.y) * PixelsPerUnit + Screen.height / 2f, w.z - c.z);
        }
    }
}
