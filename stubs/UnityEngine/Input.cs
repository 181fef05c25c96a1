// Stand-in for Unity's Input (UnityEngine): one mouse (button 0) that the host moves; no keyboard.
namespace UnityEngine
{
    public enum KeyCode
    {
        Mouse0 = 323
    }

    public static class Input
    {
        static Vector3 s_pos;
        static bool s_held, s_down, s_up;

        public static bool multiTouchEnabled = true;
        public static Vector3 mousePosition => s_pos;
        public static bool anyKey => s_held;

        public static bool GetMouseButton(int button) => button == 0 && s_held;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_down;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_up;
        public static bool GetKey(KeyCode key) => key == KeyCode.Mouse0 && s_held;
        public static bool GetKeyDown(KeyCode key) => key == KeyCode.Mouse0 && s_down;

        // EngineHost.SetMouse: a press or release shows as Down/Up until the end of the next frame
        internal static void Set(Vector3 position, bool down)
        {
            s_pos = position;
            if (down && !s_held)
                s_down = true;
            if (!down && s_held)
                s_up = true;
            s_held = down;
        }

        // called by the player loop at the end of each frame
        internal static void EndFrame() { s_down = s_up = false; }
    }
}
