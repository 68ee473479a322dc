using System;
using GALMEZA.StandardExtensions;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Synovik.Core.Character
{
    /// <summary>
    /// This class used to control running animation state machine using dynamic changing blend values with purpose
    /// of making arms and legs running animation looks randomisedly 
    /// </summary>
    [AddComponentMenu("Synovik/Runner/Runner animator")] 
    [RequireComponent(typeof(RunnerCharacter))]
    public class RunnerAnimationController : MonoBehaviour
    {
        [HeaderAttribute("Attached components"), SerializeField] 
        private RunnerCharacter runner;
        
        [SerializeField] private Animator animator;


        [HeaderAttribute("Animation names")]
        [SerializeField] private AnimEntry idleName;
        [SerializeField] private AnimEntry runningName;
        [SerializeField] private AnimEntry runningCoefName;
        [SerializeField] private AnimEntry movingLeftName;
        [SerializeField] private AnimEntry movingRightName;
        [SerializeField] private AnimEntry jumpingName;
        [SerializeField] private AnimEntry slidingName;
        [SerializeField] private AnimEntry slidingStateName;
        [SerializeField] private AnimEntry deadName;
        [SerializeField] private AnimEntry shootingStartedName;
        [SerializeField] private AnimEntry shotMade;
        [SerializeField] private AnimEntry shootingFinishedName;
        [SerializeField] private AnimEntry meleeLeftSwipe;
        [SerializeField] private AnimEntry meleeRightSwipe;
        [SerializeField] private AnimEntry meleeHit;
        [SerializeField] private AnimEntry meleeFullHitLeft;
        [SerializeField] private AnimEntry meleeFullHitRight;
        [SerializeField] private AnimEntry hitSpeed;
        [SerializeField] private AnimEntry damageRecieved;
        
        [HeaderAttribute("Other parameters")]
        [SerializeField] private float beforeHitDelay;
        
        // Maximum speed multiplyier for melee weapon swipe (In case of very close on track zombies)
        [SerializeField] private float maxHitSpeed;
        
        // Time after which melee layer will be released in usual fight with zombie (Post animation)
        [SerializeField] private float meleeLayerReleaseDelay;
        
        // How long after ending slide animation layer weight blending will be blocked
        [SerializeField] private float afterSlideLayerBlock;

        // How long after swipe event occured animation trigger will be blocked
        [SerializeField] private float swipeReleaseDelay;

        // Time (sec) when the latest slide action occured
        private float lastSlideTime;
        
        // Determines whether left swipe animation is blocked or vice versa. Using it to eliminate multiply animations
        // in case of shaking swipe
        private bool isLeftBlocked;
        
        // Determines whether right swipe animation is blocked or vice versa. Using it to eliminate multiply animations
        // in case of shaking swipe
        private bool isRightBlocked;
        
        // This event used mostly in audio stuff, allows anytime to know, when runner step making
        // (Used in audio controller for random step sound)
        public event Action RunnerStepped;

        // Event to tell audio controller to make sound of sword moving in the air
        public event Action HitStarted;

        // Event to tell about so called "intersection moment" to deal damage, used in Obstacle class
        public event Action HitHappened;

        // Event to tell about end of hitting animation
        public event Action HitFinished;
        
        // Determines whether melee weapon could be weighted
        public bool CanChangeMeleeWeight =>  Time.time > lastSlideTime + afterSlideLayerBlock;
        
        /// <summary>
        /// The static game events outlive the scene, so they are unsubscribed in OnDestroy.
        /// </summary>
        void Start()
        {
            // Set up all listening to runner actions
            TutorialManager.PlayerRespawned += OnRespawned;
            GameManager.GameStopPressed += OnGameStopPressed;
            GameManager.GameRestartPressed += OnRespawned;
            runner.StartedRunning += OnStartRunnng;

            runner.MovedLeft += OnMoveLeft;
            runner.MovedRight += OnMoveRight;
            
            runner.Jumped += OnJump;
            
            runner.Slided += OnSlide;
            
            runner.Died += OnDeath;
            
            runner.ShootingStarted += OnShootingStarted;
            runner.WeaponAimer.ShotMade += OnShotMade;
            runner.ShootingFinished += OnShootingFinished;
            
            runner.BeforeZombieDamaging += OnBeforeZombieDamaging;
            runner.AfterZombieDamaging += OnAfterZombieDamaging;
            runner.DamageTaken += OnDamageTaken;
            
            runner.EnemyAfterSwipeJumpHit += OnBeforeInstantZombieDamaging;
            runner.BeforeInstantZombieDamaging += OnBeforeInstantZombieDamaging;

            // Shouldn't start skins randomly
            OnSkinChanged(runner.CurrentSkin);
            runner.SkinChanged += OnSkinChanged;
        }

        private void OnDestroy()
        {
            TutorialManager.PlayerRespawned -= OnRespawned;
            GameManager.GameStopPressed -= OnGameStopPressed;
            GameManager.GameRestartPressed -= OnRespawned;
        }

        void Update()
        {
            // Change this two parameters only in case of port for speed
            animator.SetBool(slidingStateName, runner.IsSliding);
            // The running blend follows the speed ratio. Example: speed 12 at base 8 gives 1.5.
            animator.SetFloat(runningCoefName, runner.CurrentSpeed / runner.BaseSpeed);
        }

        /// <summary>
        /// Happened when runner make one step
        /// </summary>
        public void OnStep()
        {
            RunnerStepped?.Invoke();
        }

        private void OnBeforeZombieDamaging()
        {
            animator.SetTrigger(meleeHit);
        }
        
        private void OnAfterZombieDamaging()
        {
            // Layer 1 is the melee layer. Dropping its weight ends the melee pose.
            animator.SetLayerWeight(1, 0f);
            HitFinished?.Invoke();
        }

        // Second event happened in this process, when we are need to close hit window to make damage
        private void OnZombieHit()
        {
            HitHappened?.Invoke();
        }

        /// <summary>
        /// Called in case when melee weapon was used within close fight
        /// </summary>
        private void OnBeforeInstantZombieDamaging(float timeToHit)
        {
            
            // Cancels pending callbacks from an earlier hit, so a quick second hit does not
            // release the layer or fire damage early.
            CancelInvoke(nameof(OnAfterZombieDamaging));
            CancelInvoke(nameof(OnZombieHit));
            
            if (CanChangeMeleeWeight)
                animator.SetLayerWeight(1, 1f);
            
            // Scales the swing so it lands at timeToHit. Example: a delay of 0.3 and timeToHit
            // 0.15 gives speed 2. At 0.05 s or less, maxHitSpeed is used to avoid dividing by a
            // tiny value.
            float playAnimationCoef = timeToHit > 0.05f ? beforeHitDelay / timeToHit : maxHitSpeed;
            animator.SetFloat(hitSpeed, playAnimationCoef);
            
            // A switch to the left plays the left full hit. Every other value plays the right one.
            int hitAnimationName = runner.LastSwitchedDirection == RunnerCharacter.SideDirection.Left ? meleeFullHitLeft : meleeFullHitRight;
            animator.SetTrigger(hitAnimationName);
            
            HitStarted?.Invoke();
            Invoke(nameof(OnAfterZombieDamaging), meleeLayerReleaseDelay);
            // HitHappened fires after timeToHit, at the moment the swing reaches the enemy.
            Invoke(nameof(OnZombieHit), timeToHit);
        }

        private void OnShootingStarted()
        {
            animator.ResetTrigger(shootingStartedName);
            animator.ResetTrigger(shootingFinishedName);
            // Layer 2 is the shooting layer. Triggers are reset first so earlier start or finish
            // triggers do not fire stale transitions.
            animator.SetLayerWeight(2, 1);
            animator.SetTrigger(shootingStartedName);
        }

        private void OnShotMade()
        {
            animator.SetTrigger(shotMade);
        }

        private void OnShootingFinished()
        {
            animator.SetLayerWeight(2, 0);
            
            animator.SetTrigger(shootingFinishedName);
        }

        /// <summary>
        /// A skin carries its own animator, so every later call goes to the new one. Layers are
        /// reset so the new animator does not start mid-melee or mid-shot.
        /// </summary>
        private void OnSkinChanged(Skin newSkin)
        {
            if (newSkin != null)
            {
                // Change animator to new skin animator
                animator = newSkin.SkinAnimator;
                
                animator.ResetTrigger(runningName);
                animator.SetLayerWeight(1, 0);
                animator.SetLayerWeight(2, 0);
            }
        }
        
        /// <summary>
        /// Only a full restart clears the melee and shooting layers. A respawn only returns to
        /// idle.
        /// </summary>
        private void OnStopGame(bool isFullRestart)
        {
            animator.SetTrigger(idleName);
            if (isFullRestart)
            {
                animator.SetLayerWeight(1, 0);
                animator.SetLayerWeight(2, 0);
            }
        }
        
        private void OnRespawned()
        {
            OnStopGame(false);
        }

        private void OnGameStopPressed()
        {
            OnStopGame(true);
        }

        private void OnStartRunnng()
        {
            animator.SetTrigger(runningName);
        }
        
        private void OnMoveLeft()
        {
            // Blocks repeated left triggers for swipeReleaseDelay, so shaking swipes do not stack
            // animations. Both triggers are reset so a queued opposite move does not play.
            if (!isLeftBlocked)
            {
                animator.ResetTrigger(movingRightName);
                animator.ResetTrigger(movingLeftName);
            
                animator.SetTrigger(movingLeftName);
                isLeftBlocked = true;
                Invoke(nameof(ReleaseLeft), swipeReleaseDelay);
            }
        }
        
        private void OnMoveRight()
        {
            if (!isRightBlocked)
            {
                animator.ResetTrigger(movingRightName);
                animator.ResetTrigger(movingLeftName);

                animator.SetTrigger(movingRightName);
                isRightBlocked = true;
                Invoke(nameof(ReleaseRight), swipeReleaseDelay);
            }
        }

        
        private void OnJump()
        {
            animator.SetTrigger(jumpingName);
        }
        
        private void OnSlide()
        {
            animator.SetLayerWeight(1, 0f);
            animator.SetLayerWeight(2, 0f);
            // Saved for CanChangeMeleeWeight, which blocks the melee layer for
            // afterSlideLayerBlock seconds after a slide.
            lastSlideTime = Time.time;
        }

        private void OnDamageTaken()
        {
            // No hurt animation while sliding or on the hit that ends the last life, where death
            // plays instead.
            if (!runner.IsSliding && runner.NumberOfLives > 0)
            {
                animator.SetTrigger(damageRecieved);
            }
        }

        private void OnDeath()
        {
            animator.SetTrigger(deadName);
        }

        private void ReleaseLeft()
        {
            isLeftBlocked = false;
        }

        private void ReleaseRight()
        {
            isRightBlocked = false;
        }
    }
}
