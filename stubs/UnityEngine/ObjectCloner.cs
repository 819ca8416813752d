// Stand-in for Unity: Instantiate copies an object with its children and components; fields that
// point into the copied tree are pointed at the copies, as Unity does with serialized references.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    static class ObjectCloner
    {
        internal static GameObject CloneTree(GameObject original, Transform parent)
        {
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject copy = CopyObject(original, parent, map, original.name + "(Clone)");
            foreach (object o in map.Values)
                if (o is Component c && !(c is Transform)) RemapFields(c, map);
            bool wasActive = copy.activeSelfValue;
            copy.activeSelfValue = false;
            copy.SetActive(wasActive);
            return copy;
        }

        static GameObject CopyObject(GameObject original, Transform parent, Dictionary<object, object> map, string name)
        {
            GameObject copy = new GameObject(name, parent, false);
            copy.activeSelfValue = original.activeSelfValue;
            copy.tag = original.tag;
            map[original] = copy;
            RectTransform from = (RectTransform)original.transform, to = (RectTransform)copy.transform;
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.localRotation = from.localRotation;
            to.sizeDelta = from.sizeDelta;
            to.anchorMin = from.anchorMin;
            to.anchorMax = from.anchorMax;
            map[from] = to;
            foreach (Component c in original.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component cc = (Component)System.Activator.CreateInstance(c.GetType(), true);
                // Every instance field is copied, private and non-serialized ones included,
                // whereas Unity copies only serialized fields and gives the rest their defaults.
                for (System.Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(cc, f.GetValue(c));
                cc.gameObjectRef = copy;
                if (cc is MonoBehaviour mb) { mb.awoken = false; mb.started = false; }
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in original.transform.children)
            {
                if (child.destroyed) continue;
                CopyObject(child.gameObject, copy.transform, map, child.name);
            }
            return copy;
        }

        static void RemapFields(Component c, Dictionary<object, object> map)
        {
            for (System.Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly) continue;
                    object value = f.GetValue(c);
                    if (value == null) continue;
                    // References in generic lists are remapped item by item, but arrays keep
                    // pointing at the originals, whereas Unity remaps references inside both.
                    if (map.TryGetValue(value, out object mapped)) f.SetValue(c, mapped);
                    else if (value is UnityEventBase ev) f.SetValue(c, ev.Copy());
                    else if (value is IList list && !(value is System.Array) && f.FieldType.IsGenericType)
                    {
                        IList copy = (IList)System.Activator.CreateInstance(value.GetType());
                        foreach (object item in list) copy.Add(item != null && map.TryGetValue(item, out object m) ? m : item);
                        f.SetValue(c, copy);
                    }
                }
        }
    }
}
