/*
 * Forwards each entry of the runner character into this trigger box to the linked UnifiedEnemy,
 * along with the inspector flag isForAnim.
 */
using Synovik.Core.Character;
using Synovik.Core.Props.Enemies;
using UnityEngine;

namespace Synovik.Core.Props.Enemies
{
    [RequireComponent(typeof(BoxCollider))]
    public class DetectionZone : MonoBehaviour
    {
        [SerializeField] private UnifiedEnemy enemy;
        /// <summary>
        /// Passed through unchanged on every entry; the zone itself never reads it.
        /// </summary>
        [SerializeField] private bool isForAnim;
        [SerializeField] private BoxCollider attachedCollider;

        private void OnTriggerEnter(Collider other)
        {
            RunnerCharacter character = other.GetComponent<RunnerCharacter>();
            if (character != null)
            {
                enemy.PlayerEntered(character, isForAnim);
            }
        }
    }
}
