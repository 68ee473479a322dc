/*
 * Serializable description of a move from one named operator to another, with a transition type
 * and a duration. Sample writes the pose for a given elapsed time into its ref arguments. The
 * Linear type interpolates position and Euler angles component by component. The Animation type
 * leaves both ref values untouched, and any other enum value throws ArgumentOutOfRangeException.
 */
using System;
using UnityEngine;

namespace GALMEZA.CameraCast
{
    [Serializable]
    public class CameraTransition
    {
        [SerializeField] private string transitionName;
        [SerializeField] private string baseOperatorName;
        [SerializeField] private string nextOperatorName;
        [SerializeField] private CameraTransitionType transitionType;
        [SerializeField] private float duration;

        public string TransitionName => transitionName;
        public string BaseOperatorName => baseOperatorName;
        public string NextOperatorName => nextOperatorName;
        public CameraTransitionType TransitionType => transitionType;
        public float Duration => duration;

        /// <summary>
        /// With the Animation type, position and rotation keep whatever values the caller passed
        /// in.
        /// </summary>
        public void Sample(float sampleTime, Vector3 baseOperatorPosition, Vector3 baseOperatorRotation, Vector3 nextOperatorPosition, Vector3 nextOperatorRotation, ref Vector3 position, ref Vector3 rotation)
        {
            switch (TransitionType)
            {
                case CameraTransitionType.Linear:
                    SampleLinear(sampleTime, baseOperatorPosition, baseOperatorRotation, nextOperatorPosition, nextOperatorRotation, ref position, ref rotation);
                break;
                
                case CameraTransitionType.Animation:
                    break;
                
                default: throw new ArgumentOutOfRangeException();
            }
        }

        private void SampleLinear(float sampleTime, Vector3 baseOperatorPosition, Vector3 baseOperatorRotation, Vector3 nextOperatorPosition, Vector3 nextOperatorRotation, ref Vector3 position, ref Vector3 rotation)
        {
            // t is elapsed time divided by duration, so 0.5 seconds of a 2-second transition gives
            // 0.25. Vector3.Lerp clamps t to the range 0 to 1.
            position = Vector3.Lerp(baseOperatorPosition, nextOperatorPosition, sampleTime / duration);
            // Angles are blended per component, not as a quaternion, so the path depends on the
            // wrapped range the operators store.
            rotation = Vector3.Lerp(baseOperatorRotation, nextOperatorRotation, sampleTime / duration);
        }
    }
}
