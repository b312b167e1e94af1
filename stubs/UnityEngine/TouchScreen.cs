// Not a Unity class: the stand-in for the phone's touch screen. A tap on an active GameObject
// presses and releases a finger on it: the pointer down, up and click reach the first object from
// it up through its parents that handles each, as Unity's event system delivers them.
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
            var data = new PointerEventData { pointerPress = target, selectedObject = target };
            Deliver<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            Deliver<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            Deliver<IPointerClickHandler>(target, h => h.OnPointerClick(data));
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
