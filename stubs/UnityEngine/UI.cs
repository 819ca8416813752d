// Stand-in for Unity UI: the controls keep their state; a tap reaches them through the pointer
// interfaces, and setting a value fires onValueChanged when it changes.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        /// <summary>
        /// Unity's Graphic gives its default white texture here; this stub gives null, and so does
        /// Image when it has no sprite.
        /// </summary>
        public virtual Texture mainTexture { get { return null; } }
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
        public TextAnchor alignment = TextAnchor.UpperLeft;
        public bool resizeTextForBestFit;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public override Texture mainTexture { get { return sprite != null ? sprite.texture : null; } }
    }

    public class Outline : UIBehaviour
    {
        public Color effectColor = Color.black;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // The event data is ignored, so any pointer button presses the button, whereas Unity's
            // Button reacts to the left button only.
            if (interactable && isActiveAndEnabled) onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0f;
        public float maxValue = 1f;
        float current;
        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on = true;
        public bool isOn
        {
            get { return on; }
            set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            // The event data is ignored here too, so any pointer button flips the toggle, unlike
            // Unity, which uses the left button only.
            if (interactable && isActiveAndEnabled) isOn = !isOn;
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }
        public class DropdownEvent : UnityEvent<int> { }

        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        int current;

        public int value
        {
            get { return current; }
            set
            {
                int v = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
                if (v == current) return;
                current = v;
                RefreshShownValue();
                onValueChanged.Invoke(v);
            }
        }
        public void ClearOptions() { options.Clear(); current = 0; }
        /// <summary>Shows the chosen option in the caption (the "Label" child, as the default Dropdown has it).</summary>
        public void RefreshShownValue()
        {
            Text caption = transform.Find("Label").GetComponent<Text>();
            if (current < options.Count) caption.text = options[current].text;
        }
    }

    public class Scrollbar : Selectable
    {
        public float value;
    }

    public class ScrollRect : UIBehaviour
    {
        public float verticalNormalizedPosition = 1f;
        /// <summary>Stops the content's inertia: the stand-in's content never moves by itself.</summary>
        public void StopMovement() { }
    }
}
