// Stands in for Unity's engine: UnityEngine.Rigidbody (declared only; the game names it in [RequireComponent]).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
    }
}
