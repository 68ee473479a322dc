using Synovik.Core.Character;
using UnityEngine;

namespace Synovik.Core.Props.Obstacles
{
    /// <summary>
    /// Reports to the runner when it is inside or outside this obstacle's volume. The runner
    /// handles both.
    /// </summary>
    public class VolumetricObstacle : MonoBehaviour
    {
        [SerializeField] private VolumetricObstaclePart baseCollider;
        [SerializeField] private VolumetricObstaclePart triggerCollider;

        /// <summary>
        /// The player has entered the bounds of this obstacle.
        /// </summary>
        public void PlayerEntered(RunnerCharacter player)
        {
            // Both parts may call this, so the runner can get an enter report more than once for
            // one obstacle.
            player.OnObstacleContact(this, true);
        }

        /// <summary>
        /// The player has exited this volumetric obstacle.
        /// </summary>
        public void PlayerLeft(RunnerCharacter player)
        {
            player.OnObstacleContact(this, false);
        }
    }
}
