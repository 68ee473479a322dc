// Stands in for Unity's engine: UnityEngine.Texture, an image asset (kept as a reference, never drawn).
namespace UnityEngine
{
    public class Texture : Object
    {
    }
}
