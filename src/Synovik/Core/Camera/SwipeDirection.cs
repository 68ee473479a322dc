/*
 * The four directions a SwipeData can carry; default(SwipeDirection) is Up.
 */
namespace Synovik.Core.Camera
{
    public enum SwipeDirection
    {
        Up,
        Down,
        Left,
        Right,
    }
}
