/*
 * Holds the hit logic for a pooled obstacle that either stands alone or fronts an Enemy.
 * ObstaclePart triggers route player and obstacle contacts here. A plain obstacle (obstacleOnly)
 * damages the player and may destroy itself, while an enemy-backed one raises PlayerEntered or
 * forwards kills to the enemy. The interacted flag limits player hits to one until OnEnable or
 * ResetInteracted clears it. The respawn-related properties come from SetObstacleProperties, which
 * OnEnable calls with the inspector values when initOnEnable is set.
 */
using System;
using System.Collections.Generic;
using Synovik.Core.Character;
using Synovik.Core.Props.Enemies;
using Synovik.Core.World;
using GALMEZA.EditorExtensions;
using GALMEZA.ObjectPooling;
using UnityEngine;

namespace Synovik.Core.Props.Obstacles
{
    [AddComponentMenu("Synovik/Props/Obstacle")]
    [SelectionBase]
    public class Obstacle : PoolableObject
    {
        // ------------------------------------------------------
        // Events
        // ------------------------------------------------------
        /// <summary>
        /// An event received when the player collides with a non-obstacle-only object.
        /// </summary>
        public event Action<Obstacle, RunnerCharacter> PlayerEntered;

        // ------------------------------------------------------
        // Accessors
        // ------------------------------------------------------
        /// <summary>
        /// The type of destruction used to destroy the obstacle.
        /// </summary>
        public List<DestructionLogic> DestructionType => destructionType;
        /// <summary>
        /// These four values are set only through SetObstacleProperties and keep their last
        /// assignment until it is called again.
        /// </summary>
        public bool ShouldCorrectSpawn { get; private set; }
        public int RespawnTrack { get; private set; }
        public float RespawnDistance { get; private set; }
        public bool DamagesInvincibility { get; private set; }
        
        // ------------------------------------------------------
        // Inspector
        // ------------------------------------------------------
        [ReadOnly] public Enemy enemy;
        /// <summary>
        /// Checked both by ObstaclePart and by OnCollidingWithObstacle before an
        /// obstacle-to-obstacle contact has any effect.
        /// </summary>
        [ReadOnly] public bool destructableByObstacle;

        [SerializeField, EnumFlags] private DestructionLogic destructionLogic;
        [SerializeField, ReadOnly] private List<DestructionLogic> destructionType;

        /// <summary>
        /// A deadly hit skips the destructible check and self-destruction, and deals Deadly damage
        /// instead.
        /// </summary>
        [SerializeField] private bool deadlyObstacle;

        [Header("Which positions should be blocked")]
        [SerializeField] private bool blocksTop = true;
        [SerializeField] private bool blocksMiddle = true;
        [SerializeField] private bool blocksBottom = true;
        
        [Header("Destructable properties")]
        [ReadOnly] public bool obstacleOnly = true;
        [SerializeField] private bool isDestructable = true;

        [Header("Init on enable")] 
        [SerializeField] private bool initOnEnable;
        [SerializeField] private bool shouldCorrectSpawn;
        [SerializeField] private int respawnTrack;
        [SerializeField] private float respawnDistance;
        [SerializeField] private bool damagesInvincibility;
        
        [SerializeField] private Collider[] blockingColliders;

        // ------------------------------------------------------
        // State
        // ------------------------------------------------------
        public Chunk ParentedChunk;
        /// <summary>
        /// Guards OnCollidingWithPlayer so that trigger entries from several parts deal damage
        /// once; it is cleared in OnEnable and ResetInteracted.
        /// </summary>
        private bool interacted;

        // ------------------------------------------------------
        // Unity callbacks
        // ------------------------------------------------------
        private void OnEnable()
        {
            // Clearing the flag on enable lets an obstacle that becomes active again hit the
            // player.
            interacted = false;
            if (initOnEnable)
            {
                SetObstacleProperties(shouldCorrectSpawn, respawnTrack, respawnDistance, damagesInvincibility);
            }
        }
        
        // ------------------------------------------------------
        // Public interface
        // ------------------------------------------------------
        /// <summary>
        /// Sets if the obstacle should perform a correct spawn e.g. correct track and correct position.
        /// </summary>
        public void SetObstacleProperties(bool shouldCorrectSpawn, int respawnTrack, float respawnDistance, bool damagesInvincibility)
        {
            ShouldCorrectSpawn = shouldCorrectSpawn;
            RespawnTrack = respawnTrack;
            RespawnDistance = respawnDistance;
            DamagesInvincibility = damagesInvincibility;
        }
        
        /// <summary>
        /// Resets the interaction with player on obstacle.
        /// </summary>
        public void ResetInteracted()
        {
            interacted = false;
        }
        
        /// <summary>
        /// Called when colliding with the player.
        /// </summary>
        public void OnCollidingWithPlayer(RunnerCharacter character)
        {
            // Ignores the contact after the first hit or while the character is not running, so
            // overlapping parts do not stack damage.
            if (interacted || !character.IsRunning)
            {
                return;
            }

            interacted = true;
            if (obstacleOnly)
            {
                // Recorded on GameManager before damage, for both deadly and weak hits.
                GameManager.LastDamagingObstacle = this;
                
                if (deadlyObstacle)
                {
                    // DamagesInvincibility is passed only on this branch; the weak hit below calls
                    // TakeDamage without it.
                    character.TakeDamage(RunnerCharacter.DamageType.Deadly, DamagesInvincibility);
                }
                else
                {
                    if (isDestructable)
                    {
                        // A destructible, non-deadly obstacle removes itself before the player
                        // takes the weak damage.
                        Kill();
                    }
                    
                    character.TakeDamage(RunnerCharacter.DamageType.Weak);
                }
            }
            else
            {
                // Enemy-backed obstacles leave the reaction to PlayerEntered subscribers; with
                // none subscribed nothing happens, but interacted stays set.
                PlayerEntered?.Invoke(this, character);
            }
        }
        
        /// <summary>
        /// Called when colliding with another obstacle.
        /// </summary>
        public void OnCollidingWithObstacle(Obstacle otherObstacle)
        {
            if (!destructableByObstacle)
            {
                return;
            }

            if (obstacleOnly)
            {
                Kill();
            }
            else
            {
                // Same result as Kill for an enemy-backed obstacle; otherObstacle is not touched
                // by this call.
                enemy.Kill();
            }
        }
        
        /// <summary>
        /// Kills the obstacle or the enemy.
        /// </summary>
        public void Kill()
        {
            if (obstacleOnly)
            {
                GameManager.GameStatistics.ObstacleDestroyed();
                // ParentedChunk must be set before Kill is called on a plain obstacle, because it
                // is dereferenced here without a check.
                ParentedChunk.ParentedObstacles.Remove(this);
                Destroy();
            }
            else
            {
                enemy.Kill();
            }
        }
    }
}
