// Stand-in for Unity's Input and Time: key and pointer state fed by the start program, frame timing set by the Engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        UpArrow, DownArrow, LeftArrow, RightArrow, Space, Return, Escape,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyDown(string name)
        {
            // The name is matched, case-insensitively, against KeyCode member names. Unity key
            // names such as "up" therefore throw here, while Unity accepts them.
            return down.Contains((KeyCode)System.Enum.Parse(typeof(KeyCode), name, true));
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key);
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }
}
