using GALMEZA.EditorExtensions;
using GALMEZA.ObjectPooling;
using UnityEngine;

namespace Synovik.Core.Props.Obstacles
{
    // ------------------------------------------------------
    // Class that helps trigger a certain set of obstacles (animation, movement etc)
    // ------------------------------------------------------
    public class DynamicObstacle : PoolableObject
    {
        // ------------------------------------------------------
        // Accessors
        // ------------------------------------------------------
        /// <summary>
        /// Distance from player at which obstacle should be activated.
        /// </summary>
        public float ActivationRange { get; set; }
        
        /// <summary>
        /// The position of the dynamic obstacle.
        /// </summary>
        public Vector3 Position => transform.position;

        /// <summary>
        /// Chunk that holds this dynamic obstacle.
        /// </summary>
        public World.Chunk ParentChunk { get; set; }

        // ------------------------------------------------------
        // Inspector
        // ------------------------------------------------------
        [SerializeField] private Animator animator;
        /// <summary>
        /// The idle and action names are Animator trigger parameters. They must match the
        /// controller, or SetTrigger has no effect.
        /// </summary>
        [SerializeField] private string idleState = "idle";
        [SerializeField] private string actionState = "action";
        /// <summary>
        /// This serialized value is separate from the ActivationRange property. Only the property
        /// has a setter that callers can use.
        /// </summary>
        [SerializeField] private float activationRange;

        // ------------------------------------------------------
        // Public interface
        // ------------------------------------------------------
        /// <summary>
        /// Resets the state of the obstacle to the initial one.
        /// </summary>
        public virtual void ResetState()
        {
            // Clearing a pending action trigger keeps the reset obstacle idle.
            animator.ResetTrigger(actionState);
            animator.SetTrigger(idleState);
        }
        
        /// <summary>
        /// Activates the obstacle e.g. animation.
        /// </summary>
        public virtual void Activate()
        {
            // Clearing a pending idle trigger keeps it from overriding the action transition in
            // the same frame.
            animator.ResetTrigger(idleState);
            animator.SetTrigger(actionState);
            
            // Requires GameManager.PlayerCharacter to be set, or the log line throws.
            Debug.Log($"Dynamic obstacle activated! Position: {transform.position}, Player: {GameManager.PlayerCharacter.transform.position}", this);
        }
    }
}
