/*
 * Adds additionalLives to the player's maximum while equipped. Both overrides skip the base
 * versions, so this weapon keeps no zombie counter.
 */
using UnityEngine;

namespace Synovik.Core.Character.Weapons
{
  public class Machete : Weapon
  {
    [SerializeField] private int additionalLives;


    protected override void OnEquip()
    {
      GameManager.PlayerCharacter.MaxNumberOfLives += additionalLives;
    }


    protected override void OnUnequip()
    {
      GameManager.PlayerCharacter.MaxNumberOfLives -= additionalLives;
    }
  }
}
