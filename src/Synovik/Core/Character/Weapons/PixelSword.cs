/*
 * When activated, kills every enemy the world generator currently lists, then the base class
 * clears the counter.
 */
using UnityEngine;
using Synovik.Core.Props.Enemies;

namespace Synovik.Core.Character.Weapons
{
  public class PixelSword : Weapon
  {
    protected override void OnActivate()
    {
      foreach (var enemy in GameManager.WorldGenerator.CurrentEnemies)
      {
        enemy.Kill();
      }

      base.OnActivate();
    }
  }
}
