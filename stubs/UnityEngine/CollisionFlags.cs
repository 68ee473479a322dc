// Stands in for Unity's engine: UnityEngine.CollisionFlags (which sides a CharacterController.Move touched).
namespace UnityEngine
{
    public enum CollisionFlags
    {
        None = 0,
        Below = 4,
    }
}
