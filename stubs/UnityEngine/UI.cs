// Stand-in for the Unity engine (see Scene.cs): the UI components, events, touch input and drag
// events, with only the members that the project's code calls. Input.touches is settable in the
// stand-in, so that a host can deliver touches.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { listeners.ToList().ForEach(l => l()); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { listeners.ToList().ForEach(l => l(arg0)); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text { get; set; } = string.Empty;
    }

    public class Image : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class RawImage : Component
    {
        public Texture2D texture { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Button : Component
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class InputField : Component
    {
        public string text { get; set; } = string.Empty;
    }

    /// <summary>The value stays within minValue..maxValue; onValueChanged fires whenever it changes.</summary>
    public class Slider : Component
    {
        float min, max = 1, current;

        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

        public float minValue { get { return min; } set { min = value; Set(current); } }
        public float maxValue { get { return max; } set { max = value; Set(current); } }
        public float value { get { return current; } set { Set(value); } }

        void Set(float input)
        {
            input = Mathf.Clamp(input, min, max);
            if (input == current) return;
            current = input;
            onValueChanged.Invoke(current);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public Vector2 delta { get; set; }
    }
}

namespace UnityEngine
{
    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    public static class Input
    {
        /// <summary>Set by the host in the stand-in.</summary>
        public static Touch[] touches { get; set; } = new Touch[0];

        public static int touchCount { get { return touches.Length; } }

        public static Touch GetTouch(int index) { return touches[index]; }
    }
}
