// Stands in for Unity's engine: Input, Touch and TouchPhase (the device's touches, set by the host).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public class Input
    {
        internal static Touch[] currentTouches = new Touch[0];
        internal static readonly HashSet<int> mouseButtons = new HashSet<int>();

        public static Touch[] touches => (Touch[])currentTouches.Clone();

        public static int touchCount => currentTouches.Length;

        /// <summary>
        /// Only host-set buttons count; touches never press it, unlike Unity's default on touch
        /// devices.
        /// </summary>
        public static bool GetMouseButton(int button) => mouseButtons.Contains(button);
    }
}
