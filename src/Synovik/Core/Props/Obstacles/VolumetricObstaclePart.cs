/*
 * Forwards enter and exit trigger events for the runner character to the parent
 * VolumetricObstacle, which reports the start and end of contact to the character.
 */
using Synovik.Core.Character;
using GALMEZA.EditorExtensions;
using GALMEZA.ObjectPooling;
using UnityEngine;

namespace Synovik.Core.Props.Obstacles
{
    [RequireComponent(typeof(BoxCollider))]
    public class VolumetricObstaclePart : MonoBehaviour
    {
        // ------------------------------------------------------
        // Accessors
        // ------------------------------------------------------
        public BoxCollider AttachedCollider => attachedCollider;
        
        // ------------------------------------------------------
        // Inspector
        // ------------------------------------------------------
        [SerializeField] private BoxCollider attachedCollider;
        /// <summary>
        /// Must be assigned in the inspector, since both trigger handlers dereference it whenever
        /// the runner character is involved.
        /// </summary>
        [SerializeField] private VolumetricObstacle parentObstacle;

        // ------------------------------------------------------
        // Unity callbacks
        // ------------------------------------------------------
        private void OnTriggerEnter(Collider other)
        {
            RunnerCharacter character = other.GetComponent<RunnerCharacter>();
            if (character != null)
            {
                parentObstacle.PlayerEntered(character);
            }
        }

        /// <summary>
        /// Counterpart of enter; it supplies the contact-end call that matches each contact-start
        /// call.
        /// </summary>
        private void OnTriggerExit(Collider other)
        {
            RunnerCharacter character = other.GetComponent<RunnerCharacter>();
            if (character != null)
            {
                parentObstacle.PlayerLeft(character);
            }
        }
    }
}
