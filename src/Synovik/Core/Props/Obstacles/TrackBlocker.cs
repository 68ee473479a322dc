/*
 * When the runner character enters this box, hands it five flags for the left, middle and right
 * tracks and for jump and slide through SetTrackBlockers.
 */
using Synovik.Core.Character;
using GALMEZA.EditorExtensions;
using GALMEZA.ObjectPooling;
using UnityEngine;

namespace Synovik.Core.Props.Obstacles
{
    [AddComponentMenu("Synovik/Props/Track blocker")]
    [RequireComponent(typeof(BoxCollider))]
    public class TrackBlocker : PoolableObject
    {
        // ------------------------------------------------------
        // Inspector
        // ------------------------------------------------------
        [SerializeField] private BoxCollider attachedCollider;

        [Header("Blocked tracks (controlled from Chunk settings)")]
        [ReadOnly] public bool blockLeft;
        [ReadOnly] public bool blockMid;
        [ReadOnly] public bool blockRight;
        [ReadOnly] public bool blockJump;
        [ReadOnly] public bool blockSlide;

        // ------------------------------------------------------
        // Unity callbacks
        // ------------------------------------------------------
        private void OnTriggerEnter(Collider other)
        {
            RunnerCharacter runnerCharacter = other.GetComponent<RunnerCharacter>();
            if (runnerCharacter != null)
            {
                // The flags are sent as they stand on every entry. This class sends no update when
                // the character leaves the box, so only a later SetTrackBlockers call changes what
                // the character received.
                runnerCharacter.SetTrackBlockers(blockLeft, blockMid, blockRight, blockJump, blockSlide);
            }
        }
    }
}
