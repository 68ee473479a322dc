/*
 * Plays the assigned particle effect when a collider whose transform is named "Runner" enters this
 * trigger.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class BirdEffectPlay : MonoBehaviour
    {
        [SerializeField] private ParticleSystem birdEffect;
        
        private void OnTriggerEnter(Collider other)
        {
            if (other.transform.name == "Runner")
            {
                birdEffect.Play();
            }
        }
    }
}
