// Stand-in for UnityEngine's Input and KeyCode (the Unity engine is not here): the host sets the pointer and presses keys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static Vector3 s_MousePosition;
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static bool s_Hooked;

        static Input() { EngineLoop.Resetting += () => { s_MousePosition = Vector3.zero; Release(); }; }

        public static Vector3 mousePosition { get { return s_MousePosition; } }

        // Host: where the pointer is, in screen pixels.
        public static void SetMousePosition(Vector3 p) { s_MousePosition = p; }

        // Host: the key goes down for the next frame's Update; cleared when that frame ticks.
        public static void PressKey(KeyCode key)
        {
            s_Down.Add(key);
            if (!s_Hooked) { EngineLoop.Ticking += Release; s_Hooked = true; }
        }

        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }

        private static void Release()
        {
            s_Down.Clear();
            if (s_Hooked) EngineLoop.Ticking -= Release;
            s_Hooked = false;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
    }
}
