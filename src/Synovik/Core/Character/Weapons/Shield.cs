/*
 * Counts zombie kills while equipped, and on every zombiesForInvincibility-th kill makes the
 * player invincible for invicibilityDuration with color. Both overrides skip the base versions, so
 * this weapon keeps its own counter instead of Weapon's.
 */
using UnityEngine;

namespace Synovik.Core.Character.Weapons
{
  public class Shield : Weapon
  {
    [SerializeField] private int zombiesForInvincibility;
    [SerializeField] private float invicibilityDuration;
    [SerializeField] private Color color;

    private int currentZombiesKilled = 0;


    protected override void OnEquip()
    {
      GameManager.GameStatistics.ZombieKilledEvent += OnZombieKill;
      currentZombiesKilled = 0;
    }


    protected override void OnUnequip()
    {
      GameManager.GameStatistics.ZombieKilledEvent -= OnZombieKill;
    }


    private void OnZombieKill()
    {
      currentZombiesKilled++;
      if (currentZombiesKilled >= zombiesForInvincibility)
      {
        GameManager.PlayerCharacter.StartInvincibility(invicibilityDuration, color, true);
        // With 10 kills required, the tenth kill triggers invincibility and the count restarts
        // from 0.
        currentZombiesKilled = 0;
      }
    }
  }
}
