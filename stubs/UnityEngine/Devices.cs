// Stand-in for Unity's input and screen (UnityEngine): Input, Touch, KeyCode, Screen, Cursor, CursorMode.
// The host moves the pointer through Input.SetPointer; the edges it makes (pressed or released this
// frame) are seen for one frame and cleared by EngineLoop.Tick. No key is ever pressed.

namespace UnityEngine
{
    public enum KeyCode
    {
        A = 97,
        D = 100,
        S = 115,
        W = 119
    }

    public struct Touch
    {
        public int fingerId { get; set; }
    }

    public static class Input
    {
        private static bool _held;
        private static bool _downEdge;
        private static bool _upEdge;

        public static Vector3 mousePosition { get; private set; }

        public static int touchCount
        {
            get { return _held ? 1 : 0; }
        }

        public static bool anyKeyDown
        {
            get { return _downEdge; }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && _downEdge;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && _upEdge;
        }

        // The pointer is the single finger of a phone: touch 0 is it.
        public static Touch GetTouch(int index)
        {
            return new Touch { fingerId = index };
        }

        // Host: moves the pointer to a screen point (pixels, origin bottom left) and presses or releases it.
        public static void SetPointer(Vector3 position, bool down)
        {
            Hook();
            mousePosition = position;
            if (down && !_held)
            {
                _downEdge = true;
            }
            if (!down && _held)
            {
                _upEdge = true;
            }
            _held = down;
        }

        // Subscribed again on each host call, so an EngineLoop.Reset that clears the event does no harm.
        private static void Hook()
        {
            EngineLoop.Tick -= ClearEdges;
            EngineLoop.Tick += ClearEdges;
        }

        // For EngineLoop.Reset: the pointer is up and no edge is pending.
        internal static void Reset()
        {
            _held = false;
            ClearEdges(0f);
            mousePosition = default(Vector3);
        }

        private static void ClearEdges(float dt)
        {
            _downEdge = false;
            _upEdge = false;
        }
    }

    public static class Screen
    {
        public static int width
        {
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }
    }

    public enum CursorMode
    {
    }

    // A phone shows no cursor: setting one only keeps it.
    public static class Cursor
    {
        private static Texture2D _texture;
        private static Vector2 _hotspot;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            _texture = texture;
            _hotspot = hotspot;
        }
    }
}
