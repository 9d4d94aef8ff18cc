// Stand-in for UnityEngine.EventSystems.EventSystem with its pointer input module (Unity engine, not available here): the host's finger (press, moves, release on a GameObject) is sent to the handler interfaces in the order Unity's input module sends them.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        // The finger on the screen: the object it pressed, the objects that took the press and the drag, where it is now.
        private static GameObject s_Target;
        private static GameObject s_Press;
        private static GameObject s_Drag;
        private static Vector2 s_PressPosition;
        private static Vector2 s_Position;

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

        // Whether the finger is down now on a UI object (one under a Canvas).
        public bool IsPointerOverGameObject()
        {
            return s_Target != null && IsUI(s_Target);
        }

        // Host: a tap on target at the mouse position: the finger is down for one frame, then lifts.
        public static void Tap(GameObject target)
        {
            if (target == null || !target.activeInHierarchy)
                return;
            Press(target, Input.mousePosition);
            Engine.Step();
            Release();
        }

        // Host: the finger goes down on target: the nearest down handler takes the press, or else the nearest click handler.
        public static void Press(GameObject target, Vector2 position)
        {
            s_Target = target;
            s_Drag = null;
            s_PressPosition = s_Position = position;
            PointerEventData ev = EventData();
            s_Press = Execute<IPointerDownHandler>(FindHandler<IPointerDownHandler>(target), h => h.OnPointerDown(ev));
            if (s_Press == null)
                s_Press = FindHandler<IPointerClickHandler>(target);
        }

        // Host: the finger moves: the first move begins a drag on the nearest drag handler (a press elsewhere ends
        // there, without a click), then each move drags it.
        public static void Move(Vector2 position)
        {
            if (s_Target == null)
                return;
            s_Position = position;
            PointerEventData ev = EventData();
            if (s_Drag == null)
            {
                s_Drag = FindHandler<IDragHandler>(s_Target);
                if (s_Drag == null)
                    return;
                Execute<IBeginDragHandler>(s_Drag, h => h.OnBeginDrag(ev));
                if (s_Press != s_Drag)
                {
                    Execute<IPointerUpHandler>(s_Press, h => h.OnPointerUp(ev));
                    s_Press = null;
                }
            }
            Execute<IDragHandler>(s_Drag, h => h.OnDrag(ev));
        }

        // Host: the finger lifts: pointer up, then the click if there was no drag and the press is still the click
        // handler, or the drag's end.
        public static void Release()
        {
            GameObject target = s_Target;
            s_Target = null;
            if (target == null)
                return;
            PointerEventData ev = EventData();
            Execute<IPointerUpHandler>(s_Press, h => h.OnPointerUp(ev));
            if (s_Drag == null && s_Press != null && s_Press == FindHandler<IPointerClickHandler>(target))
                Execute<IPointerClickHandler>(s_Press, h => h.OnPointerClick(ev));
            Execute<IEndDragHandler>(s_Drag, h => h.OnEndDrag(ev));
        }

        private static PointerEventData EventData()
        {
            PointerEventData ev = new PointerEventData();
            ev.position = s_Position;
            ev.pressPosition = s_PressPosition;
            return ev;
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
