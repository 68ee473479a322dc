/*
 * Moves a rig transform between named CameraOperator poses. CollectCameras runs in Awake and from
 * an inspector button; it scans the scene for operators and builds a name-to-operator dictionary.
 * PerformTransition resolves a transition by name from a TransitionGroup asset and starts a
 * coroutine that samples it every frame. The coroutine writes each sample to the rig's local
 * position and rotation. Starting a new transition stops the running one, so only one coroutine
 * moves the rig at a time. An operator name missing from the dictionary falls back to the rig's
 * own pose when the transition starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;
using GALMEZA.StandardExtensions;

namespace GALMEZA.CameraCast
{
    [AddComponentMenu("GALMEZA/Camera cast/Camera cast controller")]
    public class CastCameraController : MonoBehaviour
    {
        [SerializeField] private Transform rigObject;
        /// <summary>
        /// The list is rebuilt by every CollectCameras call; the inspector shows it but does not
        /// allow edits.
        /// </summary>
        [SerializeField, ReadOnly] private List<CameraNameEntry> cameras;
        [SerializeField] private TransitionGroup cameraTransitions;
        [SerializeField] private string testingTransitionID;

        private Dictionary<string, CameraOperator> camerasDictionary;
        /// <summary>
        /// The running coroutine is kept so that a later PerformTransition can stop it before
        /// starting another.
        /// </summary>
        private Coroutine transitionCoroutine;

        private void Awake()
        {
            CollectCameras();
        }

        private void Update()
        {
            
        }

        [Button("Search for cameras")]
        public void CollectCameras()
        {
            cameras = new List<CameraNameEntry>();
            
            foreach (var camera in FindObjectsOfType<CameraOperator>())
            {
                cameras.Add(new CameraNameEntry(camera.CameraName, camera));
            }

            camerasDictionary = new Dictionary<string, CameraOperator>();

            foreach (var entry in cameras)
            {
                // Dictionary.Add throws on a repeated CameraName, which ends collection with the
                // dictionary only partly filled.
                camerasDictionary.Add(entry.CameraName, entry.CameraOperator);
            }
        }

        [Button("Test transition")]
        public void PerformTransition()
        {
            PerformTransition(testingTransitionID);
        }

        public void PerformTransition(string id)
        {
            PerformTransition(cameraTransitions.GetTransition(id));
        }

        public void PerformTransition(CameraTransition transition)
        {
            // GetTransition returns null for an unknown id, so an unknown id does nothing.
            if(transition == null) return;
            
            if(transitionCoroutine != null)
                StopCoroutine(transitionCoroutine);

            transitionCoroutine = StartCoroutine(Transition(transition));
        }

        IEnumerator Transition(CameraTransition transition)
        {
            Vector3 position = Vector3.zero;
            Vector3 rotation = Vector3.zero;
            
            Vector3 baseOperatiorPosition = rigObject.localPosition;
            Vector3 baseOperatiorRotation = rigObject.localRotation.eulerAngles.ClampRotation();

            // When the base name is not found, the rig's pose at the start of the coroutine serves
            // as the starting pose.
            if (camerasDictionary.TryGetValue(transition.BaseOperatorName, out var baseOperator))
            {
                baseOperatiorPosition = baseOperator.Position;
                baseOperatiorRotation = baseOperator.Rotation;
            }
            
            Vector3 nextOperatiorPosition = rigObject.localPosition;
            Vector3 nextOperatiorRotation = rigObject.localRotation.eulerAngles.ClampRotation();

            if (camerasDictionary.TryGetValue(transition.NextOperatorName, out var nextOperator))
            {
                nextOperatiorPosition = nextOperator.Position;
                nextOperatiorRotation = nextOperator.Rotation;
            }

            float currentTransitionTime = 0;

            // With a Duration of 0 or less the loop never runs, and the rig jumps straight to the
            // end pose.
            while (currentTransitionTime < transition.Duration)
            {
                transition.Sample(currentTransitionTime, baseOperatiorPosition, baseOperatiorRotation,
                    nextOperatiorPosition, nextOperatiorRotation, ref position, ref rotation);

                rigObject.localPosition = position;
                rigObject.localRotation = Quaternion.Euler(rotation);

                // Time advances after sampling, so the first frame samples t = 0 and the rig
                // starts exactly at the base pose.
                currentTransitionTime += Time.deltaTime;
                yield return null;
            }

            // The last sample in the loop is taken before Duration is reached, so this final write
            // lands the rig exactly on the end pose.
            rigObject.localPosition = nextOperatiorPosition;
            rigObject.localRotation = Quaternion.Euler(nextOperatiorRotation);
        }
    }
}
