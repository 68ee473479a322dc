/*
 * A serializable, reorderable list of clips, read either as a whole or as one clip picked
 * uniformly at random.
 */
using System;
using NaughtyAttributes;
using UnityEngine;

namespace Synovik.Audio
{
    [Serializable]
    public class SoundGroup
    {
        [SerializeField] [ReorderableList] 
        private AudioClip[] sounds;

        public AudioClip[] All => sounds;

        public AudioClip Random
        {
            get
            {
                // The int overload of Range excludes its max, so indices run from 0 to Length-1;
                // an empty list gives null.
                if (sounds.Length == 0) return null;
                return sounds[UnityEngine.Random.Range(0, sounds.Length)];
            }
        }
    }
}
