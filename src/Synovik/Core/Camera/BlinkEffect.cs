/*
 * Drives a full-screen post effect. OnRenderImage blits the camera image through blinkMaterial.
 * Blink runs a coroutine that drives the material's progress float along riseCurve and then
 * fadeCurve, scaled by maxAmplitude. The coroutine enables the component at its start and disables
 * it at its end, and Unity skips OnRenderImage on a disabled component, so the blit runs only
 * while a blink is in progress.
 */
using System.Collections;
using NaughtyAttributes;
using UnityEngine;

namespace Synovik.Core.Camera
{
    public class BlinkEffect : MonoBehaviour
    {
        [SerializeField] private Material blinkMaterial;
        [SerializeField] private string   blinkProgressName;
        [SerializeField, Range(0, 1)] private float maxAmplitude = 1;

        [SerializeField, MinValue(0.05f)] private float riseDuration;
        [SerializeField] private AnimationCurve riseCurve;
        [SerializeField, MinValue(0.05f)] private float fadeDuration;
        [SerializeField] private AnimationCurve fadeCurve;

        private void OnEnable()
        {
            // Clears any progress value left on the material before rendering starts.
            blinkMaterial.SetFloat(blinkProgressName, 0);
        }

        [Button("Blink")]
        public void Blink()
        {
            StartCoroutine(BlinkCourutine());
        }

        private IEnumerator BlinkCourutine()
        {
            enabled = true;
            
            float currentDuration = 0;
            
            while (currentDuration < riseDuration)
            {
                // Here currentDuration / riseDuration runs from 0 to just under 1; the
                // MinValue(0.05) attribute keeps the divisor away from zero in the inspector.
                blinkMaterial.SetFloat(blinkProgressName, riseCurve.Evaluate(currentDuration / riseDuration) * maxAmplitude);

                currentDuration += Time.deltaTime;
                
                yield return null;
            }

            // Carries the overshoot of the last rise frame into the fade: a 0.3 s rise that ends
            // at 0.32 starts the fade at 0.02.
            currentDuration -= riseDuration;

            while (currentDuration < fadeDuration)
            {
                blinkMaterial.SetFloat(blinkProgressName, fadeCurve.Evaluate(currentDuration / fadeDuration) * maxAmplitude);
                
                currentDuration += Time.deltaTime;
                
                yield return null;
            }
            
            // The loops exit before evaluating the curves at 1, so progress is reset to zero
            // explicitly.
            blinkMaterial.SetFloat(blinkProgressName, 0);
            
            enabled = false;
        }

        private void OnRenderImage(RenderTexture src, RenderTexture dest)
        {
            Graphics.Blit(src, dest, blinkMaterial);
        }
    }
}
