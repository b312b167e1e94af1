// Stand-in for the Unity engine's Input: the touches that TouchScreen's finger makes while it drags
// (none otherwise: a tap on a GUI object goes through the event system alone), the mouse that Unity
// makes of the first touch, and the keys of a phone, which nobody presses.
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4,
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    public static class Input
    {
        internal static Touch[] s_touches = new Touch[0];
        private static Vector3 s_mousePosition;

        /// <summary>Not Unity's: TouchScreen sets the touches of this frame.</summary>
        internal static void SetTouches(params Touch[] touches)
        {
            s_touches = touches;
            if (touches.Length > 0)
                s_mousePosition = touches[0].position;
        }

        public static Vector3 mousePosition
        {
            get { return s_mousePosition; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])s_touches.Clone(); }
        }

        public static int touchCount
        {
            get { return s_touches.Length; }
        }

        public static bool GetMouseButton(int button) { return button == 0 && s_touches.Length > 0 && s_touches[0].phase != TouchPhase.Ended; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_touches.Length > 0 && s_touches[0].phase == TouchPhase.Began; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_touches.Length > 0 && s_touches[0].phase == TouchPhase.Ended; }
        public static bool GetKeyDown(KeyCode key) { return false; }
    }
}
