/*
 * When activated, makes the player invincible for invincibilityDuration, shown with
 * invincibilityColor, then lets the base class clear the zombie counter.
 */
using UnityEngine;

namespace Synovik.Core.Character.Weapons
{
  public class FryingPan : Weapon
  {
    [SerializeField] private float invincibilityDuration;
    [SerializeField] private Color invincibilityColor;


    // Non-public functions
    protected override void OnActivate()
    {
      GameManager.PlayerCharacter.StartInvincibility(invincibilityDuration, invincibilityColor, true);
      base.OnActivate();
    }
  }
}
