/*
 * For duration seconds after activation, kills the first non-frozen enemy within distance each
 * frame and sends a soul from it back to the weapon. The zombie counter stays locked meanwhile and
 * unlocks when the time runs out; unequipping stops the killing early.
 */
using Synovik.Core.Props.Enemies;
using GALMEZA.ObjectPooling;
using GALMEZA.StandardExtensions;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Synovik.Core.Character.Weapons
{
  public class Scythe : Weapon
  {
    [SerializeField] private float duration;
    [SerializeField] private float distance;
    [SerializeField] private ScytheSoul soulPrefab;

    // Variables
    private Coroutine killCoroutine;


    // Non-public functions
    protected override void OnActivate()
    {
      CanChangeCounter = false;
      killCoroutine = StartCoroutine(EnemyKilling());
      base.OnActivate();
    }


    protected override void OnUnequip()
    {
      if (killCoroutine != null)
      {
        StopCoroutine(killCoroutine);
      }
      base.OnUnequip();
    }


    private IEnumerator EnemyKilling()
    {
      var currentTime = 0f;
      while (currentTime < duration)
      {
        // Frozen enemies are skipped, so they are neither killed nor given a soul here.
        var enemy = GameManager.WorldGenerator.CurrentEnemies.FirstOrDefault(enemy => !enemy.IsFrozen &&
         Vector3.Distance(transform.position, enemy.transform.position) < distance);
        // The soul is spawned at the enemy's position before Kill, then told to fly to this
        // weapon's transform.
        if (enemy != null)
        {
          (soulPrefab.Spawn(enemy.transform.position) as ScytheSoul).SetTarget(transform);
          enemy.Kill();
        }

        currentTime += Time.deltaTime;
        yield return null;
      }

      CanChangeCounter = true;
    }
  }
}
