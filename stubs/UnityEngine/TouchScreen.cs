// Not a Unity class: the stand-in for the phone's touch screen. A tap on an active GameObject
// presses and releases a finger on it: the pointer down, up and click reach the first object from
// it up through its parents that handles each, as Unity's event system delivers them; a hold
// keeps the finger down for some frames first. A drag moves a finger over the game, which the
// game reads from Input.touches, frame by frame.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class TouchScreen
    {
        /// <summary>The active GameObject of that name, the last made first; null if none.</summary>
        public static GameObject FindActive(string name)
        {
            GameObject found = null;
            foreach (GameObject go in Engine.AllObjects())
                if (go.name == name && go.activeInHierarchy)
                    found = go;
            return found;
        }

        /// <summary>Taps the active GameObject of that name; false if there is none.</summary>
        public static bool Tap(string name)
        {
            GameObject target = FindActive(name);
            if (target == null)
                return false;
            Tap(target);
            return true;
        }

        public static void Tap(GameObject target)
        {
            Hold(target, 0);
        }

        /// <summary>Presses the active GameObject of that name, runs so many frames, lifts; false if there is none.</summary>
        public static bool Hold(string name, int frames)
        {
            GameObject target = FindActive(name);
            if (target == null)
                return false;
            Hold(target, frames);
            return true;
        }

        private static void Hold(GameObject target, int frames)
        {
            var data = new PointerEventData { pointerPress = target, selectedObject = target };
            Deliver<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            Engine.Frames(frames);
            Deliver<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            Deliver<IPointerClickHandler>(target, h => h.OnPointerClick(data));
        }

        /// <summary>
        /// A finger down at the first point (screen pixels), moving through the others at most 20
        /// pixels a frame, and up at the last: a touch that Began, Moved and Ended, one frame each.
        /// </summary>
        public static void Drag(IList<Vector2> points)
        {
            Touch(points[0], TouchPhase.Began);
            for (int i = 1; i < points.Count; i++)
            {
                int steps = Mathf.Max(1, Mathf.CeilToInt((points[i] - points[i - 1]).magnitude / 20f));
                for (int step = 1; step <= steps; step++)
                    Touch(points[i - 1] + (points[i] - points[i - 1]) * ((float)step / steps), TouchPhase.Moved);
            }
            Touch(points[points.Count - 1], TouchPhase.Ended);
            Input.SetTouches();
        }

        private static void Touch(Vector2 position, TouchPhase phase)
        {
            Input.SetTouches(new Touch { fingerId = 0, position = position, phase = phase });
            Engine.Frame();
        }

        private static void Deliver<T>(GameObject target, System.Action<T> call) where T : class
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy)
                    return;
                var handlers = new List<T>();
                foreach (Component c in t.gameObject.GetComponents<Component>())
                {
                    Behaviour b = c as Behaviour;
                    if (c is T && (b == null || b.enabled))
                        handlers.Add(c as T);
                }
                if (handlers.Count == 0)
                    continue;
                foreach (T handler in handlers)
                    call(handler);
                return;
            }
        }
    }
}
