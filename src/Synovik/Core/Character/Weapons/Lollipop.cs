/*
 * When activated, locks the zombie counter, freezes nearby enemies for duration seconds, then
 * unlocks the counter. Unequipping stops the freezing early, and Equip unlocks the counter again.
 */
using Synovik.Core.Props.Enemies;
using GALMEZA.StandardExtensions;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Synovik.Core.Character.Weapons
{
  public class Lollipop : Weapon
  {
    [SerializeField] private float duration;
    [SerializeField] private float distance;

    // Variables
    private Coroutine freezeCoroutine;


    // Non-public functions
    protected override void OnActivate()
    {
      CanChangeCounter = false;
      freezeCoroutine = StartCoroutine(EnemyFreezing());
      base.OnActivate();
    }


    protected override void OnUnequip()
    {
      if (freezeCoroutine != null)
      {
        StopCoroutine(freezeCoroutine);
      }
      base.OnUnequip();
    }


    private IEnumerator EnemyFreezing()
    {
      var currentTime = 0f;
      while (currentTime < duration)
      {
        // At most one enemy is frozen per frame: the first unfrozen one closer than distance. With
        // duration 2 at 60 fps, that gives about 120 chances.
        var enemy = GameManager.WorldGenerator.CurrentEnemies.FirstOrDefault(enemy => !enemy.IsFrozen && 
        Vector3.Distance(transform.position, enemy.transform.position) < distance);
        if (enemy != null)
        {
          enemy.Freeze();
        }

        currentTime += Time.deltaTime;
        yield return null;
      }

      CanChangeCounter = true;
    }
  }
}
