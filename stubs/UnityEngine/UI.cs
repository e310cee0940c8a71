// Stand-in for Unity's UI package (part of the engine, not rebuilt): the components src/ reads
// and writes. A Text that changes is reported to the host, which prints it.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action a) { listeners.Add(a); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (Action a in listeners.ToArray()) a(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Text : Graphic
    {
        string _text = string.Empty;
        public int fontSize = 14;
        public string text
        {
            get { return _text; }
            set { string v = value ?? string.Empty; if (v != _text) { _text = v; Engine.TextChanged(this, v); } }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEngine.Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        string _text = string.Empty;
        public string text { get { return _text; } set { string v = value ?? string.Empty; if (v != _text) { _text = v; Engine.TextChanged(this, v); } } }
    }

    public class Toggle : Selectable
    {
        public bool isOn;
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// A plain field here, so value is never clamped, unlike Unity's Slider, which keeps value
        /// between minValue and maxValue.
        /// </summary>
        public float value, minValue, maxValue = 1;
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public float verticalNormalizedPosition, horizontalNormalizedPosition;
    }

    public class Canvas : Behaviour
    {
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which updates the layout of every canvas at
        /// once.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }
}
