// Stands in for Unity's engine: UnityEngine.Sprite, an image asset (kept as a reference, never drawn).
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
    }
}
