/*
 * Base class for pooled enemies that sit on an Obstacle and react when the player enters it. Each
 * contact either damages the enemy, if it is frozen or the player's current action matches one of
 * the obstacle's destruction logics, or damages the player. Non-lethal damage hides the shields
 * and plays a short kick arc. Lethal damage goes through Kill, which runs the OnKill hook for
 * sound and statistics and then either plays a dissolving death kick or destroys the enemy at
 * once. Awake caches material instances once per object, and OnEnable restores all per-life state
 * each time a pooled instance is reused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Synovik.Audio;
using Synovik.Core.Character;
using Synovik.Core.Props.Obstacles;
using Synovik.Core.World;
using JetBrains.Annotations;
using GALMEZA.ObjectPooling;
using GALMEZA.StandardExtensions;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Synovik.Core.Props.Enemies
{
    /// <summary>
    /// Subclasses report their kind through EnemyClass and can extend OnEnable and OnKill.
    /// </summary>
    [RequireComponent(typeof(Obstacle), typeof(CharacterController)), SelectionBase]
    public abstract class Enemy : PoolableObject
    {
        public enum EnemyType
        {
            Patrolling,
            Normal,
            Shielded
        }
        
        [SerializeField] protected CharacterController characterController;
        
        // Normally enemy should die on contact, so if not it must bring death damage
        [SerializeField] private bool dieOnContact = true;
        
        [SerializeField] private Obstacle attachedObstacle;
        /// <summary>
        /// Copied into currentLives on every enable. With 1 the first qualifying hit kills. With 2
        /// the first hit strips the shields and kicks, and the second kills.
        /// </summary>
        [HeaderAttribute("Health parameters"), SerializeField] private int numberOfLives = 1;
        [SerializeField] private List<GameObject> shieldObjects;
        [SerializeField] private AudioClip shieldGoneSound;
        
        // Damage enemy make if player can't stop it
        [SerializeField, DrawIf("dieOnContact", false, DisablingType.DontDraw)]
        private RunnerCharacter.DamageType damageAmount;
        
        [SerializeField] private float kickDuration;
        [SerializeField] private float kickHeight;
        [SerializeField] private float kickDistance;
        [SerializeField, Range(0, 1)] protected float volumeCoef = 0.5f;
        
        [HeaderAttribute("Death parameters"), SerializeField] private bool hasDeathKick;
        [SerializeField] private float deathKickDuration;
        [SerializeField] private float deathKickHeight;
        [SerializeField] private float deathKickDistance;
        [SerializeField] private AudioClip[] deathSounds;

        // What to sent set to dissolve
        [SerializeField] Renderer[] dissolveMeshs;
        
        // Material to change after freeze
        [SerializeField] private Material freezeMaterial;
        
        // Freeze particles
        [SerializeField] private ParticleSystem freezeParticles;
        
        // Name of dissolve parameter
        [SerializeField] string dissolveName;
        
        // Enemy will rewrite this property to store own material instance
        List<Material> dissolveMaterials;
        
        // Enemy will rewrite material and store it in this property
        private Material frozenMaterialInstance;
        
        protected int currentLives;

        // This field is needed to recognize if enemy is allowed to play kiccking animation
        protected bool canBeHit;
        
        /// <summary>
        /// Makes Kill run only once per life. OnEnable clears it.
        /// </summary>
        protected bool isDead;
        
        public abstract EnemyType EnemyClass { get; }

        [HideInInspector] public Chunk ParentChunk;

        /// <summary>
        /// Set only through Initialize. It stays unchanged by movement or kicks.
        /// </summary>
        public float CurrentTrack { get; private set; }

        public bool IsFrozen { get; private set; }

        /// <summary>
        /// Renderer.materials hands back per-renderer material instances, so dissolve values set on
        /// them affect only this enemy. OnEnable later pairs renderer i with list entry i. That
        /// pairing holds only while each renderer carries one material and none is skipped as null.
        /// The frozen material is also copied here, so each enemy has its own frozen instance.
        /// </summary>
        private void Awake()
        {
            dissolveMaterials = new List<Material>();

            foreach (var rend in dissolveMeshs)
            {
                if (rend != null)
                {
                    dissolveMaterials.AddRange(rend.materials);
                }
            }
            
            // Create new material instance
            frozenMaterialInstance = new Material(freezeMaterial);
        }

        private void Start()
        {
            // Subscribed in Start rather than OnEnable, so reusing a pooled instance does not add
            // a second handler.
            attachedObstacle.PlayerEntered += OnCollidingWithPlayer;
        }

        protected virtual void OnEnable()
        {
            currentLives = numberOfLives;
            canBeHit = true;
            isDead = false;
            IsFrozen = false;
            // The obstacle is left destructible by other obstacles only while a kick is running.
            attachedObstacle.destructableByObstacle = false;
            
            foreach (var go in shieldObjects)
            {
                if(go != null)
                    go.SetActive(true);
            }
            
            // Retun all enemy materials to the non dissolved condition
            for(int i = 0; i < dissolveMeshs.Length; i++)
                dissolveMeshs[i].material = dissolveMaterials[i];
            
            // Dissolve is reset to 0, the value the death kick ramps up from.
            foreach (var material in dissolveMaterials)
            {
                // Check if material is null
                if (material != null)
                {
                    material.SetFloat(dissolveName, 0f);
                }
            }
            frozenMaterialInstance.SetFloat(dissolveName, 0f);
            // A previous freeze may have left the particles playing.
            freezeParticles.Stop();
        }

        public void Initialize(float track)
        {
            CurrentTrack = track;
        }

        /// <summary>
        /// Example: with 3 lives and damage 1, the first hit leaves 2 and the second leaves 1, and
        /// each of them hides the shields, plays the shield sound and kicks. The third hit reaches
        /// 0 and calls Kill. A value below zero also counts as dead.
        /// </summary>
        public void TakeDamage(int damageAmount = 1)
        {
            currentLives -= damageAmount;

            if (currentLives <= 0)
            {
                Kill();
            }
            else
            {
                foreach (var go in shieldObjects)
                {
                    if(go != null)
                        go.SetActive(false);
                }
                AudioManager.PlayAtPosition(shieldGoneSound, transform.position, false, volumeCoef); 
                // The kick clears canBeHit, so further contacts are ignored until it finishes.
                StartCoroutine(Kick());
            }
        }

        public void Kill()
        {
            if (isDead)
            {
                return;
            }
            
            isDead = true;

            if (ParentChunk != null)
            {
                // Taken off the chunk's enemy list before the death effects start.
                ParentChunk.ParentedEnemies.Remove(this);
            }
            
            // OnKill runs before the death kick or Destroy, so subclasses can start their death
            // animation and count statistics while the object is still active.
            OnKill();
            
            if (hasDeathKick)
            {
                StartCoroutine(Kick(true));
            }
            else
            {
                Destroy();
            }
        }

        /// <summary>
        /// Every renderer is switched to the single frozen instance until the next OnEnable
        /// restores the cached materials. While frozen, any player contact damages the enemy, and
        /// the death kick dissolves only the frozen material.
        /// </summary>
        public void Freeze()
        {
            IsFrozen = true;
            
            // Change all materials to frozen material
            foreach (var rend in dissolveMeshs)
            {
                rend.material = frozenMaterialInstance;
            }
            freezeParticles.Play();
        }

        /// <summary>
        /// The swipe, slide and jump flags are checked separately, so a kill during two actions at
        /// once is counted for both.
        /// </summary>
        protected virtual void OnKill()
        {
            AudioManager.PlayAtPosition(deathSounds.Element(), transform.position, false, volumeCoef);
            
            // Add some logic for statistics
            if (GameManager.PlayerCharacter.IsSwiping)
            {
                GameManager.GameStatistics.ZombiesKilledBySwipe();
            }

            if (GameManager.PlayerCharacter.IsSliding)
            {
                GameManager.GameStatistics.ZombiesKilledBySlide();
            }

            if (GameManager.PlayerCharacter.IsJumping)
            {
                GameManager.GameStatistics.ZombiesKilledByJump();
            }
        }
        
        /// <summary>
        /// When the player cannot damage the enemy, the player takes damageAmount. Then the enemy
        /// either dies, or has its obstacle interaction reset so a later contact can register
        /// again.
        /// </summary>
        private void OnCollidingWithPlayer(Obstacle obstacle, RunnerCharacter runner)
        {
            if (!canBeHit)
            {
                return;
            }
            
            // Check whether player can fight with enemy
            if (CanBeDamagedByPlayer(runner))
            {
                TakeDamage();
                runner.RunnerEffects.PlayHitEffect();
            }
            else
            {
                GameManager.LastDamagingObstacle = null;
                runner.TakeDamage(damageAmount);
                if (dieOnContact)
                {
                    Kill();
                }
                else
                {
                    attachedObstacle.ResetInteracted();
                }
            }
        }
        
        // Check if player can fight with enemy by his actions
        private bool CanBeDamagedByPlayer([NotNull] RunnerCharacter character)
        {
            if (IsFrozen)
            {
                return true;
            }
            
            // Returns true at the first destruction logic the player's state satisfies. An empty
            // list returns false, so an unfrozen enemy then always damages the player.
            foreach (var logic in attachedObstacle.DestructionType)
            {
                var shouldDestruct = false;
                switch (logic)
                {
                        case DestructionLogic.Common:
                            shouldDestruct = true;
                            break;
                        case DestructionLogic.Sliding:
                            shouldDestruct = character.IsSliding;
                            break;
                        case DestructionLogic.Jumping:
                            shouldDestruct = character.IsJumping;
                            break;
                        case DestructionLogic.Swiping:
                            shouldDestruct = character.IsSwiping;
                            break;
                        case DestructionLogic.AfterSwiping:
                            shouldDestruct = character.IsAfterSwipe;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                }

                if (shouldDestruct)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The horizontal move is linear from start to end. The height uses PingPong(t, 0.5), which
        /// rises to 0.5 at the midpoint and falls back, so the peak is half of the kick height. The
        /// death kick doubles duration and distance, but not height. For example, a death kick
        /// duration of 0.5 gives 1 s; at 0.25 s the enemy is a quarter of the way along, a quarter
        /// of the kick height up, and dissolved to 0.5.
        /// </summary>
        private IEnumerator Kick(bool isDeathKick = false)
        {
            // We cannot hit when kiccking
            canBeHit = false;

            attachedObstacle.destructableByObstacle = true;
            
            float currentKickTime = 0;
            
            float verticalStartPosition = transform.position.y;
            Vector3 startingPosition = transform.position;
            
            float currentKickDuration = isDeathKick ? deathKickDuration * 2f : kickDuration;
            float currentKickHeight =  isDeathKick ? deathKickHeight : kickHeight;
           
            float currentDistance = isDeathKick ? deathKickDistance * 2f : kickDistance;

            Vector3 endingPosition = startingPosition + transform.forward * currentDistance;
            
            while (currentKickTime < currentKickDuration)
            {
                Vector3 currentPosition = Vector3.Lerp(startingPosition, endingPosition, currentKickTime / currentKickDuration);
                currentPosition = currentPosition.SetY(Mathf.Lerp(verticalStartPosition, verticalStartPosition + currentKickHeight, Mathf.PingPong(currentKickTime / currentKickDuration, 0.5f)));

                transform.position = currentPosition;

                if (isDeathKick)
                {
                    if (IsFrozen)
                    {
                        // The dissolve value is doubled and clamped, so it reaches 1 halfway
                        // through and stays there for the rest of the kick.
                        frozenMaterialInstance.SetFloat(dissolveName, Mathf.Clamp01(2 * currentKickTime / currentKickDuration));
                    }
                    else
                    {
                        foreach (var material in dissolveMaterials)
                        {
                            // Check if material is null
                            if (material != null)
                            {
                                material.SetFloat(dissolveName, Mathf.Clamp01(2 * currentKickTime / currentKickDuration));
                            }
                        }
                    }
                }
                    
                // Time is advanced after the pose is applied, so the last frame shown has progress
                // just under 1.
                currentKickTime += Time.deltaTime;
                    
                yield return null;
            }

            // Hits are re-enabled and the obstacle interaction is reset only after the whole arc
            // has played.
            attachedObstacle.destructableByObstacle = false;

            canBeHit = true;
            attachedObstacle.ResetInteracted();

            if (isDeathKick)
            {
                Destroy();
            }
        }
    }
}
