/*
 * Starts a named camera transition when the runner character enters this trigger.
 */
using Synovik.Core.Character;
using GALMEZA.CameraCast;
using UnityEngine;

namespace Synovik.Core.Props
{
    public class CameraTransitionTrigger : MonoBehaviour
    {
        [SerializeField] private string transitionName;

        private void OnTriggerEnter(Collider other)
        {
            if (other.GetComponent<RunnerCharacter>() == null)
            {
                return;
            }

            // The null-conditional call skips the transition silently if no CastCameraController
            // is found in the scene.
            FindObjectOfType<CastCameraController>()?.PerformTransition(transitionName);
        }
    }
}
