using UnityEngine;

namespace Synovik.Core.Camera
{
    /// <summary>
    /// Renders the outline layer in black-backed form through a hidden camera, then blits the
    /// result through the outline shader onto the screen.
    /// </summary>
    [ExecuteInEditMode]
    public class OutlineEffect : MonoBehaviour
    {
        [SerializeField] private UnityEngine.Camera attachedCamera;
        [SerializeField] private LayerMask          outlineLayer;
        [SerializeField] private Shader             baseShader;
        [SerializeField] private Shader             outlineEffectShader;
        [SerializeField] private Color              outlineColor;

        private UnityEngine.Camera tempCamera;
        private Material           outlineEffectMaterial;

        private void Start()
        {
            // The helper camera is disabled so that it renders only when RenderWithShader is
            // called explicitly.
            tempCamera = new GameObject().AddComponent<UnityEngine.Camera>();
            tempCamera.enabled = false;
            
            outlineEffectMaterial = new Material(outlineEffectShader);
        }

        private void OnDestroy()
        {
            // Immediate, as this also runs in edit mode.
            if (tempCamera != null) DestroyImmediate(tempCamera.gameObject);
            if (outlineEffectMaterial != null) DestroyImmediate(outlineEffectMaterial);
        }
        
        private void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            // copy camera
            tempCamera.CopyFrom(attachedCamera);
            
            // set proper settings
            tempCamera.clearFlags = CameraClearFlags.Color;
            tempCamera.backgroundColor = Color.black;
            // Only objects on the outline layer are drawn into the temporary texture.
            tempCamera.cullingMask = outlineLayer;

            // create temp render texture
            RenderTexture tempRendertexture = RenderTexture.GetTemporary(source.width, source.height, 0, RenderTextureFormat.ARGB32);
            // A temporary texture at the source size is taken every frame and given back after the blit.
            tempRendertexture.Create();
            
            // render with profided shader
            tempCamera.targetTexture = tempRendertexture;
            tempCamera.RenderWithShader(baseShader, "");

            // use outline effect shader
            Graphics.Blit(tempRendertexture, destination, outlineEffectMaterial);
            
            // release textures
            RenderTexture.ReleaseTemporary(tempRendertexture);
        }
    }
}
