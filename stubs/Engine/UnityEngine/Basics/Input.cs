// Stand-in for UnityEngine's Input and KeyCode (the Unity engine is not here): the host sets the pointer.

namespace UnityEngine
{
    public static class Input
    {
        private static Vector3 s_MousePosition;

        public static Vector3 mousePosition { get { return s_MousePosition; } }

        // Host: where the pointer is, in screen pixels.
        public static void SetMousePosition(Vector3 p) { s_MousePosition = p; }

        // A phone has no keyboard: the debug keys are never down.
        public static bool GetKeyDown(KeyCode key) { return false; }
    }

    public enum KeyCode
    {
        A = 97, H = 104, P = 112, R = 114, S = 115,
    }
}
