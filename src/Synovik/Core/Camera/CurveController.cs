/*
 * Writes two curvature strengths into global shader properties, so every shader that reads them
 * sees the same values. They are applied on Start and whenever SetCurveStrength changes the
 * vertical strength.
 */
using GALMEZA.EditorExtensions;
using UnityEngine;

namespace Synovik.Core.Camera
{
    [AddComponentMenu("Synovik/World/Curve controller")]
    public class CurveController : MonoBehaviour
    {
        [ReadOnly, SerializeField] private string verticalCurvePropertyName = "_CurveVerticalStrength";
        [ReadOnly, SerializeField] private string horizontalCurvePropertyName = "_CurveHorizontalStrength";
        
        [Range(-0.01f, 0.01f), SerializeField] private float curveVerticalStrength;
        [Range(-0.005f, 0.005f), SerializeField] private float curveHorizontalStrength;

        [SerializeField] private bool curveInEditor;

        private void Start()
        {
            ApplyOnShader();
        }

        /// <summary>
        /// Only the vertical strength can be changed here at runtime; the horizontal strength keeps
        /// its serialized value.
        /// </summary>
        public void SetCurveStrength(float value)
        {
            curveVerticalStrength = value;
            
            ApplyOnShader();
        }

        /// <summary>
        /// Passing false writes 0 to both properties, flattening the curve while keeping the stored
        /// strengths for a later reapply.
        /// </summary>
        private void ApplyOnShader(bool curve = true)
        {
            Shader.SetGlobalFloat(verticalCurvePropertyName, curve ? curveVerticalStrength : 0);
            Shader.SetGlobalFloat(horizontalCurvePropertyName, curve ? curveHorizontalStrength : 0);
        }
    }
}
