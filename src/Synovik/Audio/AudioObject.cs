/*
 * A poolable wrapper around the required AudioSource; Stop halts playback and then calls the
 * inherited Destroy on the object.
 */
using GALMEZA.ObjectPooling;
using UnityEngine;

namespace Synovik.Audio
{
    [RequireComponent(typeof(AudioSource))]
    public class AudioObject : PoolableObject
    {
        [SerializeField] private AudioSource audioSource;

        public AudioSource AudioSource => audioSource;

        public void Stop()
        {
            audioSource.Stop();
            Destroy();
        }
    }
}
