// Stands in for Unity's engine: UnityEngine.Graphics; nothing is rendered, so a blit does nothing.
namespace UnityEngine
{
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }
    }
}
