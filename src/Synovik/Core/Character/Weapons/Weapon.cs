/*
 * Base class of the weapons. Equip and Uneqiup switch the object on or off and call OnEquip or
 * OnUnequip, which subclasses override. The base versions count zombie kills, relay the
 * character's hit animation events to the weapon's UnityEvents and swap the hit texture. Counted
 * kills raise currentZombieCounter, which can turn on the highlight of a passive weapon. A touch
 * activates the weapon once the counter reaches zombieCountToActivate, and OnActivate clears the
 * counter. CanChangeCounter lets a running ability freeze the count.
 */
using Synovik.Core.Camera;
using Synovik.Meta.Equipment;
using NaughtyAttributes;
using GALMEZA.StandardExtensions;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Synovik.Core.Character.Weapons
{
  public abstract class Weapon : MonoBehaviour
  {
    [SerializeField] private EquipmentInfo equipmentData;

    [Header("In-hand position")]
    [SerializeField] private Vector3 handLocalPosition;
    [SerializeField] private Quaternion handLocalRotation;

    [Header("On-back position")]
    [SerializeField] private Vector3 backLocalPosition;
    [SerializeField] private Quaternion backLocalRotation;

    [Header("Effects")]
    [SerializeField] private bool hasUICounter;
    [SerializeField] private bool hasPassiveEffect;
    /// <summary>
    /// The kill count at which a passive weapon turns its highlight on.
    /// </summary>
    [SerializeField] protected int zombieCountToHighlight;
    [SerializeField] private UnityEvent onHighlightEvent;
    [SerializeField] private UnityEvent onDisableEvent;
    [SerializeField] private UnityEvent onHitEvent;

    [SerializeField] private bool hasHitEffect;
    [SerializeField, ShowIf(nameof(hasHitEffect))] private UnityEvent onHitStartedEffect;
    [SerializeField, ShowIf(nameof(hasHitEffect))] private UnityEvent onHitHappenedEffect;
    [SerializeField, ShowIf(nameof(hasHitEffect))] private UnityEvent onHitFinishedEffect;

    [Header("Activation")]
    [SerializeField] private bool isActivatable;
    [SerializeField, ShowIf(nameof(isActivatable))] protected int zombieCountToActivate;

    [Header("Hit effect")]
    [SerializeField] private bool overridesHitTexture;
    [SerializeField, ShowIf(nameof(overridesHitTexture))] private Texture hitTexture;
    [SerializeField, ShowIf(nameof(overridesHitTexture))] private bool sheetAnimation;


    // Variables
    protected float currentZombieCounter;
    /// <summary>
    /// Stops PlayVisual from firing onHighlightEvent again on each later kill once the highlight is
    /// on.
    /// </summary>
    protected bool isVisualEnabled;

    /// <summary>
    /// A public delegate field, raised after every counter change, including resets to 0.
    /// </summary>
    public System.Action ZombieCounterChanged;


    // Properties
    public int WeaponID => equipmentData != null ? equipmentData.InfoID : 0;
    public EquipmentInfo EquipmentData => equipmentData;
    public bool HasUiCounter => hasUICounter;
    public float CurrentZombieCounter => currentZombieCounter;
    public int ZombieCountToActivate => zombieCountToActivate;
    public bool CanChangeCounter { get; protected set; }


    // Public functions
    public void Equip()
    {
      gameObject.SetActive(true);
      // Set before OnEquip so subclasses start unlocked, even if unequipping cut short an ability
      // that had locked the counter.
      CanChangeCounter = true;
      OnEquip();

      // Stopping the game calls ResetVisual, which clears the counter and turns the highlight off.
      GameManager.GameStopPressed += ResetVisual;
      TouchDetector.TouchDetected += OnTouch;
    }


    public void Uneqiup()
    {
      gameObject.SetActive(false);
      OnUnequip();

      GameManager.GameStopPressed -= ResetVisual;
      TouchDetector.TouchDetected -= OnTouch;
    }


    private void OnTouch(Vector2 touchPosition)
    {
      Activate();
    }


    public void CorrectHandPosition()
    {
      transform.localPosition = handLocalPosition;
      transform.localRotation = handLocalRotation;
    }


    public void CorrectBackPosition()
    {
      transform.localPosition = backLocalPosition;
      transform.localRotation = backLocalRotation;
    }


    // Non-public functions
    protected virtual void OnEquip()
    {
      GameManager.GameStatistics.ZombieKilledEvent += OnZombieKilled;
      ResetVisual();
      // HitHappened drives onHitEvent for every weapon. With hasHitEffect it also gets
      // OnHitHappened, so both events fire on one hit.
      GameManager.PlayerCharacter.RunnerAnimationController.HitHappened += OnHitHappenedEvent;

      if(hasHitEffect)
      {
        GameManager.PlayerCharacter.RunnerAnimationController.HitStarted += OnHitStarted;
        GameManager.PlayerCharacter.RunnerAnimationController.HitHappened += OnHitHappened;
        GameManager.PlayerCharacter.RunnerAnimationController.HitFinished += OnHitFinished;
      }

      if(overridesHitTexture)
      {
        GameManager.PlayerCharacter.RunnerEffects.SetHitEffectTexture(hitTexture, sheetAnimation);
      }
    }


    protected virtual void OnUnequip()
    {
      // Unsubscribes using the current flag values, so hasHitEffect and overridesHitTexture must
      // not change while the weapon is equipped, or the handlers stop matching.
      GameManager.GameStatistics.ZombieKilledEvent -= OnZombieKilled;
      GameManager.PlayerCharacter.RunnerAnimationController.HitHappened -= OnHitHappenedEvent;

      if (hasHitEffect)
      {
        GameManager.PlayerCharacter.RunnerAnimationController.HitStarted -= OnHitStarted;
        GameManager.PlayerCharacter.RunnerAnimationController.HitHappened -= OnHitHappened;
        GameManager.PlayerCharacter.RunnerAnimationController.HitFinished -= OnHitFinished;
      }

      if(overridesHitTexture)
      {
        GameManager.PlayerCharacter.RunnerEffects.ResetHitEffectTexture();
      }
    }


    private void OnZombieKilled()
    {
      // Kills don't count while the ranged weapon is in hands or while an ability has locked the
      // counter.
      if (GameManager.PlayerCharacter.IsRangeWeaponInHands || !CanChangeCounter)
        return;

      currentZombieCounter++;
      ZombieCounterChanged?.Invoke();

      // With zombieCountToHighlight 5, the fifth counted kill turns the highlight on; later kills
      // keep counting.
      if (hasPassiveEffect && currentZombieCounter >= zombieCountToHighlight && !isVisualEnabled)
      {
        PlayVisual();
      }
    }


    private void Activate()
    {
      // Reached on any touch, but does nothing unless the weapon is activatable, charged and no
      // ranged weapon is in hands. With zombieCountToActivate 8, seven kills are not enough.
      if (isActivatable && currentZombieCounter >= zombieCountToActivate && !GameManager.PlayerCharacter.IsRangeWeaponInHands)
      {
        OnActivate();
      }
    }


    protected virtual void OnActivate()
    {
      // The overrides call base after their own effect, so the counter is cleared last.
      currentZombieCounter = 0;
      ZombieCounterChanged?.Invoke();
    }


    protected void PlayVisual()
    {
      onHighlightEvent.Invoke();
      isVisualEnabled = true;
    }


    protected virtual void ResetVisual()
    {
      // Also clears the counter, so stopping mid-charge loses the progress.
      currentZombieCounter = 0;
      ZombieCounterChanged?.Invoke();
      onDisableEvent.Invoke();
      isVisualEnabled = false;
    }

    private void OnHitHappenedEvent()
    {
      onHitEvent.Invoke();
    }

    private void OnHitStarted()
    {
      onHitStartedEffect.Invoke();
    }

    private void OnHitHappened()
    {
      onHitHappenedEffect.Invoke();
    }

    private void OnHitFinished()
    {
      onHitFinishedEffect.Invoke();
    }
  }
}
