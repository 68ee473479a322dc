/*
 * Spins an optional visual around the vertical axis every frame. When the runner character touches
 * it, it records a daily prize with the shop's daily rewards and then calls the inherited pooled
 * Destroy.
 */
using Synovik.Core.Character;
using Synovik.Meta.Economics;
using GALMEZA.ObjectPooling;
using UnityEngine;

namespace Synovik.Core.Props
{
    [RequireComponent(typeof(BoxCollider))]
    public class DailyPrize : PoolableObject
    {
        [SerializeField] private BoxCollider attachedCollider;

        [SerializeField] private Transform visual;

        [SerializeField] private float rotateSpeed;

        /// <summary>
        /// Angle of rotation.
        /// </summary>
        private float rotateAngle;
        
        private void Update()
        {
            if (visual != null)
            {
                // Wraps the angle into 0–360. At 350 degrees, with a speed of 90 and a 0.2 s
                // frame, 368 becomes 8.
                rotateAngle = Mathf.Repeat(rotateAngle += Time.deltaTime * rotateSpeed, 360);
                visual.rotation = Quaternion.Euler(0, rotateAngle, 0);
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.GetComponent<RunnerCharacter>() != null)
            {
                // The Shop is looked up on each collection rather than cached.
                FindObjectOfType<Shop>().DailyRewards.RegisterDailyPrize();
                Destroy();
            }
        }
    }
}
