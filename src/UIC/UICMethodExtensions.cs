/*
 * Helpers that activate one object and deactivate another in a single call. The first two
 * overloads are extension methods on any MonoBehaviour, and the third is a plain static call.
 */
using UnityEngine;

namespace UIC
{
    public static class UICMethodExtensions
    {
        public static void ActiveSwitch(this MonoBehaviour m, GameObject active, GameObject inactive)
        {
            // Activation comes first, so passing the same object as both arguments leaves it
            // inactive.
            active.SetActive(true);
            inactive.SetActive(false);
        }
        public static void ActiveSwitch(this MonoBehaviour m, MonoBehaviour active, MonoBehaviour inactive)
        {
            active.gameObject.SetActive(true);
            inactive.gameObject.SetActive(false);
        }
        public static void ActiveSwitch(GameObject active, GameObject inactive)
        {
            active.SetActive(true);
            inactive.SetActive(false);
        }
    }
}
