// Stand-in for the Unity UI (UnityEngine.UI) and events (UnityEngine.Events). Not the engine; see README.md.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> listeners = new List<Delegate>();

        // The same event with every listener passed through remap (used by Instantiate).
        internal UnityEventBase CopyWith(Func<Delegate, Delegate> remap)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Delegate listener in listeners) copy.listeners.Add(remap(listener));
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        /// <summary>
        /// Unity's UnityEvent&lt;T0&gt; also has Invoke and RemoveListener. This stub has neither,
        /// so its listeners can only be added.
        /// </summary>
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => listeners.Add(call);

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (UnityAction<T0, T1> call in listeners.ToArray()) call(arg0, arg1);
        }
    }
}

namespace UnityEngine.UI
{
    public interface ILayoutController
    {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }

    public interface ILayoutSelfController : ILayoutController { }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour { }

    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    // Text without fonts: only the string is kept.
    public class Text : Graphic
    {
        private string value = "";
        public string text { get => value; set => this.value = value ?? ""; }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : MonoBehaviour
    {
        private bool dragging;

        public RectTransform content { get; set; }
        public bool vertical { get; set; } = true;

        // A finger that starts its drag on this view, drawn on top, moves the content up and down while vertical is on.
        private void Update()
        {
            if (Input.touchCount != 1)
            {
                dragging = false;
                return;
            }
            Touch touch = Input.GetTouch(0);
            // Unity's ScrollRect scrolls through the event system's drag events, with inertia,
            // elasticity and a horizontal axis. This stub moves content directly by each frame's
            // vertical touch delta, with no bounds, for a touch that started over it.
            dragging = dragging || EngineHost.DrawnAt(touch.position - touch.deltaPosition)?.GetComponentInParent<ScrollRect>() == this;
            if (dragging && vertical && content != null) content.localPosition += new Vector3(0f, touch.deltaPosition.y, 0f);
        }
    }
}
