/*
 * On activation, shows the highlight, raises the rating income multiplier and locks the zombie
 * counter for ratingDuration seconds; a timed Invoke then undoes all three. Unequipping cancels
 * that pending call and restores the multiplier at once.
 */
using UnityEngine;

namespace Synovik.Core.Character.Weapons
{
  public class Axe : Weapon
  {
    [Header("Axe attributes")]
    [SerializeField] private float ratingCoeficient = 1f;
    [SerializeField] private float ratingDuration;
    [SerializeField] private ParticleSystem auraFx;
    [SerializeField] private Transform auraSpawnPoint;


    // Non-public functions
    protected override void OnActivate()
    {
      PlayVisual();
      GameManager.GameStatistics.SetRatingIncomeMultiplier(ratingCoeficient, true, true);
      CanChangeCounter = false;
      // Invoke calls a method by name with no arguments, which is why the parameterless
      // ResetRatingMultiplier overload exists.
      Invoke(nameof(ResetRatingMultiplier), ratingDuration);
      base.OnActivate();
    }


    protected override void OnUnequip()
    {
      base.OnUnequip();
      CancelInvoke(nameof(ResetRatingMultiplier));
      ResetRatingMultiplier(true);
    }


    private void ResetRatingMultiplier()
    {
      ResetRatingMultiplier(false);
    }


    private void ResetRatingMultiplier(bool cleanCompletely = false)
    {
      // A timed reset passes the inverse of the boost, so a coefficient of 2 gives 0.5. A full
      // clean on unequip passes 1.
      GameManager.GameStatistics.SetRatingIncomeMultiplier(cleanCompletely ? 1f : 1f / ratingCoeficient, true, false);
      CanChangeCounter = true;
      ResetVisual();
    }


    public void PlayAura()
    {
      // The aura is detached with its world position kept, so it stays where it was played while
      // the runner moves on; ResetAura reattaches and hides it.
      auraFx.transform.SetParent(null, true);
      auraFx.gameObject.SetActive(true);
    }


    public void ResetAura()
    {
      auraFx.transform.position = auraSpawnPoint.transform.position;
      auraFx.transform.rotation = auraSpawnPoint.transform.rotation;
      auraFx.transform.SetParent(auraSpawnPoint);
      auraFx.gameObject.SetActive(false);
    }
  }
}
