// Stand-in of the Unity engine: keys and mouse as the host sends them (Engine.KeyDown, Click, ...).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only a subset of Unity's key codes is here, numbered from 0 in the order listed, so casting
    /// a key to int or back gives other values than in Unity, where for example Backspace is 8 and
    /// A is 97.
    /// </summary>
    public enum KeyCode
    {
        None,
        Backspace,
        Tab,
        Return,
        Escape,
        Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow,
        RightShift,
        LeftShift,
        RightControl,
        LeftControl,
        RightAlt,
        LeftAlt
    }

    public sealed class Input
    {
        private static HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_up = new HashSet<KeyCode>();
        private static List<KeyValuePair<KeyCode, bool>> s_events = new List<KeyValuePair<KeyCode, bool>>();

        // The mouse in GUI points (top-left origin); a click and the wheel last one frame.
        internal static Vector2 s_mouse;
        internal static bool s_clickPending;
        internal static bool s_click;
        internal static float s_wheelPending;
        internal static float s_wheel;

        public static Vector3 mousePosition
        {
            get { return new Vector3(s_mouse.x, Screen.height - s_mouse.y, 0f); }
        }

        public static bool GetKey(KeyCode pKey)
        {
            return s_held.Contains(pKey) || s_down.Contains(pKey);
        }

        public static bool GetKeyDown(KeyCode pKey)
        {
            return s_down.Contains(pKey);
        }

        public static bool GetKeyUp(KeyCode pKey)
        {
            return s_up.Contains(pKey);
        }

        internal static void queue(KeyCode pKey, bool pDown)
        {
            s_events.Add(new KeyValuePair<KeyCode, bool>(pKey, pDown));
        }

        // What the host sent since the last frame is seen in this one.
        internal static void beginFrame()
        {
            s_down.Clear();
            s_up.Clear();
            foreach (KeyValuePair<KeyCode, bool> e in s_events)
            {
                if (e.Value)
                {
                    if (s_held.Add(e.Key))
                    {
                        s_down.Add(e.Key);
                    }
                }
                else if (s_held.Remove(e.Key) || s_down.Contains(e.Key))
                {
                    s_up.Add(e.Key);
                }
            }
            s_events.Clear();
            s_click = s_clickPending;
            s_clickPending = false;
            s_wheel = s_wheelPending;
            s_wheelPending = 0f;
        }

        internal static void endFrame()
        {
            s_click = false;
            s_wheel = 0f;
        }

        internal static void reset()
        {
            s_held.Clear();
            s_down.Clear();
            s_up.Clear();
            s_events.Clear();
            s_mouse = Vector2.zero;
            s_clickPending = false;
            s_click = false;
            s_wheelPending = 0f;
            s_wheel = 0f;
        }
    }
}
