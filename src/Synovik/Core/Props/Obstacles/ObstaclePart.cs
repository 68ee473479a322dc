/*
 * Relays trigger contacts from one collider of an obstacle to its parent Obstacle. The runner
 * character goes to OnCollidingWithPlayer, and another ObstaclePart's parent goes to
 * OnCollidingWithObstacle when this parent is destructable by obstacles.
 */
using Synovik.Core.Character;
using UnityEngine;

namespace Synovik.Core.Props.Obstacles
{
    [AddComponentMenu("Synovik/Props/Obstacle part")]
    public class ObstaclePart : MonoBehaviour
    {
        // ------------------------------------------------------
        // Accessors
        // ------------------------------------------------------
        public Obstacle ParentObstacle => parentObstacle;
        
        // ------------------------------------------------------
        // Inspector
        // ------------------------------------------------------
        [SerializeField] private Obstacle parentObstacle;

        // ------------------------------------------------------
        // Unity callbacks
        // ------------------------------------------------------
        private void OnTriggerEnter(Collider other)
        {
            RunnerCharacter character = other.GetComponent<RunnerCharacter>();
            if (character != null)
            {
                parentObstacle.OnCollidingWithPlayer(character);
            }
            else
            {
                // Checking the flag first skips the component lookup for obstacles that cannot be
                // destroyed this way.
                if (parentObstacle.destructableByObstacle)
                {
                    // Colliders without an ObstaclePart yield null and are ignored.
                    Obstacle otherObstacle = other.GetComponent<ObstaclePart>()?.parentObstacle;
                    // Parts of the same obstacle touching each other do not count as a collision.
                    if (otherObstacle != null && otherObstacle != parentObstacle)
                    {
                        parentObstacle.OnCollidingWithObstacle(otherObstacle);
                    }
                }
            }
        }
    }
}
