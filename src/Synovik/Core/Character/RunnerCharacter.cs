/*
 * Drives a three-lane runner character in Unity. It runs forward along the current chunk, switches
 * between tracks -1, 0 and 1, jumps with curve-shaped gravity, slides by shrinking its colliders,
 * and can leap onto an enemy right after a lane change. Input methods such as MoveToSide, Jump and
 * Slide mostly set state, and Update consumes it each frame: it recomputes the speed coefficient,
 * raycasts down for chunk and ground state, then moves and applies gravity. Lives live in
 * NumberOfLives, whose setter raises DamageTaken, which this component handles itself by dying or
 * starting blinking invincibility. Invincibility and obstacle overlap both toggle physics layer
 * collisions. Skins and weapons are picked from PlayerDataManager data by InfoID, and weapons are
 * parented to bones of the current skin, so a skin must be equipped first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Synovik.Core.Camera;
using Synovik.Core.Character.Boosters;
using Synovik.Core.Character.Weapons;
using Synovik.Core.Props.Obstacles;
using Synovik.Core.World;
using Synovik.Meta.Data;
using Synovik.Meta.Equipment;
using NaughtyAttributes;
using GALMEZA.StandardExtensions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

namespace Synovik.Core.Character
{
    /// <summary>
    /// The CharacterController and the CapsuleCollider are resized together while sliding, so both
    /// must stay on this object.
    /// </summary>
    [AddComponentMenu("Synovik/Runner/Runner character")]
    [RequireComponent(typeof(CharacterController), typeof(CapsuleCollider), typeof(Rigidbody))]
    public class RunnerCharacter : MonoBehaviour
    {
        /// <summary>
        /// Weak removes one life. Deadly sets lives to zero and first switches collisions to the
        /// invincible mask.
        /// </summary>
        public enum DamageType
        {
            Weak,
            Deadly,
        }

        /// <summary>
        /// Mapped to -1 for Left and +1 for Right wherever a track offset or sideways sign is
        /// needed.
        /// </summary>
        public enum SideDirection
        {
            Left,
            Right,
        }

        [Header("Attached components")]
        [SerializeField] private CharacterController characterController;

        [SerializeField] private CharacterPlayerController characterPlayerController;
        [SerializeField] private RunnerAnimationController runnerAnimationController;

        [SerializeField] private WeaponAimer weaponAimer;
        [SerializeField] private RunnerCoinMagnet coinMagnet;
        [SerializeField] private RunnerEffects runnerEffects;
        [SerializeField] private CapsuleCollider attachedCollider;
        /// <summary>
        /// Start replaces this with the result of FindObjectOfType, so the serialized reference is
        /// overwritten at runtime.
        /// </summary>
        [SerializeField] private CameraController attachedCameraController;

        public CameraController CameraController => attachedCameraController;
        public CharacterPlayerController CharacterPlayerController => characterPlayerController;
        public RunnerAnimationController RunnerAnimationController => runnerAnimationController;

        public WeaponAimer WeaponAimer => weaponAimer;
        public RunnerCoinMagnet CoinMagnet => coinMagnet;
        public RunnerEffects RunnerEffects => runnerEffects;

        [Header("Weapons")]
        [SerializeField, ReorderableList, ContextMenuItem("Find weapons", "TryFindWeapons")] private List<Weapon> weapons;
        /// <summary>
        /// Matched by SkinData.InfoID with First, so a current skin id with no entry here throws.
        /// </summary>
        [SerializeField, ReorderableList] private List<Skin> skins;

        [Header("Running parameters")]
        [SerializeField] private int defaultNumberOfLives;

        /// <summary>
        /// Seconds between StartRunning and IsRunning becoming true.
        /// </summary>
        [SerializeField] private float runningDelay;
        [SerializeField] private float runningSpeed;
        /// <summary>
        /// Scaled by GameManager.DifficultyCoefficent. For example, runningSpeed 10, additional 5
        /// and difficulty 2 give CurrentSpeed 20 and speedCoefficient 2.
        /// </summary>
        [SerializeField] private float additionalRunningSpeed;
        /// <summary>
        /// Lateral speed in units per second for lane changes. MoveToSide also uses it as the ratio
        /// of forward to sideways travel for its look-ahead ray.
        /// </summary>
        [SerializeField] private float horizontalSpeed;

        [Header("Other movement parameters")]
        [SerializeField] private float slidingDuration;

        [SerializeField] [Range(0f, 2f)] private float slidingSpeedCoef = 1f;
        /// <summary>
        /// Replaces the vertical speed outright when Slide is called mid-jump.
        /// </summary>
        [SerializeField] private float slideDuringJumpAdditionSpeed;
        /// <summary>
        /// Length of the IsAfterSwipe window after the last frame with a lateral step.
        /// </summary>
        [SerializeField] private float afterSwipeDuration;

        /// <summary>
        /// The launch speed is sqrt(2 * jumpHeight * |gravity| * speedCoefficient). For example, 2
        /// units with gravity -9.81 and coefficient 1 gives about 6.26 units per second.
        /// </summary>
        [SerializeField] private float jumpHeight;
        [SerializeField] private float jumpDuration;
        /// <summary>
        /// Evaluated at currentJumpTime / jumpDuration while rising, and multiplies gravity.
        /// </summary>
        [SerializeField] private AnimationCurve jumpUpCurve;
        [SerializeField] private float jumpDownDuration;
        /// <summary>
        /// Evaluated at the time since the apex divided by jumpDownDuration while falling.
        /// </summary>
        [SerializeField] private AnimationCurve jumpDownCurve;
        /// <summary>
        /// When set, MoveToSide refuses a lane change if either of its two side raycasts hits.
        /// </summary>
        [SerializeField] private bool blockSideMoveOnEnviorment;
        [SerializeField] private LayerMask enviormentLayerMask;
        [SerializeField] private LayerMask obstacleLayerMask;

        [Header("After swipe settings")]
        [SerializeField] private bool checkEnemyAfterSwipe;

        /// <summary>
        /// The distance limit is min(afterSwipeHitMaxDuration * CurrentSpeed,
        /// afterSwipeHitMaxDistance). For example, 0.5 s at speed 20 is 10, capped by a max
        /// distance of 8 to give 8.
        /// </summary>
        [SerializeField] private float afterSwipeHitMaxDuration;
        [SerializeField] private float afterSwipeHitMaxDistance;
        [SerializeField] private float afterSwipeHitMaxHeight;

        /// <summary>
        /// Evaluated at timeToImpact / afterSwipeHitMaxDuration to scale afterSwipeHitMaxHeight for
        /// each leap.
        /// </summary>
        [FormerlySerializedAs("afterSwipeHitHeightCurve")] [SerializeField]
        private AnimationCurve afterSwipeHitMaxHeightCurve;

        /// <summary>
        /// Arc shape over normalized leap time, multiplied by the scaled maximum height.
        /// </summary>
        [SerializeField] private AnimationCurve afterSwipeHitHeighttCurve;
        [SerializeField] private bool ignoreHeightDifference;
        /// <summary>
        /// The enemy must be less than upMaxHeightDifference above and less than
        /// downMaxHeightDifference below, unless ignoreHeightDifference is set.
        /// </summary>
        [SerializeField] private float upMaxHeightDifference;
        [SerializeField] private float downMaxHeightDifference;

        [Header("Invincibility settings")]
        [SerializeField] private float invicibilityDuration;

        [SerializeField] private string blinkPropertyName;
        /// <summary>
        /// Recomputed from blinkPropertyName in Start, so the serialized value is only shown in the
        /// inspector.
        /// </summary>
        [SerializeField, GALMEZA.EditorExtensions.ReadOnly] private int blinkPropertyID;
        [SerializeField] private float blinkingValue = 1f;
        /// <summary>
        /// The blink is on for blinkingDuration, then off for blinkingTimeout, alternating.
        /// </summary>
        [SerializeField] private float blinkingDuration;
        [SerializeField] private float blinkingTimeout;
        /// <summary>
        /// SetObstacleCollisionMask turns this mask into a layer index with log2. For example,
        /// value 256 gives layer 8, so the mask is expected to hold one layer.
        /// </summary>
        [SerializeField] private LayerMask enviormentLayer;
        [SerializeField] private LayerMask enviormentTriggerLayer;

        [Header("Other settings")]
        [SerializeField] private float groundDistance = 0.1f;

        [SerializeField] private LayerMask groundLayerMask;

        [Header("Public events")]
        [SerializeField] private UnityEvent onHit;

        /// <summary>
        /// Volumetric obstacles currently overlapped. While non-empty, environment collisions are
        /// not re-enabled. Initialize replaces the list.
        /// </summary>
        public List<VolumetricObstacle> EnteredObstacles;

        private int numberOfLives;
        private int maxNumberOfLives;
        private int collectedCoins;
        /// <summary>
        /// Kept so that a new StartInvincibility can stop the running one.
        /// </summary>
        private Coroutine invincibilityCoroutine;
        private bool isInvicible;
        /// <summary>
        /// True while KillingZombieInFront runs. It suppresses the lateral step, gravity and lane
        /// changes.
        /// </summary>
        private bool isPerfomingAfterSwipeHit;
        /// <summary>
        /// Only -1, 0 or 1. MoveToSide clamps it and FixCurrentTrack moves it off blocked tracks.
        /// </summary>
        private int currentTrack;
        /// <summary>
        /// Units per second along world up. It is zeroed whenever grounded and integrated while
        /// airborne.
        /// </summary>
        private float verticalSpeed;
        /// <summary>
        /// Set by Jump and consumed by the next grounded ApplyGravity, which performs the actual
        /// launch.
        /// </summary>
        private bool isJumpingFrame;
        /// <summary>
        /// A slide requested mid-jump. It is fired by ApplyGravity on landing, at most once per
        /// jump.
        /// </summary>
        private bool isSlidingExpected;
        private float currentRunningDistance;
        private bool slideBlocked;
        private bool jumpBlocked;
        private bool isDead;
        /// <summary>
        /// Recomputed at the start of every Update and scales forward speed, gravity and jump
        /// launch.
        /// </summary>
        private float speedCoefficient;

        //jumping
        private float currentJumpTime;

        /// <summary>
        /// Airborne time at which vertical speed first turned negative, used to time the down
        /// curve.
        /// </summary>
        private float currentJumpUpDuration;

        //after swipe
        private float afterSwipeStartTime;

        /// <summary>
        /// Holds any of -1, 0 and 1. It is rebuilt on a fresh Initialize and kept on a continue
        /// restart.
        /// </summary>
        private HashSet<int> blockedTracks;

        //equipment
        private Skin currentSkin;
        private Weapon currentMeleeWeapon;
        private Weapon currentRangeWeapon;
        /// <summary>
        /// Booster timers. A fresh Initialize stops them, so their Deactivate calls never run.
        /// </summary>
        private List<Coroutine> activeBoostersCoroutines;
        private Coroutine swipeCoroutine;
        private Coroutine slidingCoroutine;

        //sliding
        private float slidingStartTime;

        /// <summary>
        /// The argument is the continueRestart flag passed to Initialize.
        /// </summary>
        public event Action<bool> PlayerRespawned;
        public event Action<Skin> SkinChanged;
        public event Action<Booster, float> BoosterActivated;
        public event Action DamageTaken;
        public event Action HealthChanged;
        public event Action StoppedRunning;
        public event Action StartedRunning;
        public event Action Jumped;
        public event Action Slided;
        public event Action SlidingStopped;
        public event Action MovedLeft;
        public event Action MovedRight;
        public event Action Died;
        public event Action ShootingStarted;
        public event Action ShootingFinished;
        /// <summary>
        /// The argument is the leap's time to impact in seconds.
        /// </summary>
        public event Action<float> EnemyAfterSwipeJumpHit;
        public event Action BeforeZombieDamaging;
        public event Action AfterZombieDamaging;
        public event Action<float> BeforeInstantZombieDamaging;

        /// <summary>
        /// Subscribes to equipment changes, hides every weapon and skin, then equips the current
        /// skin before Initialize equips weapons, because weapons are parented to the skin's bones.
        /// </summary>
        private void Start()
        {
            if (ManagerSingleton<PlayerDataManager>.IsInstantiated)
            {
                ManagerSingleton<PlayerDataManager>.Instance.EquipmentData.WeaponsChanged += EquipWeapon;
                ManagerSingleton<PlayerDataManager>.Instance.EquipmentData.SkinChanged += EquipSkinWithDelay;
            }

            foreach (Weapon weapon in weapons)
            {
                weapon.gameObject.SetActive(false);
            }

            foreach (Skin skin in skins)
            {
                skin.gameObject.SetActive(false);
            }


            // Events are suppressed for the initial skin. This reads PlayerDataManager.Instance
            // directly, unlike the guarded subscription above.
            EquipSkin(true);

            activeBoostersCoroutines = new List<Coroutine>();

            attachedCameraController = FindObjectOfType<CameraController>();

            blinkPropertyID = Shader.PropertyToID(blinkPropertyName);

            // The component handles its own damage event to decide between death and
            // invincibility.
            DamageTaken += OnDamageTaken;

            // Must exist before Initialize, whose SetTrackBlockers call removes entries from it.
            blockedTracks = new HashSet<int>();
            Initialize(0, false);
        }

        /// <summary>
        /// Removes only the two equipment handlers added in Start.
        /// </summary>
        private void OnDestroy()
        {
            if (ManagerSingleton<PlayerDataManager>.IsInstantiated)
            {
                ManagerSingleton<PlayerDataManager>.Instance.EquipmentData.WeaponsChanged -= EquipWeapon;
                ManagerSingleton<PlayerDataManager>.Instance.EquipmentData.SkinChanged -= EquipSkinWithDelay;
            }
        }

        /// <summary>
        /// Uses the inspector invincibility duration for the continue-restart case.
        /// </summary>
        public void Initialize(int track, bool continueRestart)
        {
            Initialize(track, continueRestart, invicibilityDuration);
        }

        /// <summary>
        /// Resets lives, track and state for a new run. With continueRestart it keeps track
        /// blockers, boosters, shield, magnet and aimer, and grants invincibility. Otherwise it
        /// clears all of them.
        /// </summary>
        public void Initialize(int track, bool continueRestart, float invincibilityTime)
        {
            UnequipWeapons();

            maxNumberOfLives = defaultNumberOfLives;
            numberOfLives = defaultNumberOfLives;
            // Lives are written to the field directly, so DamageTaken is never raised by a reset.
            HealthChanged?.Invoke();

            currentTrack = track;

            if (!continueRestart)
            {
                // Clears all lane, jump and slide blocks, then FixCurrentTrack runs with nothing
                // blocked.
                SetTrackBlockers(false, false, false, false, false);
            }

            SetObstacleCollisionMask(false, true);

            if (continueRestart)
            {
                StartInvincibility(invincibilityTime, Color.white);
            }

            isDead = false;
            isPerfomingAfterSwipeHit = false;

            if (!continueRestart)
            {
                foreach (Coroutine boosterCoroutine in activeBoostersCoroutines)
                {
                    if (boosterCoroutine != null)
                        StopCoroutine(boosterCoroutine);
                }

                RunnerEffects.ActivateShieldEffect(false);
                coinMagnet.ActivateMagnet(false);
            }

            if (!continueRestart)
                blockedTracks = new HashSet<int>();
            EnteredObstacles = new List<VolumetricObstacle>();
            // Clears any external override so Update resumes PerformMovement.
            MovementOverriden = false;

            if (!continueRestart)
                weaponAimer.SetActiveState(false, 0);

            EquipWeapon();

            verticalSpeed = 0;
            PlayerRespawned?.Invoke(continueRestart);
        }

        /// <summary>
        /// Updates the chunk and ground state before moving, so PerformMovement and ApplyGravity
        /// use this frame's values.
        /// </summary>
        private void Update()
        {
            // Divides by runningSpeed, so it must be nonzero. The product runningSpeed *
            // speedCoefficient equals CurrentSpeed.
            speedCoefficient = 1 + GameManager.DifficultyCoefficent * additionalRunningSpeed / runningSpeed;
            UpdateCurrentChunk();
            if (IsRunning && !MovementOverriden)
            {
                PerformMovement();
            }

            // Gravity stops once the character is at y -15 or lower, and while the leap coroutine
            // drives vertical motion itself.
            if (transform.position.y > -15 && !isPerfomingAfterSwipeHit)
            {
                ApplyGravity();
            }
        }

        /// <summary>
        /// Handler for EquipmentData.SkinChanged. It equips the new skin after 0.1 s with the
        /// SkinChanged event raised.
        /// </summary>
        public void EquipSkinWithDelay()
        {
            Invoke(nameof(EquipSkinAfterDelay), 0.1f);
        }

        void EquipSkinAfterDelay()
        {
            EquipSkin(false);
        }

        /// <summary>
        /// Unequips the old skin and finds the new one by InfoID. It refreshes the renderer and
        /// material used for blinking, and reattaches weapons to the new skin's bones. If the data
        /// has no current skin, currentSkin keeps the unequipped old one.
        /// </summary>
        public void EquipSkin(bool supressEventCall = false)
        {
            if (currentSkin != null)
                currentSkin.Unequip();

            Equipment newSkin = ManagerSingleton<PlayerDataManager>.Instance.EquipmentData.CurrentSkin;
            if (newSkin != null)
            {
                currentSkin = skins.First(skin => skin.SkinData.InfoID == newSkin.Data.InfoID);
                currentSkin.Equip();
                skinRenderer = currentSkin.SkinRenderer;
                skinMaterial = currentSkin.SkinMaterial;

                if (!supressEventCall)
                    SkinChanged?.Invoke(currentSkin);

                if (currentMeleeWeapon != null)
                {
                    currentMeleeWeapon.transform.SetParent(currentSkin.HandBone);
                    currentMeleeWeapon.CorrectHandPosition();
                }

                // Passing !IsRangeWeaponInHands keeps whichever weapon was in hand there on the
                // new skin.
                if (currentRangeWeapon != null)
                    SwapWeaponPositions(!IsRangeWeaponInHands);
            }
        }

        /// <summary>
        /// Handler for EquipmentData.WeaponsChanged, also called by Initialize. Only the melee slot
        /// is replaced, and a range weapon is left as it is.
        /// </summary>
        public void EquipWeapon()
        {
            if (currentMeleeWeapon != null)
                UnequipWeapons();

            Equipment newMeleeWeapon = ManagerSingleton<PlayerDataManager>.IsInstantiated
                ? ManagerSingleton<PlayerDataManager>.Instance.EquipmentData.CurrentMeleeWeapon
                : null;
            if (newMeleeWeapon != null)
            {
                EquipMeleeWeapon(newMeleeWeapon.Data.InfoID);
            }
        }

        /// <summary>
        /// Without a match, currentMeleeWeapon becomes null and nothing is equipped. Requires
        /// currentSkin to be set.
        /// </summary>
        public void EquipMeleeWeapon(int id)
        {
            currentMeleeWeapon = weapons.FirstOrDefault(weapon => weapon.EquipmentData.InfoID == id);

            if (currentMeleeWeapon != null)
            {
                currentMeleeWeapon.Equip();
                currentMeleeWeapon.transform.SetParent(currentSkin.HandBone);
                currentMeleeWeapon.CorrectHandPosition();
            }
        }

        /// <summary>
        /// Places the range weapon on the back bone. IsRangeWeaponInHands is left unchanged.
        /// </summary>
        public void EquipRangeWeapon(int id)
        {
            currentRangeWeapon = weapons.FirstOrDefault(weapon => weapon.EquipmentData.InfoID == id);

            if (currentRangeWeapon != null)
            {
                currentRangeWeapon.Equip();
                currentRangeWeapon.transform.SetParent(currentSkin.BackBone);
                currentRangeWeapon.CorrectBackPosition();
            }
        }

        public RangeWeapon CurrentRangeWeapon => currentRangeWeapon as RangeWeapon;
        public Weapon CurrentMeleeWeapon => currentMeleeWeapon;
        public Skin CurrentSkin => currentSkin;

        public void UnequipRangeWeapon()
        {
            if (currentRangeWeapon != null)
            {
                currentRangeWeapon.Uneqiup();
                currentRangeWeapon = null;
            }
        }

        /// <summary>
        /// Releases only the melee slot. The range weapon needs UnequipRangeWeapon.
        /// </summary>
        public void UnequipWeapons()
        {
            if (currentMeleeWeapon != null)
            {
                currentMeleeWeapon.Uneqiup();
                currentMeleeWeapon = null;
            }
        }

        /// <summary>
        /// Set only by SwapWeaponPositions.
        /// </summary>
        public bool IsRangeWeaponInHands { get; private set; }

        /// <summary>
        /// Puts one weapon on the hand bone and the other on the back bone. Either slot may be
        /// empty.
        /// </summary>
        public void SwapWeaponPositions(bool isMeleeInHands)
        {
            if (isMeleeInHands)
            {
                if (currentMeleeWeapon != null)
                {
                    currentMeleeWeapon.transform.SetParent(currentSkin.HandBone);
                    currentMeleeWeapon.CorrectHandPosition();
                }

                if (currentRangeWeapon != null)
                {
                    currentRangeWeapon.transform.SetParent(currentSkin.BackBone);
                    currentRangeWeapon.CorrectBackPosition();
                }
            }
            else
            {
                if (currentRangeWeapon != null)
                {
                    currentRangeWeapon.transform.SetParent(currentSkin.HandBone);
                    currentRangeWeapon.CorrectHandPosition();
                }

                if (currentMeleeWeapon != null)
                {
                    currentMeleeWeapon.transform.SetParent(currentSkin.BackBone);
                    currentMeleeWeapon.CorrectBackPosition();
                }
            }

            IsRangeWeaponInHands = !isMeleeInHands;
        }

        #region Conditions

        /// <summary>
        /// Becomes true only after runningDelay, and every input method ignores calls until then.
        /// </summary>
        public bool IsRunning { get; private set; }
        public bool IsJumping { get; private set; }
        public bool IsSliding { get; private set; }
        public bool IsSwiping { get; private set; }

        public bool IsInvincible
        {
            get { return isInvicible; }
            private set { isInvicible = value; }
        }

        /// <summary>
        /// For example, with afterSwipeDuration 0.3 and the last lateral step at 5.0 s, this stays
        /// true until 5.3 s.
        /// </summary>
        public bool IsAfterSwipe => Time.time < afterSwipeDuration + afterSwipeStartTime;
        public SideDirection LastSwitchedDirection { get; private set; }
        public int CurrentTrack => currentTrack;
        /// <summary>
        /// While true, Update skips forward and lateral movement, but gravity still applies.
        /// </summary>
        public bool MovementOverriden { get; set; }
        public bool IsGrounded { get; private set; }

        /// <summary>
        /// Any decrease while running raises DamageTaken before HealthChanged. Increases, or
        /// changes while not running, raise only HealthChanged. For example, 3 to 2 while running
        /// triggers OnDamageTaken and then invincibility.
        /// </summary>
        public int NumberOfLives
        {
            get
            {
                return numberOfLives;
            }
            set
            {
                bool isDamage = value < numberOfLives;
                numberOfLives = value;

                if (isDamage && IsRunning)
                {
                    DamageTaken?.Invoke();
                }

                HealthChanged?.Invoke();
            }
        }

        /// <summary>
        /// Shifts current lives by the same difference. For example, max 3 with lives 2 set to max
        /// 5 gives lives 4. Lowering the max while running counts as damage.
        /// </summary>
        public int MaxNumberOfLives
        {
            get
            {
                return maxNumberOfLives;
            }
            set
            {
                int difference = value - maxNumberOfLives;
                maxNumberOfLives = value;
                NumberOfLives += difference;
            }
        }

        #endregion

        /// <summary>
        /// Each flag adds or removes its track, so the call overwrites all blockers. Afterwards
        /// FixCurrentTrack moves the character off a blocked track.
        /// </summary>
        public void SetTrackBlockers(bool blockLeft, bool blockMid, bool blockRight, bool blockJump = false, bool blockSlide = false)
        {
            if (blockLeft)
            {
                blockedTracks.Add(-1);
            }
            else
            {
                blockedTracks.Remove(-1);
            }

            if (blockMid)
            {
                blockedTracks.Add(0);
            }
            else
            {
                blockedTracks.Remove(0);
            }

            if (blockRight)
            {
                blockedTracks.Add(1);
            }
            else
            {
                blockedTracks.Remove(1);
            }

            slideBlocked = blockSlide;
            jumpBlocked = blockJump;

            FixCurrentTrack();
        }

        #region Performing actions

        /// <summary>
        /// Resets distance and raises StartedRunning at once, while IsRunning turns true only after
        /// the delay.
        /// </summary>
        public void StartRunning()
        {
            Invoke(nameof(StartRunDelayed), runningDelay);
            currentRunningDistance = 0f;
            StartedRunning?.Invoke();
        }

        private void StartRunDelayed()
        {
            IsRunning = true;
        }

        /// <summary>
        /// Stops the leap coroutine and clears its flag so gravity and lane changes resume. A slide
        /// in progress keeps running.
        /// </summary>
        public void StopRunning()
        {
            IsRunning = false;
            if (swipeCoroutine != null)
                StopCoroutine(swipeCoroutine);
            isPerfomingAfterSwipeHit = false;
            StoppedRunning?.Invoke();
        }

        /// <summary>
        /// At an edge track the clamp leaves newTrack equal to currentTrack. For example, moving
        /// right on track 1 raises no event and starts no leap.
        /// </summary>
        public void MoveToSide(SideDirection sideDirection)
        {
            if (!IsRunning || isPerfomingAfterSwipeHit) return;

            int direction = sideDirection == SideDirection.Left ? -1 : 1;
            int newTrack = Mathf.Clamp(currentTrack + direction, -1, 1);

            bool isSideFree = true;

            if (blockSideMoveOnEnviorment)
            {
                // Diagonal look-ahead ray sized to where the character will be when the lane
                // change completes. For example, speed 20, horizontalSpeed 10 and width 2 give a
                // ray of (±2 sideways, 4 forward), about 4.47 long.
                Vector3 extendedRayDirection =
                    (transform.right * direction + transform.forward * (CurrentSpeed / horizontalSpeed)) *
                    GameManager.CurrentTrackWidth;
                bool isFreeFromEnviorment = !Physics.Raycast(transform.position + Vector3.up, extendedRayDirection.normalized, extendedRayDirection.magnitude,
                        enviormentLayerMask);
                Debug.DrawRay(transform.position + Vector3.up, extendedRayDirection,
                    isFreeFromEnviorment ? Color.green : Color.red, 1);

                // Straight sideways check one track width long, at half a unit up.
                bool isFreeFromObstacles = !Physics.Raycast(transform.position + Vector3.up / 2, transform.right * direction,
                    GameManager.CurrentTrackWidth, obstacleLayerMask);
                Debug.DrawRay(transform.position + Vector3.up / 2, transform.right * direction *
                    GameManager.CurrentTrackWidth,
                    isFreeFromObstacles ? Color.green : Color.red, 1);

                isSideFree = isFreeFromObstacles && isFreeFromEnviorment;
            }

            if (!blockedTracks.Contains(newTrack) && isSideFree)
            {
                if (currentTrack != newTrack)
                {
                    LastSwitchedDirection = sideDirection;
                }

                int oldTrack = currentTrack;
                currentTrack = newTrack;

                // Events fire after currentTrack changes, so PerformAfterSwipeAction searches for
                // enemies on the new track.
                if (oldTrack > newTrack)
                {
                    MovedLeft?.Invoke();
                    PerformAfterSwipeAction(sideDirection);
                }

                if (oldTrack < newTrack)
                {
                    MovedRight?.Invoke();
                    PerformAfterSwipeAction(sideDirection);
                }
            }
        }

        /// <summary>
        /// Cancels an active slide and restores the colliders first. Further calls while IsJumping
        /// do nothing, and the launch waits for a grounded ApplyGravity frame.
        /// </summary>
        public void Jump()
        {
            if (!IsRunning || jumpBlocked) return;

            if (IsSliding)
            {
                StopCoroutine(slidingCoroutine);
                OnSlidingStop();
            }

            if (!IsJumping)
            {
                IsJumping = true;
                isJumpingFrame = true;
                Jumped?.Invoke();
            }
        }

        /// <summary>
        /// Three cases. Mid-jump, a slide is queued and vertical speed is replaced, once per jump.
        /// On the ground and not sliding, a slide starts. While sliding, the slide is extended.
        /// Falling without a jump counts as not jumping and starts a slide.
        /// </summary>
        public void Slide()
        {
            if (!IsRunning || slideBlocked) return;

            if (IsJumping && !isSlidingExpected)
            {
                verticalSpeed = slideDuringJumpAdditionSpeed;
                isSlidingExpected = true;
            }
            else if (!IsSliding)
            {
                slidingStartTime = Time.time;
                Slided?.Invoke();
                slidingCoroutine = StartCoroutine(SlidingAction());
            }
            else
            {
                slidingStartTime = Time.time;
            }
        }

        /// <summary>
        /// Ignored while invincible unless forced. Unknown enum values throw.
        /// </summary>
        public void TakeDamage(DamageType damageType, bool ignoreInvicibility = false)
        {
            if (isInvicible && !ignoreInvicibility) return;

            switch (damageType)
            {
                case DamageType.Weak:
                    NumberOfLives--;
                    break;
                case DamageType.Deadly:
                    // Switches to ignoring environment collisions before lives reach zero.
                    SetObstacleCollisionMask(true, true);

                    NumberOfLives = 0;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(damageType), damageType, null);
            }

            onHit.Invoke();
        }

        public void StartInvincibility(float duration, Color color, bool isShieldEffect = false)
        {
            StartInvincibility(duration, color, null, isShieldEffect);
        }

        /// <summary>
        /// Stops a running invincibility and clears its blink and material swap before restarting,
        /// so an overlapping call restarts the duration. The shield effect is turned off when
        /// BeginInvincible ends, whether or not this call turned it on.
        /// </summary>
        public void StartInvincibility(float duration, Color color, Material material, bool isShieldEffect = false)
        {
            if (invincibilityCoroutine != null)
            {
                StopCoroutine(invincibilityCoroutine);
                skinMaterial.SetFloat(blinkPropertyID, 0);
                skinRenderer.sharedMaterial = skinMaterial;
            }

            if (isShieldEffect)
                RunnerEffects.ActivateShieldEffect(true);

            invincibilityCoroutine = StartCoroutine(BeginInvincible(duration, color, material));
        }

        public void ShootingChanged(bool newState)
        {
            if (newState)
            {
                ShootingStarted?.Invoke();
            }
            else
            {
                ShootingFinished?.Invoke();
            }
        }

        /// <summary>
        /// Raises BoosterActivated immediately. After duration seconds, booster.Deactivate(this) is
        /// called unless a fresh Initialize stops the coroutine.
        /// </summary>
        public void DeactivateBoosterByTime(Booster booster, float duration)
        {
            BoosterActivated?.Invoke(booster, duration);
            activeBoostersCoroutines.Add(StartCoroutine(DeactivationCourutine(booster, duration)));
        }

        #endregion

        /// <summary>
        /// Equal to runningSpeed * speedCoefficient, which PerformMovement uses for forward
        /// movement.
        /// </summary>
        public float CurrentSpeed => runningSpeed + GameManager.DifficultyCoefficent * additionalRunningSpeed;
        public float BaseSpeed => runningSpeed;

        /// <summary>
        /// The last chunk found by the downward ray. It is kept when the hit has no Chunk parent.
        /// </summary>
        public Chunk CurrentChunk { get; private set; }

        /// <summary>
        /// List.Remove drops one matching entry. Leaving an obstacle restores collisions only when
        /// no others are overlapped and the character is not invincible.
        /// </summary>
        public void OnObstacleContact(VolumetricObstacle obstacle, bool isEntered)
        {
            if (isEntered)
                EnteredObstacles.Add(obstacle);
            else
                EnteredObstacles.Remove(obstacle);

            SetObstacleCollisionMask(isEntered);
        }

        /// <summary>
        /// Unless forced, re-enabling environment collisions is skipped while invincible or inside
        /// any obstacle. In the invincible state the environment layer is ignored and the trigger
        /// layer collides; the normal state is the reverse. Physics.IgnoreLayerCollision is global,
        /// so this affects every object on this object's layer.
        /// </summary>
        private void SetObstacleCollisionMask(bool setInvincible, bool forceAction = false)
        {
            if (!forceAction)
            {
                if (!setInvincible && (isInvicible || EnteredObstacles.Count > 0))
                    return;
            }

            int enviorment = Mathf.RoundToInt(Mathf.Log(enviormentLayer.value, 2));
            int enviormentTrigger = Mathf.RoundToInt(Mathf.Log(enviormentTriggerLayer.value, 2));

            if (setInvincible)
            {
                Physics.IgnoreLayerCollision(gameObject.layer, enviorment, true);
                Physics.IgnoreLayerCollision(gameObject.layer, enviormentTrigger, false);
            }
            else
            {
                Physics.IgnoreLayerCollision(gameObject.layer, enviorment, false);
                Physics.IgnoreLayerCollision(gameObject.layer, enviormentTrigger, true);
            }
        }

        private void UpdateCurrentChunk()
        {
            // Looks 30 units down from the pivot. A miss clears IsGrounded but keeps CurrentChunk.
            if (Physics.Raycast(transform.position, Vector3.down, out RaycastHit hit, 30, groundLayerMask))
            {
                Chunk chunk = hit.transform.GetComponentInParent<Chunk>();
                if (chunk != null)
                {
                    CurrentChunk = chunk;
                }

                IsGrounded = hit.distance < groundDistance;
            }
            else
            {
                IsGrounded = false;
            }
        }

        /// <summary>
        /// Forward motion runs along the chunk direction at runningSpeed * speedCoefficient, scaled
        /// by slidingSpeedCoef while sliding. The lateral step moves the projected position toward
        /// the target lane offset. For example, width 2, track 1, horizontalSpeed 10 and a 0.02 s
        /// frame move at most 0.2 per frame, about 10 frames per lane.
        /// </summary>
        private void PerformMovement()
        {
            float forwardSpeed = runningSpeed;
            if (IsSliding)
            {
                forwardSpeed *= slidingSpeedCoef;
            }

            Vector3 forwardDirection = CurrentChunk != null ? CurrentChunk.ForwardDirectionNormalized : transform.forward;
            Vector3 rightDirection = CurrentChunk != null ? CurrentChunk.RightDirectionNormalized : transform.right;

            Vector3 lengthMove = forwardDirection * forwardSpeed * speedCoefficient * Time.deltaTime;

            Vector3 centerOnChunk = CurrentChunk != null
                ? MathFunctions.NormalVectorToLine(MathFunctions.ResetY(transform.position),
                    CurrentChunk.StartGlobalPosition, CurrentChunk.EndGlobalPosition)
                : Vector3.zero;
            float trackWidth = CurrentChunk != null ? CurrentChunk.TrackWidth : GameManager.CurrentTrackWidth;
            Vector3 desiredPos = rightDirection * trackWidth * currentTrack;

            Vector3 step = MathFunctions.ResetY(Vector3.MoveTowards(centerOnChunk, desiredPos,
                horizontalSpeed * Time.deltaTime)) - MathFunctions.ResetY(centerOnChunk);


            // A step over 0.01 counts as swiping and restarts the IsAfterSwipe window.
            if (step.magnitude > 0.01f)
            {
                IsSwiping = true;
                afterSwipeStartTime = Time.time;
            }
            else
            {
                IsSwiping = false;
            }

            // The lateral step is dropped during a leap because KillingZombieInFront moves the
            // character sideways itself.
            characterController.Move(lengthMove + (isPerfomingAfterSwipeHit ? Vector3.zero : step));
            // Only forward movement counts toward distance statistics.
            GameManager.GameStatistics.DistancePassed(lengthMove.magnitude);
        }

        /// <summary>
        /// Grounded frames either launch a queued jump or finish a landing, and fire a queued
        /// slide. Airborne frames integrate gravity scaled by speedCoefficient. With curves at 1,
        /// coefficient 2 doubles gravity and raises launch speed by sqrt 2, so apex height stays
        /// jumpHeight while airtime shrinks.
        /// </summary>
        private void ApplyGravity()
        {
            bool isUnscaled = false;

            if (IsGrounded)
            {
                verticalSpeed = 0;

                if (isJumpingFrame)
                {

                    // Abs is needed because Physics.gravity.y is negative.
                    verticalSpeed = Mathf.Sqrt(Mathf.Abs(2 * jumpHeight * Physics.gravity.y * speedCoefficient));
                    currentJumpTime = 0;
                    isJumpingFrame = false;
                    startJumpHeight = transform.position.y;
                    isJumpApexRecorded = false;
                    // The launch frame moves by unscaled delta time. Other frames use scaled time.
                    isUnscaled = true;
                }
                else
                {
                    IsJumping = false;
                    if (currentJumpTime > 0.1f && IsRunning)
                    {
                        RunnerEffects.PlayDustEffect();
                    }

                    currentJumpTime = 0;
                }

                if (isSlidingExpected)
                {
                    isSlidingExpected = false;
                    // Slide runs here with IsJumping already cleared by this landing, so it starts
                    // a ground slide.
                    Slide();
                }
            }
            else
            {
                currentJumpTime += Time.deltaTime;
                // Records the apex time once per jump, when vertical speed first turns negative.
                if (verticalSpeed < 0 && !isJumpApexRecorded)
                {
                    isJumpApexRecorded = true;
                    currentJumpUpDuration = currentJumpTime;
                }

                if (IsJumping)
                {
                    // For example, jumpDuration 0.5 at 0.25 s evaluates the up curve at 0.5. After
                    // the apex, the down curve is timed from currentJumpUpDuration.
                    verticalSpeed += (verticalSpeed > 0
                                         ? jumpUpCurve.Evaluate(currentJumpTime / jumpDuration)
                                         : jumpDownCurve.Evaluate((currentJumpTime - currentJumpUpDuration) /
                                                                  jumpDownDuration)) *
                                     Physics.gravity.y
                                     * Time.deltaTime * speedCoefficient;
                }
                else
                {
                    verticalSpeed += Physics.gravity.y * Time.deltaTime * speedCoefficient;
                }
            }

            Vector3 verticalMovement = Vector3.up * verticalSpeed *
                                       (isUnscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            characterController.Move(verticalMovement);
        }

        private float startJumpHeight;
        private bool isJumpApexRecorded;
        private float colliderDefaultHeight;
        private float characterDefaultHeight;

        /// <summary>
        /// Saves the default heights, shrinks both colliders to 0.4 at center 0.4, then waits until
        /// slidingStartTime + slidingDuration. Slide can push that deadline later.
        /// </summary>
        private IEnumerator SlidingAction()
        {
            IsSliding = true;

            colliderDefaultHeight = attachedCollider.height;
            characterDefaultHeight = characterController.height;

            attachedCollider.height = 0.4f;
            characterController.height = 0.4f;

            attachedCollider.center = new Vector3(0, 0.4f, 0);
            characterController.center = new Vector3(0, 0.4f, 0);

            while (Time.time < slidingStartTime + slidingDuration)
            {
                yield return null;
            }

            OnSlidingStop();
        }

        /// <summary>
        /// Heights come from the values saved in SlidingAction. Centers are set to one unit up
        /// rather than to saved values. Jump also calls this.
        /// </summary>
        void OnSlidingStop()
        {
            attachedCollider.height = colliderDefaultHeight;
            characterController.height = characterDefaultHeight;

            attachedCollider.center = Vector3.up;
            characterController.center = Vector3.up;

            IsSliding = false;
            SlidingStopped?.Invoke();
        }

        /// <summary>
        /// A leap starts only when enabled and the closest enemy on the new track is within the
        /// distance limit and height window. Distance is the straight-line gap minus 1. For
        /// example, a gap of 7 gives dist 6, and at speed 20 the leap takes 0.3 s.
        /// </summary>
        private void PerformAfterSwipeAction(SideDirection sideDirection)
        {
            if (!checkEnemyAfterSwipe)
            {
                return;
            }

            int direction = sideDirection == SideDirection.Left ? -1 : 1;

            float afterSwipeMaxDistance = Mathf.Min(afterSwipeHitMaxDuration * CurrentSpeed, afterSwipeHitMaxDistance);
            var enemy = GameManager.WorldGenerator.ClosestEnemy(transform, currentTrack);
            if (enemy != null)
            {
                float heightDifference = enemy.transform.position.y - transform.position.y;

                float dist = Vector3.Distance(enemy.transform.position, transform.position) -
                             1f;
                if (Mathf.Abs(enemy.CurrentTrack - CurrentTrack) < 0.1f &&
                    dist < afterSwipeMaxDistance)
                {
                    if (ignoreHeightDifference || (heightDifference < upMaxHeightDifference &&
                                                   heightDifference > -downMaxHeightDifference))
                    {
                        Vector3 currentCenter = CurrentChunk != null
                            ? MathFunctions.NormalVectorToLine(MathFunctions.ResetY(transform.position),
                                CurrentChunk.StartGlobalPosition, CurrentChunk.EndGlobalPosition)
                            : Vector3.zero;
                        Vector3 enemyCenter = CurrentChunk != null
                            ? MathFunctions.NormalVectorToLine(MathFunctions.ResetY(enemy.transform.position),
                                CurrentChunk.StartGlobalPosition, CurrentChunk.EndGlobalPosition)
                            : Vector3.zero;
                        // Lateral gap between the two positions projected against the chunk line,
                        // signed by the swipe direction.
                        float sideShift = (enemyCenter - currentCenter).magnitude * direction;
                        swipeCoroutine = StartCoroutine(KillingZombieInFront(dist / CurrentSpeed, sideShift,
                            heightDifference));
                    }
                }
            }
        }

        /// <summary>
        /// Each frame it computes the target height offset (arc plus a linear ramp to the enemy's
        /// height) and subtracts the current offset, so drift is corrected. Forward movement still
        /// comes from PerformMovement. If timeToImpact is zero or less, the loop never runs and the
        /// flag clears at once.
        /// </summary>
        private IEnumerator KillingZombieInFront(float timeToImpact, float sideShift, float heightDifference)
        {
            isPerfomingAfterSwipeHit = true;
            float currentTime = 0;


            // For example, sideShift 2 over 0.3 s gives 6.67 units per second along
            // transform.right.
            float horizontalAfterSwipeSpeed = sideShift / timeToImpact;
            float currentMaxHeight =
                afterSwipeHitMaxHeight *
                afterSwipeHitMaxHeightCurve.Evaluate(timeToImpact / afterSwipeHitMaxDuration);
            float startingHeight = transform.position.y;
            EnemyAfterSwipeJumpHit?.Invoke(timeToImpact);
            while (currentTime < timeToImpact)
            {
                float verticalAfterSwipeMove =
                    currentMaxHeight *
                    afterSwipeHitHeighttCurve.Evaluate(currentTime / timeToImpact) +
                    heightDifference *
                    currentTime / timeToImpact -
                    (transform.position.y - startingHeight);

                float horizontalAfterSwipeMove = horizontalAfterSwipeSpeed * Time.deltaTime;
                characterController.Move(
                    horizontalAfterSwipeMove * transform.right + verticalAfterSwipeMove * Vector3.up);
                currentTime += Time.deltaTime;

                yield return null;
            }

            isPerfomingAfterSwipeHit = false;
        }

        #region Boosters

        /// <summary>
        /// Waits the booster's duration, then lets the booster undo its own effect on this
        /// character.
        /// </summary>
        private IEnumerator DeactivationCourutine(Booster booster, float duration)
        {
            yield return new WaitForSeconds(duration);

            booster.Deactivate(this);
        }

        #endregion

        #region Damage

        /// <summary>
        /// At zero lives Died fires once; isDead blocks repeats until Initialize. Otherwise a hit
        /// grants the default invincibility and shakes the camera.
        /// </summary>
        private void OnDamageTaken()
        {
            if (NumberOfLives <= 0)
            {
                if (!isDead)
                {
                    isDead = true;
                    Died?.Invoke();
                }
            }
            else
            {
                StartInvincibility(invicibilityDuration, Color.white);
                attachedCameraController.Shake();
            }
        }

        #endregion

        /// <summary>
        /// With all three tracks blocked the track is left as is. Otherwise it first searches
        /// toward 1, then toward -1. For example, blocked {0, 1} from track 0 climbs to 1, then
        /// descends to -1.
        /// </summary>
        void FixCurrentTrack()
        {
            if (blockedTracks.Count == 3)
                return;

            while (blockedTracks.Contains(currentTrack) && currentTrack != 1)
            {
                currentTrack++;
            }

            while (blockedTracks.Contains(currentTrack) && currentTrack != -1)
            {
                currentTrack--;
            }
        }

        /// <summary>
        /// Without a material, it alternates the blink flag on for blinkingDuration and off for
        /// blinkingTimeout until the summed waits reach duration. For example, duration 1 with 0.1
        /// each gives 10 waits. With a material, it swaps the skin material for the whole duration.
        /// </summary>
        private IEnumerator BeginInvincible(float duration, Color color, Material material)
        {
            IsInvincible = true;

            SetObstacleCollisionMask(true);

            if (material == null)
            {
                float currentBlinkingTime = 0;
                bool isBlinking = true;
                // Set by a literal property name, while the on/off flag uses the cached ID.
                skinMaterial.SetColor("_BlinkingColor", color);
                while (currentBlinkingTime < duration)
                {
                    skinMaterial.SetFloat(blinkPropertyID, isBlinking ? blinkingValue : 0);

                    float waitTime = isBlinking ? blinkingDuration : blinkingTimeout;
                    yield return new WaitForSeconds(waitTime);

                    isBlinking = !isBlinking;
                    currentBlinkingTime += waitTime;
                }

                skinMaterial.SetFloat(blinkPropertyID, 0);
            }
            else
            {
                skinRenderer.sharedMaterial = material;
                yield return new WaitForSeconds(duration);
                skinRenderer.sharedMaterial = skinMaterial;
            }


            IsInvincible = false;
            // Not forced, so collisions stay off while EnteredObstacles is non-empty.
            SetObstacleCollisionMask(false);
            RunnerEffects.ActivateShieldEffect(false);
        }

        #region Outline

        /// <summary>
        /// Taken from the current skin in EquipSkin. Invincibility blinks this material or
        /// temporarily replaces it on this renderer.
        /// </summary>
        Renderer skinRenderer;
        Material skinMaterial;

        #endregion
    }
}
