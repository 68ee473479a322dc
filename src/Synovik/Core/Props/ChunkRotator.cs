using Synovik.Core.Character;
using Synovik.Core.World;
using UnityEngine;

namespace Synovik.Core.Props
{
    /// <summary>
    /// One-shot marker that hands its stored turn data to the world generator when the runner
    /// reaches it.
    /// </summary>
    public class ChunkRotator : MonoBehaviour
    {
        // ------------------------------------------------------
        // Accessors
        // ------------------------------------------------------
        /// <summary>
        /// Indicates if the character should be rotated left or right.
        /// </summary>
        public bool IsLeft { get; private set; }

        /// <summary>
        /// The distance of the stance of the character from the center of the track.
        /// </summary>
        public float Radius { get; private set; }

        /// <summary>
        /// The position from which we move the world.
        /// </summary>
        public Vector3 RotationPosition { get; private set; }

        /// <summary>
        /// Chunk that contains the rotator.
        /// </summary>
        public Chunk ParentChunk { get; private set; }
        
        // ------------------------------------------------------
        // Public interface
        // ------------------------------------------------------
        /// <summary>
        /// Sets the state needed to perform a world rotation.
        /// </summary>
        public void SetState(bool isLeft, float radius, Vector3 rotationPosition, Chunk parentChunk)
        {
            // Set by whoever spawns the rotator, before the runner can reach it. RotateWorld reads
            // this state, so it must be filled in first.
            IsLeft = isLeft;
            Radius = radius;
            RotationPosition = rotationPosition;
            ParentChunk = parentChunk;
        }

        // ------------------------------------------------------
        // Unity callbacks
        // ------------------------------------------------------
        private void OnTriggerEnter(Collider other)
        { 
            if (other.transform.GetComponent<RunnerCharacter>() != null)
            {
                // The rotation is requested before destroying, so the generator still sees a live
                // rotator with its state.
                GameManager.WorldGenerator.RotateWorld(this);
                // Destroying right away keeps the same turn from firing twice if another runner
                // collider also enters.
                Destroy(gameObject);
            }
        }
        
        /// <summary>
        /// Destroy this rotator when disabled e.g. after it was used.
        /// </summary>
        private void OnDisable() => Destroy(gameObject);
    }
}
