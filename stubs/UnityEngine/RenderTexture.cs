// Stands in for Unity's engine: UnityEngine.RenderTexture and RenderTextureFormat (sizes kept, no pixels).
namespace UnityEngine
{
    public enum RenderTextureFormat
    {
        ARGB32
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// A fresh texture each call; Unity reuses released ones from a pool.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) =>
            new RenderTexture(width, height, depthBuffer, format);

        public static void ReleaseTemporary(RenderTexture temp)
        {
        }

        public int width { get; }
        public int height { get; }

        public bool Create()
        {
            return true;
        }
    }
}
