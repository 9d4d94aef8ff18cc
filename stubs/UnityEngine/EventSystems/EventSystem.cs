// Stand-in for UnityEngine.EventSystems.EventSystem with its pointer input module (Unity engine, not available here): the host's taps on a GameObject are sent to the handler interfaces in the order Unity's input module sends them.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        // Whether the last tap sent through this event system was on a UI object (one under a Canvas).
        private bool m_OverUI;

        // The first enabled event system, or null when the scene has none.
        public static EventSystem current
        {
            get
            {
                s_Systems.RemoveAll(s => s == null);
                return s_Systems.Count > 0 ? s_Systems[0] : null;
            }
        }

        private void OnEnable()
        {
            s_Systems.Add(this);
        }

        private void OnDisable()
        {
            s_Systems.Remove(this);
        }

        public bool IsPointerOverGameObject()
        {
            return m_OverUI;
        }

        // Host: press and release on target at the mouse position, as a click on it.
        public static void Tap(GameObject target)
        {
            if (target == null || !target.activeInHierarchy)
                return;
            EventSystem es = current;
            if (es != null)
                es.m_OverUI = IsUI(target);

            PointerEventData ev = new PointerEventData();
            ev.position = Input.mousePosition;
            ev.pressPosition = ev.position;
            // Press: the nearest down handler takes the press, or else the nearest click handler.
            GameObject press = Execute<IPointerDownHandler>(FindHandler<IPointerDownHandler>(target), h => h.OnPointerDown(ev));
            if (press == null)
                press = FindHandler<IPointerClickHandler>(target);

            // Release: pointer up, then the click if the press is still the click handler.
            Execute<IPointerUpHandler>(press, h => h.OnPointerUp(ev));
            if (press != null && press == FindHandler<IPointerClickHandler>(target))
                Execute<IPointerClickHandler>(press, h => h.OnPointerClick(ev));
        }

        // The components of go that take T now: enabled, on an object active in the hierarchy.
        private static List<T> Handlers<T>(GameObject go) where T : class
        {
            List<T> list = new List<T>();
            if (go == null || !go.activeInHierarchy)
                return list;
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                T h = mb as T;
                if (h != null && mb.isActiveAndEnabled)
                    list.Add(h);
            }
            return list;
        }

        // target or its nearest parent that has a handler for T.
        private static GameObject FindHandler<T>(GameObject target) where T : class
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Count > 0)
                    return t.gameObject;
            }
            return null;
        }

        // Sends to every handler for T on go (a handler's exception is logged, as in Unity); returns go if there was one.
        private static GameObject Execute<T>(GameObject go, Action<T> send) where T : class
        {
            List<T> handlers = Handlers<T>(go);
            foreach (T h in handlers)
            {
                try
                {
                    send(h);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0 ? go : null;
        }

        private static bool IsUI(GameObject target)
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                if (t.GetComponent<Canvas>() != null)
                    return true;
            }
            return false;
        }
    }
}
