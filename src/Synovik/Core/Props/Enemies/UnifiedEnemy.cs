using Synovik.Audio;
using Synovik.Core.Character;
using Synovik.Core.World;
using System;
using GALMEZA.StandardExtensions;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Synovik.Core.Props.Enemies
{
    /// <summary>
    /// This is new ideal enemy type. May be enabled only with one enemy class, 
    /// and has all additional behaviours like attack zone, rig animations and additional types and shields
    /// Combining all already finished functionality and new ones
    /// </summary>
    public class UnifiedEnemy : Enemy
    {
        /// <summary>
        /// Chosen per prefab in the inspector. It also picks which kill statistic OnKill records.
        /// </summary>
        [SerializeField] private EnemyType enemyType;
        public override EnemyType EnemyClass => enemyType;

        // Determines whether enemy is need to make zone damage
        [SerializeField] private bool hasDamageZone = false;

        // Zone detection collider
        [SerializeField, DrawIf("hasDamageZone", true)]
        private DetectionZone detectionZone;

        // Zone physical damage
        [SerializeField, DrawIf("hasDamageZone", true)]
        private RunnerCharacter.DamageType zoneDamage;

        
        
        // Determines whether enemy could rotate toward player
        [SerializeField] private bool isLookingAtPlayer = false;
        
        // Determines whether enemy being static or moving along the road
        [SerializeField] private bool isMoving = false;

        [SerializeField, DrawIf(false, "isMoving", true)]
        private float moveSpeed;

        // Determines whether enemy could be aggressive and after which distance zombies must become aggressive
        [SerializeField] private float agressionDistance;

        // This Transform used only in case if looking at player is allowed
        [SerializeField, DrawIf("isLookingAtPlayer", true)]
        private Transform rigObject;
        
        // Sound played when enemy hits player within zone
        [SerializeField, DrawIf("hasDamageZone", true)]
        private AudioClip[] attackSounds;
        
        [HeaderAttribute("Animations")]
        // Animator attached to this enemy
        [SerializeField] private Animator animator;

        // Idle animations enemy could play
        [SerializeField] private string[] idleAnimations;
        
        // Animator parameter describes randomly chosen time offset to make zombies play animation not synchronously
        [SerializeField] private string idleOffset;

        // Aggression animations enemy could play
        [SerializeField] private string[] agressionAnimations;

        // Attacking animation that enemy will play
        [SerializeField] private string attackAnimation;

        // Death animation that enemy will play
        [SerializeField] private string deathAnimation;
        
        // Determines whether enemy has already made it's damage per chunk
        private bool alreadyDamaged;

        // Determines whether enemy have shown his aggression
        private bool showedAggression;
        
        /// <summary>
        /// Random idle offset and clip, so pooled zombies do not animate in step with each other.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            alreadyDamaged = false;
            showedAggression = false;

            animator.SetFloat(idleOffset, Random.Range(0f, 1f));
            animator.SetTrigger(idleAnimations[Random.Range(0, idleAnimations.Length)]);
        }

        private void Update()
        {
            if (isMoving)
            {
                // Moves along local forward, which is the parent's space (the chunk), not the
                // world.
                transform.localPosition += moveSpeed * Time.deltaTime * Vector3.forward;
            }

            if (isLookingAtPlayer)
            {
                rigObject.LookAt(GameManager.PlayerCharacter.transform);

                var lookEuler = rigObject.transform.rotation.eulerAngles;
                // Keeps only yaw, so the rig turns toward the player without tilting.
                rigObject.transform.rotation = Quaternion.Euler(0, lookEuler.y, 0);
                
                // Here we make aggressive animation when player is near
                if (!showedAggression)
                {
                    // Aggression plays once per life, and only when isLookingAtPlayer is on,
                    // because this check sits inside that branch.
                    if (Vector3.Distance(transform.position, GameManager.PlayerCharacter.transform.position) < agressionDistance)
                    {
                        animator.SetTrigger(agressionAnimations[Random.Range(0, agressionAnimations.Length)]);
                        showedAggression = true;
                    }
                }
            }
        }

        // Called when player enters zone
        public void PlayerEntered(RunnerCharacter runner, bool isForAnim = false)
        {
            // An animation-only call just starts the attack animation and deals no damage.
            if (isForAnim)
            {
                animator.SetTrigger(attackAnimation);
                return;
            }
            
            // Damages only a runner on another track (more than 0.1 apart) who is not swiping.
            // Dead, frozen or already-damaging enemies are skipped, so each life deals zone damage
            // at most once.
            if (Mathf.Abs(CurrentTrack - runner.CurrentTrack) > 0.1 && !runner.IsSwiping && !alreadyDamaged && !isDead && !IsFrozen)
            {
                GameManager.LastDamagingObstacle = null;
                runner.TakeDamage(zoneDamage);
                AudioManager.PlayAtPosition(attackSounds.Element(), transform.position, false, volumeCoef);
                alreadyDamaged = true;
            }
        }

        /// <summary>
        /// Calls base first for the sound and move statistics, then the death animation and the
        /// statistic for this type. A new EnemyType without a case here throws.
        /// </summary>
        protected override void OnKill()
        {
            base.OnKill();

            // Play death animation
            animator.SetTrigger(deathAnimation);
            
            // Request statistics
            switch (enemyType)
            {
                    case EnemyType.Patrolling:
                        GameManager.GameStatistics.PatrollingZombieKilled();
                        break;
                    case EnemyType.Normal:
                        GameManager.GameStatistics.NormalZombieKilled();
                        break;
                    case EnemyType.Shielded:
                        GameManager.GameStatistics.ShieldZombieKilled();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
            }
        }
    }
}
