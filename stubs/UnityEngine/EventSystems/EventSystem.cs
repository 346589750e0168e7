// Stand-in for Unity's EventSystem (UnityEngine.EventSystems): the current event system and whether the
// pointer is over UI, plus the host's calls that click, type into and drag a UI object by its path.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static bool s_PointerOverUI;

        public static EventSystem current { get; private set; }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (current == null)
            {
                current = this;
            }
        }

        protected override void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
            base.OnDisable();
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return s_PointerOverUI;
        }

        // Host call: a tap on the object at path (pointer down, up, click), if it is active and interactable.
        public static bool Click(string path)
        {
            GameObject go = FindReachable(path);
            if (go == null)
            {
                return false;
            }
            PointerEventData data = NewData(go, out Vector2 point);
            data.position = point;
            s_PointerOverUI = true;
            try
            {
                bool down = Execute<IPointerDownHandler>(go, h => h.OnPointerDown(data));
                bool up = Execute<IPointerUpHandler>(go, h => h.OnPointerUp(data));
                bool click = Execute<IPointerClickHandler>(go, h => h.OnPointerClick(data));
                return down || up || click;
            }
            finally
            {
                s_PointerOverUI = false;
            }
        }

        // Host call: sets the text of the InputField at path and ends the edit.
        public static bool Type(string path, string text)
        {
            GameObject go = FindReachable(path);
            InputField field = go == null ? null : go.GetComponent<InputField>();
            if (field == null)
            {
                return false;
            }
            s_PointerOverUI = true;
            try
            {
                field.text = text;
                Guard(() => field.onEndEdit.Invoke(field.text));
                return true;
            }
            finally
            {
                s_PointerOverUI = false;
            }
        }

        // Host call: presses the object at path, drags it in a few steps to screenPoint and releases it.
        public static bool Drag(string path, Vector2 screenPoint)
        {
            GameObject go = FindReachable(path);
            GameObject target = go == null ? null : HandlerTarget<IDragHandler>(go);
            if (target == null)
            {
                return false;
            }
            PointerEventData data = NewData(go, out Vector2 start);
            data.position = start;
            s_PointerOverUI = true;
            try
            {
                Execute<IPointerDownHandler>(go, h => h.OnPointerDown(data));
                Run<IBeginDragHandler>(target, h => h.OnBeginDrag(data));
                const int steps = 5;
                for (int i = 1; i <= steps; i++)
                {
                    data.position = start + (screenPoint - start) * ((float)i / steps);
                    Run<IDragHandler>(target, h => h.OnDrag(data));
                }
                Execute<IPointerUpHandler>(go, h => h.OnPointerUp(data));
                Run<IEndDragHandler>(target, h => h.OnEndDrag(data));
                return true;
            }
            finally
            {
                s_PointerOverUI = false;
            }
        }

        // Host call: the object at a path "Root/Child/...", where "Name#2" is the second of siblings named Name;
        // of several roots with the name, an active one. Null if there is none.
        public static GameObject FindPath(string path)
        {
            string[] parts = path.Split('/');
            GameObject found = null;
            foreach (GameObject root in GameObject.AllLive)
            {
                if (root.transform.parent != null || root.name != parts[0])
                {
                    continue;
                }
                Transform t = root.transform;
                for (int i = 1; i < parts.Length && t != null; i++)
                {
                    string[] name = parts[i].Split('#');
                    int n = name.Length > 1 && int.TryParse(name[1], out int k) ? k : 1;
                    Transform child = null;
                    for (int c = 0; c < t.childCount && child == null; c++)
                    {
                        if (t.GetChild(c).name == name[0] && --n == 0)
                        {
                            child = t.GetChild(c);
                        }
                    }
                    t = child;
                }
                if (t != null && (found == null || t.gameObject.activeInHierarchy))
                {
                    found = t.gameObject;
                }
            }
            return found;
        }

        // The object at a path if it is active in the hierarchy and its Selectable (if any) is interactable.
        private static GameObject FindReachable(string path)
        {
            GameObject found = FindPath(path);
            if (found == null || !found.activeInHierarchy)
            {
                return null;
            }
            Selectable selectable = found.GetComponent<Selectable>();
            if (selectable != null && !selectable.IsInteractable())
            {
                return null;
            }
            return found;
        }

        // Event data for a pointer at the object's screen point, with the camera of its canvas.
        private static PointerEventData NewData(GameObject go, out Vector2 point)
        {
            Canvas canvas = null;
            for (Transform t = go.transform; t != null && canvas == null; t = t.parent)
            {
                canvas = t.gameObject.GetComponent<Canvas>();
            }
            Camera camera = canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay ? canvas.worldCamera : null;
            Vector3 world = go.transform.position;
            point = camera != null ? (Vector2)camera.WorldToScreenPoint(world) : new Vector2(world.x, world.y);
            PointerEventData data = new PointerEventData(current);
            data.button = PointerEventData.InputButton.Left;
            data.pressEventCamera = camera;
            data.enterEventCamera = camera;
            return data;
        }

        // Like Unity, an event goes to the nearest object upward from go that has an enabled handler for it.
        private static GameObject HandlerTarget<T>(GameObject go) where T : class, IEventSystemHandler
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Count > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        private static List<T> Handlers<T>(GameObject go) where T : class, IEventSystemHandler
        {
            List<T> list = new List<T>();
            foreach (Component c in go.components.ToArray())
            {
                if (c is T handler && !c.destroyed && c.EnabledSelf)
                {
                    list.Add(handler);
                }
            }
            return list;
        }

        // Like Unity's ExecuteEvents, an exception in a handler is logged and the event goes on.
        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static bool Execute<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            GameObject target = HandlerTarget<T>(go);
            return target != null && Run(target, call);
        }

        private static bool Run<T>(GameObject target, Action<T> call) where T : class, IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(target);
            foreach (T handler in handlers)
            {
                Guard(() => call(handler));
            }
            return handlers.Count > 0;
        }
    }
}
