using UnityEngine;

namespace Synovik.Core.Props.Obstacles
{
    /// <summary>
    /// Chunk prop that is switched on or off when spawned.
    /// </summary>
    public class OptionalPlatform : MonoBehaviour
    {
        /// <summary>
        /// Sets if the optional platform should be visible or invisible.
        /// </summary>
        public void SetState(bool shouldSpawn)
        {
            gameObject.SetActive(shouldSpawn);
        }
    }
}
