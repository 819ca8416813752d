// Stand-in for Unity: not the engine, only the members the game calls.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentRef;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPositionValue;
        Vector3 localScaleValue = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get { return parentRef; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.parentRef != null) t = t.parentRef; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            Vector3 worldScale = lossyScale;
            Engine.ChangeHierarchy(gameObject, () => SetParentInternal(newParent));
            if (worldPositionStays)
            {
                position = world;
                Vector3 p = parentRef != null ? parentRef.lossyScale : Vector3.one;
                localScale = new Vector3(Div(worldScale.x, p.x), Div(worldScale.y, p.y), Div(worldScale.z, p.z));
            }
        }

        internal void SetParentInternal(Transform newParent)
        {
            if (parentRef != null) parentRef.children.Remove(this);
            else Engine.RemoveRoot(gameObject);
            parentRef = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
                gameObject.isPrefab = newParent.gameObject.isPrefab;
            }
            else if (!gameObject.isPrefab) Engine.AddRoot(gameObject);
        }

        // Finds a child by name or a/b/c path, looking at inactive children too. A missing object
        // is created along the path, as the scene would hold it.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                    if (c.name == part && !c.destroyed) { next = c; break; }
                // Unity's Transform.Find returns null when no child matches, but this stub never
                // does, so a check for null after Find never fires.
                t = next ?? new GameObject(part, t, false).transform;
            }
            return t;
        }

        public void SetSiblingIndex(int index)
        {
            if (parentRef == null) return;
            parentRef.children.Remove(this);
            parentRef.children.Insert(System.Math.Max(0, System.Math.Min(index, parentRef.children.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }
        public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }
        public Vector3 lossyScale
        {
            get { return parentRef == null ? localScaleValue : Vector3.Scale(parentRef.lossyScale, localScaleValue); }
        }
        public Vector3 position
        {
            get { return parentRef == null ? localPositionValue : parentRef.TransformPoint(localPositionValue); }
            set { localPositionValue = parentRef == null ? value : parentRef.InverseTransformPoint(value); }
        }
        public Vector3 eulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public void Rotate(Vector3 eulers) { eulerAngles = eulerAngles + eulers; }

        /// <summary>
        /// Rotation is left out of this mapping and of InverseTransformPoint, so a rotated parent
        /// does not turn its children's positions as it does in Unity.
        /// </summary>
        public Vector3 TransformPoint(Vector3 local) { return position + Vector3.Scale(lossyScale, local); }
        public Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 s = lossyScale, d = world - position;
            return new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
        }
        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        internal IEnumerable<Transform> Subtree()
        {
            yield return this;
            foreach (Transform c in children.ToArray())
                foreach (Transform t in c.Subtree()) yield return t;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }

        // The lower-left and upper-right corners from the anchors (the pivot is the centre).
        public Vector2 offsetMin
        {
            get { return anchoredPosition - sizeDelta * 0.5f; }
            set { SetCorners(value, offsetMax); }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + sizeDelta * 0.5f; }
            set { SetCorners(offsetMin, value); }
        }
        void SetCorners(Vector2 min, Vector2 max)
        {
            sizeDelta = max - min;
            anchoredPosition = (min + max) * 0.5f;
        }
    }
}
