/*
 * Shakes the object this component sits on. Shake starts a coroutine that moves the object's local
 * position through a chain of random offsets and restores the starting position when done. The
 * shake time is split into shakeCount equal segments. Each segment interpolates linearly from the
 * previous offset to a new target, and each new target is scaled by a further power of
 * shakeDecrement. isShaking is true while the coroutine runs.
 */
using System.Collections;
using NaughtyAttributes;
using UnityEngine;

namespace Synovik.Core.Camera
{
    public class CameraController : MonoBehaviour
    {
        [SerializeField] private Transform rigObject;
        [SerializeField] private Animator rigAnimator;
        [SerializeField] private float     animatorDisableTime;
        
        [SerializeField] private Vector3    defaultLocalPosition;
        
        [SerializeField] private Vector3    defaultFrontPosition;
        [SerializeField] private Vector3    defaultFrontRotation;
        [SerializeField] private float turnDuration = 1;
        [SerializeField] private AnimationCurve turnCurve;

        [Header("Shake parameters")]
        [SerializeField, Range(0, 1)] private float minShakeRange = 0.5F;
        [SerializeField] private Vector3 shakeMagnitute;
        [SerializeField] private float shakeDecrement = 1;
        [SerializeField] private float shakeDuration;
        [SerializeField] private int   shakeCount ;

        [Header("Height adaptation")]
        [SerializeField] private bool adaptHeight;

        [SerializeField] private float defaultLocalHeight;

        [SerializeField] private float smoothTime;
        [SerializeField] private float maxSmoothingVelocity;
        
        private Coroutine rotateCoroutine;

        private float globalCameraHeight;
        private float currentLocalHeight;

        private bool currentlyAdaptingHeight;
        private float smoothingVelocity;
        private bool canSmoothHeight;
        private bool isShaking;
        
        private void Start()
        {
        }

        [Button("Shake")]
        public void Shake()
        {
            StartCoroutine(CameraShake());
        }

        private IEnumerator CameraShake()
        {
            isShaking = true;
            
            // shakeCount must be positive; for example, shakeDuration 0.4 with shakeCount 4 gives
            // 0.1 s segments.
            float oneShakeDuration = shakeDuration / shakeCount;
            int currentShakeIndex = 1;
            float currentShakeDuration = 0;
            
            // Captured once; every offset is added to this position.
            Vector3 defaultRigPosition = transform.localPosition;
            Vector3 lastShakePosition = Vector3.zero;
            // Each component of onUnitSphere lies in [-1, 1]. Adding m = minShakeRange and
            // dividing by 1 + m maps it to [(m−1)/(1+m), 1], so m = 0.5 gives [-1/3, 1]. Scale
            // then applies the magnitude for each axis.
            Vector3 expectedPosition = Vector3.Scale((Random.onUnitSphere + Vector3.one * minShakeRange) / (1 + minShakeRange) , shakeMagnitute);
            
            while (currentShakeDuration < shakeDuration)
            {
                // Time into the current segment: at 0.25 s, with 0.1 s segments and index 3, this
                // gives 0.25 − 0.2 = 0.05, halfway through.
                float segmentTime = currentShakeDuration - oneShakeDuration * (currentShakeIndex-1);
                
                transform.localPosition = defaultRigPosition + Vector3.Lerp(lastShakePosition, expectedPosition, segmentTime / oneShakeDuration);

                // The target advances at most once per frame, so a long frame can run past a
                // segment's end; Vector3.Lerp clamps the factor above 1.
                if (currentShakeDuration > oneShakeDuration * currentShakeIndex)
                {
                    lastShakePosition = expectedPosition;
                    // The target for segment k+1 is scaled by shakeDecrement^k; with a decrement
                    // of 0.5, the third target is a quarter of full size.
                    expectedPosition = Vector3.Scale((Random.onUnitSphere + Vector3.one * minShakeRange) / (1 + minShakeRange) , shakeMagnitute) * Mathf.Pow(shakeDecrement, currentShakeIndex);

                    currentShakeIndex++;
                }

                currentShakeDuration += Time.deltaTime;
                
                yield return null;
            }
            
            // Snaps back to the captured start, overwriting any other movement of the transform
            // made during the shake.
            transform.localPosition = defaultRigPosition;
            isShaking = false;
        }
    }
}
