/*
 * Reports itself to TutorialManager whenever the runner character enters its trigger; Track
 * exposes an inspector-set track number.
 */
using Synovik.Core.Character;
using GALMEZA.EditorExtensions;
using GALMEZA.ObjectPooling;
using UnityEngine;

namespace Synovik.Core.Props
{
    [RequireComponent(typeof(BoxCollider))]
    public class TutorialCheckpoint : MonoBehaviour
    {
        [SerializeField] private int track;

        public int Track => track;

        private void OnTriggerEnter(Collider other)
        {
            if (other.GetComponent<RunnerCharacter>() == null)
            {
                return;
            }

            // Fires on every entry, because nothing here disables the checkpoint.
            TutorialManager.TutorialCheckpointReached(this);
        }
    }
}
