/*
 * Plays one clip from soundClips, chosen by the Element extension, in the background; an empty
 * array plays nothing.
 */
using GALMEZA.StandardExtensions;
using UnityEngine;

namespace Synovik.Audio
{
    public class RandomSound : MonoBehaviour
    {
        [SerializeField] private AudioClip[] soundClips;

        public void PlayRandomSound()
        {
            if (soundClips.Length > 0)
            {
                AudioManager.PlayInBackground(soundClips.Element());
            }
        }
    }
}
