// Stand-in for a uGUI recycling scroll view utility (RecyclableItemsScrollContent and its data
// provider; no registry serves it), written from its caller, CollectionController. The content
// lays the provider's items out in a row, each as wide as its scale, sizes itself to hold them
// all, and keeps only the items in its viewport (the parent's rect): as the content moves (held
// within its ends, as the scroll view does), the items that leave the view are handed back to
// the provider for the ones that come into it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public interface IRecyclableItemsScrollContentDataProvider
{
    int DataCount { get; }
    float GetItemScale(int index);
    /// <summary>The item for the index: a new one when recyclableItem is null, else that one reused.</summary>
    RectTransform GetItem(int index, RectTransform recyclableItem);
}

public class RecyclableItemsScrollContent : MonoBehaviour
{
    IRecyclableItemsScrollContentDataProvider provider;
    readonly SortedDictionary<int, RectTransform> shown = new SortedDictionary<int, RectTransform>();
    readonly List<RectTransform> spare = new List<RectTransform>();
    float laidOutAt;

    public void Initialize(IRecyclableItemsScrollContentDataProvider provider)
    {
        this.provider = provider;
        Reflesh();
    }

    /// <summary>Asks the provider again for every item in view (its data changed).</summary>
    public void Reflesh()
    {
        spare.AddRange(shown.Values);
        shown.Clear();
        Layout();
    }

    RectTransform Rect { get { return (RectTransform)transform; } }

    /// <summary>How far the content has moved left in its viewport.</summary>
    float Scroll { get { return -Rect.anchoredPosition.x; } }

    void LateUpdate()
    {
        if (provider != null && Scroll != laidOutAt) Layout();
    }

    void Layout()
    {
        float[] widths = Enumerable.Range(0, provider.DataCount).Select(i => provider.GetItemScale(i)).ToArray();
        float view = ((RectTransform)transform.parent).sizeDelta.x;
        float total = widths.Sum();
        Rect.sizeDelta = new Vector2(total, Rect.sizeDelta.y);
        // The scroll view pulls the content back within its ends.
        float from = Mathf.Clamp(Scroll, 0f, System.Math.Max(0f, total - view)), to = from + view;
        Rect.anchoredPosition = new Vector2(-from, Rect.anchoredPosition.y);
        Dictionary<int, float> inView = new Dictionary<int, float>();
        float x = 0f;
        for (int i = 0; i < widths.Length; i++)
        {
            if (x < to && x + widths[i] > from) inView[i] = x;
            x += widths[i];
        }
        foreach (int i in shown.Keys.Where(i => !inView.ContainsKey(i)).ToList())
        {
            spare.Add(shown[i]);
            shown.Remove(i);
        }
        foreach (KeyValuePair<int, float> place in inView.Where(p => !shown.ContainsKey(p.Key)))
        {
            RectTransform reused = spare.FirstOrDefault();
            spare.Remove(reused);
            RectTransform item = provider.GetItem(place.Key, reused);
            item.SetParent(transform, false);
            item.gameObject.SetActive(true);
            item.anchoredPosition = new Vector2(place.Value, 0f);
            shown[place.Key] = item;
        }
        foreach (RectTransform item in spare) item.gameObject.SetActive(false);
        laidOutAt = from;
    }
}
