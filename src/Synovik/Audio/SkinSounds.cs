/*
 * A serializable bundle of four SoundGroups for a skin's equip, death, jump and obstacle-contact
 * sounds, set through serialization and exposed through read-only properties.
 */
using System;
using UnityEngine;

namespace Synovik.Audio
{
    [Serializable]
    public class SkinSounds
    {
        [SerializeField] private SoundGroup equipSounds;
        [SerializeField] private SoundGroup deathSounds;
        [SerializeField] private SoundGroup jumpSounds;
        [SerializeField] private SoundGroup obstacleContactSounds;

        public SoundGroup EquipSounds => equipSounds;
        public SoundGroup DeathSounds => deathSounds;
        public SoundGroup JumpSounds => jumpSounds;
        public SoundGroup ObstacleContactSounds => obstacleContactSounds;
    }
}
