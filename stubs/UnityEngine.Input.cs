// Stand-in for the Unity engine's input (UnityEngine.Input) and event system (UnityEngine.EventSystems).
// Not the engine; see README.md. The input of a frame is set by EngineHost (Tap, Swipe, Drag, Pinch, Key).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Ended,
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
    }

    public static class Input
    {
        internal static bool mouseDown;
        internal static Vector3 mouse;
        internal static Touch[] touchList = new Touch[0];
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition => mouse;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static Touch[] touches => (Touch[])touchList.Clone();
        public static int touchCount => touchList.Length;
        public static Touch GetTouch(int index) => touchList[index];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        // The mouse position stays where the last tap was, as a real pointer would.
        internal static void EndFrame()
        {
            mouseDown = false;
            touchList = new Touch[0];
            keysDown.Clear();
        }
    }
}

namespace UnityEngine.EventSystems
{
    // One event system for the whole scene; EngineHost sets the selection when an object is tapped.
    public class EventSystem : MonoBehaviour
    {
        private static EventSystem shared;
        internal static GameObject selected;

        public static EventSystem current => shared ?? (shared = new EventSystem());
        public GameObject currentSelectedGameObject => selected;
    }
}
