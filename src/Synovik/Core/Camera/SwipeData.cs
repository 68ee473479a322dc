using UnityEngine;

namespace Synovik.Core.Camera
{
    /// <summary>
    /// A detected swipe: where the finger started and ended, and the direction it gives.
    /// </summary>
    public struct SwipeData
    {
        public Vector2 StartPosition { get; set; }
        public Vector2 EndPosition { get; set; }
        public SwipeDirection SwipeDirection { get; set; }
    }
}
