/*
 * Replaces the animator-driven behavior of DynamicObstacle with straight-line motion. Activate
 * sets a flag, and Update then moves the object along its own forward axis at speed units per
 * second until ResetState clears the flag. Neither override calls the base method, so the animator
 * triggers are left untouched.
 */
using Synovik.Audio;
using Synovik.Core.World;
using GALMEZA.ObjectPooling;
using UnityEngine;

namespace Synovik.Core.Props.Obstacles
{
    public class MovingObstacle : DynamicObstacle
    {
        // ------------------------------------------------------
        // Inspector
        // ------------------------------------------------------
        [SerializeField] private float speed;
        [SerializeField] private float rotationSpeed;
        [SerializeField] private float maxRotationAngle;
        [SerializeField] private Vector3 sceneLocalPosition;
        [SerializeField] private GameObject carLightsObject;

        // ------------------------------------------------------
        // State
        // ------------------------------------------------------
        private bool isMoving;
        private float rotationAngle;
        
        // ------------------------------------------------------
        // Overrides
        // ------------------------------------------------------
        public override void ResetState()
        {
            isMoving = false;
            // ResetState only clears these two fields and does not move the object back to any
            // starting position.
            rotationAngle = 0;
        }

        public override void Activate()
        {
            isMoving = true;
        }
        
        // ------------------------------------------------------
        // Unity callbacks
        // ------------------------------------------------------
        private void Update()
        {
            if (isMoving)
            {
                // Frame-rate independent: at speed 10 and a 0.02 s frame the object moves 0.2
                // units forward.
                transform.position += transform.forward * speed * Time.deltaTime;
            }
        }
    }
}
