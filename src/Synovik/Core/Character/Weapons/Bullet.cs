/*
 * A pooled projectile that flies straight ahead. It damages the enemy of the first damageable
 * obstacle it touches, then removes itself.
 */
using Synovik.Core.Props.Obstacles;
using NaughtyAttributes;
using GALMEZA.ObjectPooling;
using UnityEngine;

namespace Synovik.Core.Character.Weapons
{
  [RequireComponent(typeof(SphereCollider))]
  public class Bullet : PoolableObject
  {
    [SerializeField] private int damageAmount = 1;
    [SerializeField] private float additionalSpeed;
    [SerializeField] private float lifeTime;
    [SerializeField] private SphereCollider attachedCollider;

    private float realSpeed = 0f;


    // Event functions
    private void OnEnable()
    {
      // Speed is fixed when the bullet is enabled and includes the runner's current speed, so
      // bullets keep ahead of the runner.
      realSpeed = additionalSpeed + GameManager.PlayerCharacter.CurrentSpeed;
      Destroy(lifeTime);
    }


    private void Update()
    {
      transform.Translate(realSpeed * Vector3.forward * Time.deltaTime);
    }


    private void OnTriggerEnter(Collider other)
    {
      var obstaclePart = other.GetComponent<ObstaclePart>();
      // Obstacles marked obstacleOnly are ignored, so the bullet passes through them.
      if (obstaclePart != null && !obstaclePart.ParentObstacle.obstacleOnly)
      {
        obstaclePart.ParentObstacle.enemy.TakeDamage(damageAmount);
        Destroy();
      }
    }
  }
}
