// Stands in for Unity's engine: UnityEngine.Camera and CameraClearFlags; keeps its settings, renders nothing.
namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2
    }

    public sealed class Camera : Behaviour
    {
        [SerializeField] private CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        [SerializeField] private Color m_BackGroundColor;
        [SerializeField] private int m_CullingMask = -1;

        // The first enabled camera of the loaded scenes.
        public static Camera main
        {
            get
            {
                // Ignores tags; Unity's main needs the MainCamera tag.
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled) return camera;
                }
                return null;
            }
        }

        public CameraClearFlags clearFlags
        {
            get => m_ClearFlags;
            set => m_ClearFlags = value;
        }

        public Color backgroundColor
        {
            get => m_BackGroundColor;
            set => m_BackGroundColor = value;
        }

        public int cullingMask
        {
            get => m_CullingMask;
            set => m_CullingMask = value;
        }

        public RenderTexture targetTexture { get; set; }

        public void CopyFrom(Camera other)
        {
            clearFlags = other.clearFlags;
            backgroundColor = other.backgroundColor;
            cullingMask = other.cullingMask;
            targetTexture = other.targetTexture;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
        }

        /// <summary>
        /// Renders nothing; Unity renders with the replacement shader.
        /// </summary>
        public void RenderWithShader(Shader shader, string replacementTag)
        {
        }
    }
}
