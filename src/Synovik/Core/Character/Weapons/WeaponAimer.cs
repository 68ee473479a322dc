/*
 * Turns touches into shots while aiming is active. SetActiveState switches the runner between its
 * ranged and melee weapons. Each touch after that kills the closest enemy in front of the aimer if
 * it is within maxHitDistance. ShotMade is raised for every touch that passes the active and
 * paused checks, whether it hits or misses.
 */
using Synovik.Core.Camera;
using Synovik.Core.Props.Enemies;
using GALMEZA.StandardExtensions;
using System;
using System.Linq;
using UnityEngine;

namespace Synovik.Core.Character.Weapons
{
  public class WeaponAimer : MonoBehaviour
  {
    [Header("Attached components")]
    [SerializeField] private RunnerCharacter baseRunner;

    [Header("Attributes")]
    [SerializeField] private float maxHitDistance;

    // Events
    public event System.Action OnSetActiveState;
    public event System.Action ShotMade;


    // Properties
    public bool ActiveState { get; private set; }


    // Event functions
    private void Start()
    {
      // Never unsubscribed.
      TouchDetector.TouchDetected +=OnInputRecieved;
    }


    // Public functions
    public void SetActiveState(bool newState, int weaponID = 0)
    {
      ActiveState = newState;
      baseRunner.ShootingChanged(newState);
      if (newState)
      {
        baseRunner.EquipRangeWeapon(weaponID);
      }
      else
      {
        baseRunner.UnequipRangeWeapon();
      }
      baseRunner.SwapWeaponPositions(!newState);

      if (newState)
      {
        OnSetActiveState?.Invoke();
      }
    }


    // Non-public functions
    private void OnInputRecieved(Vector2 screenPos)
    {
      if (!ActiveState || GameManager.IsPaused)
        return;


      // Where is lazy, so the facing test runs during the loop below.
      var _enemies = GameManager.WorldGenerator.CurrentEnemies.Where(enemy =>
      {
        return transform.IsLookingAt(enemy.transform, 90);
      });

      Enemy _closestEnemy = null;
      var _distance = float.PositiveInfinity;

      foreach (var _enemy in _enemies)
      {
        // Facing is tested from the aimer's transform, but distance is measured from the runner's.
        var _dist = Vector3.Distance(baseRunner.transform.position, _enemy.transform.position);
        if (_dist < _distance)
        {
          _closestEnemy = _enemy;
          _distance = _dist;
        }
      }

      if (_closestEnemy != null)
      {
        // Only the closest enemy is tried: with enemies at 4 and 7 and maxHitDistance 5, the one
        // at 4 dies; with only the one at 7, none does.
        if (Vector3.Distance(baseRunner.transform.position, _closestEnemy.transform.position) < maxHitDistance)
        {
          _closestEnemy.Kill();
        }
      }

      ShotMade?.Invoke();
    }
  }
}
