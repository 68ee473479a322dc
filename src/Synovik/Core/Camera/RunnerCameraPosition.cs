/*
 * Moves this camera anchor every LateUpdate toward the ground under the followed object. A
 * downward raycast finds the target point, which can be snapped onto the current chunk's line, and
 * the anchor copies the player character's rotation. The current and target positions are then
 * split along the anchor's forward, right and up axes. Forward follows at once, while right and up
 * can each be smoothed with SmoothDamp. Running in LateUpdate lets it read positions after the
 * frame's Update movement.
 */
using Synovik.Core.World;
using GALMEZA.StandardExtensions;
using UnityEngine;

namespace Synovik.Core.Camera
{
    public class RunnerCameraPosition : MonoBehaviour
    {
        [SerializeField] private Transform objectToFollow;
        [SerializeField] private float maxCastDistance;
        [SerializeField] private LayerMask groundLayer;
        
        [SerializeField] private bool stayOnCenterOfChunk;
        [SerializeField, HideInInspector] private bool updateThisPosition;

        [SerializeField, NaughtyAttributes.BoxGroup("Smoothing")] private bool smoothHeight;
        [SerializeField, NaughtyAttributes.BoxGroup("Smoothing"), NaughtyAttributes.ShowIf("smoothHeight")] private float heightSmoothMaxSpeed;
        [SerializeField, NaughtyAttributes.BoxGroup("Smoothing"), NaughtyAttributes.ShowIf("smoothHeight")] private float heightSmoothTime;
        
        [SerializeField, NaughtyAttributes.BoxGroup("Smoothing")] private bool smoothSide;
        [SerializeField, NaughtyAttributes.BoxGroup("Smoothing"), NaughtyAttributes.ShowIf("smoothSide")] private float sideSmoothMaxSpeed;
        [SerializeField, NaughtyAttributes.BoxGroup("Smoothing"), NaughtyAttributes.ShowIf("smoothSide")] private float sideSmoothTime;

        /// <summary>
        /// Kept between frames, so when the raycast misses, the last hit point is reused, or zero
        /// before the first hit.
        /// </summary>
        private Vector3 targetPosition;

        /// <summary>
        /// SmoothDamp velocities must persist across frames, so they are stored in fields and
        /// passed by ref.
        /// </summary>
        private Vector3 currentHeightSpeed;
        private Vector3 currentSideSpeed;

        /// <summary>
        /// The chunk that the player character reports as its current one.
        /// </summary>
        public Chunk CurrentChunk => GameManager.PlayerCharacter.CurrentChunk;
        
        private void Start()
        {
            
        }

        private void Update()
        {
        }

        private void LateUpdate()
        {
            UpdateTargetPosition();
            
            transform.position = SmoothPosition(targetPosition, transform.position);
        }
        
        private void UpdateTargetPosition()
        {
            if (Physics.Raycast(objectToFollow.position, Vector3.down, out RaycastHit hit, maxCastDistance, groundLayer))
            {
                targetPosition = hit.point;
            }

            // The snap runs after the raycast so that it moves the ground point onto the chunk's
            // line; both this and the rotation copy need GameManager.PlayerCharacter to be set.
            if (stayOnCenterOfChunk && CurrentChunk != null) targetPosition = CurrentChunk.PointOnChunkLine(targetPosition);

            // The rotation is set before SmoothPosition because the projections there use this
            // frame's axes.
            transform.rotation = GameManager.PlayerCharacter.transform.rotation;
        }

        private Vector3 SmoothPosition(Vector3 target, Vector3 current)
        {
            // Projections onto three orthonormal axes sum back to the original vector, so
            // components left unsmoothed recombine exactly.
            Vector3 forwardProjected    = Vector3.Project(current, transform.forward);
            Vector3 rightProjected      = Vector3.Project(current, transform.right);
            Vector3 upProjected         = Vector3.Project(current, transform.up);

            Vector3 newForward = Vector3.Project(target, transform.forward);
            Vector3 newRight = Vector3.Project(target, transform.right);
            Vector3 newUp = Vector3.Project(target, transform.up);

            rightProjected = !smoothSide
                                 ? newRight
                                 : Vector3.SmoothDamp(rightProjected, newRight, ref currentSideSpeed, sideSmoothTime, sideSmoothMaxSpeed);
            
            // Height is smoothed only when it drops, judged by the world y of the projected
            // vectors. A target y of 2 against a current 1.5 snaps up at once, while 1 against 1.5
            // is damped.
            upProjected = !smoothHeight || newUp.y > upProjected.y
                                 ? newUp
                                 : Vector3.SmoothDamp(upProjected, newUp, ref currentHeightSpeed, heightSmoothTime, heightSmoothMaxSpeed);
            
            // Forward is never smoothed, so the anchor keeps pace along the run direction.
            return newForward + rightProjected + upProjected;
        }
    }
}
