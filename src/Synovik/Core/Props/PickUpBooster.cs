/*
 * Spins a child transform every frame. When the runner character enters its sphere trigger, it
 * activates the configured Booster on that character and counts the find in game statistics. It
 * then removes itself from its parent chunk's booster list and calls the inherited pooled Destroy.
 */
using Synovik.Core.Character;
using Synovik.Core.Character.Boosters;
using Synovik.Core.World;
using GALMEZA.ObjectPooling;
using UnityEngine;

namespace Synovik.Core.Props
{
    [RequireComponent(typeof(SphereCollider))]
    public class PickUpBooster : PoolableObject
    {
        // ------------------------------------------------------
        // Accessors
        // ------------------------------------------------------
        public Chunk ParentChunk { get; set; }

        // ------------------------------------------------------
        // Inspector
        // ------------------------------------------------------
        [SerializeField] private SphereCollider attachedCollider;
        [SerializeField] private Booster booster;
        [SerializeField] private float rotateSpeed = 50;
        [SerializeField] private Transform rotationObject;
        
        // ------------------------------------------------------
        // State
        // ------------------------------------------------------
        private float rotateAngle;
        
        // ------------------------------------------------------
        // Unity callbacks
        // ------------------------------------------------------
        private void Update()
        {
            // Wraps into 0–360: an angle of 340 plus 50 deg/s over 0.5 s gives 365, which is
            // stored as 5.
            rotateAngle = Mathf.Repeat(rotateAngle + rotateSpeed * Time.deltaTime, 360);
            
            // rotationObject must be assigned, because it is read every frame without a null
            // check.
            rotationObject.rotation = Quaternion.Euler(0, rotateAngle, 0);
        }
        private void OnTriggerEnter(Collider other)
        {
            RunnerCharacter character = other.GetComponent<RunnerCharacter>();
            if (character != null)
            {
                booster.Activate(character);
                GameManager.GameStatistics.BoosterFound();
                
                // With no ParentChunk set, list removal is skipped and only the pooled Destroy
                // runs.
                if (ParentChunk != null)
                {
                    ParentChunk.ParentedPickUpBoosters.Remove(this);
                }
                Destroy();
            }
        }        
    }
}
