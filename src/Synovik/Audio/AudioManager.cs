/*
 * Plays audio clips on AudioObject instances spawned from a poolable prefab, and maps the
 * settings' 0–1 volume sliders onto mixer decibel parameters. Awake stores the component in a
 * static field that the static play methods read, so those methods need an awoken instance. Both
 * entry points spawn and place an object and pass it to Play. Play configures the AudioSource,
 * routes it to the music or sounds group, and calls Destroy on non-looping objects after their
 * duration. Volume changes arrive through the settings manager's event and are also applied once
 * at startup.
 */
using Synovik.Meta.Data;
using UnityEngine;
using UnityEngine.Audio;

namespace Synovik.Audio
{
    public class AudioManager : MonoBehaviour
    {
        [Header("Attachements")]
        [SerializeField] private AudioObject audioObjectPrefab;
        
        [Header("Mixing")]
        [SerializeField] private AudioMixer masterMixer;
        [SerializeField] private AudioMixerGroup musicGroup;
        [SerializeField] private AudioMixerGroup soundsGroup;
        [SerializeField] private string musicVolumeName;
        [SerializeField] private string soundVolumeName;
        [SerializeField] private float maxVolumeDb;
        [SerializeField] private float minVolumeDb = -80;

        /// <summary>
        /// Set by the most recent Awake; every static method below reads it.
        /// </summary>
        private static AudioManager instance;
        
        /// <summary>
        /// Mixer levels in decibels derived from the settings sliders; see OnVolumeSettingsChanged.
        /// </summary>
        public static float MusicVolume { get; private set; }
        public static float SoundVolume { get; private set; }

        private void Awake()
        {
            instance = this;
            
            // Subscribing keeps later slider changes in sync, and the direct call applies the
            // current values at startup.
            ManagerSingleton<SettingsManager>.Instance.VolumeSettingsChanged += OnVolumeSettingsChanged;
            OnVolumeSettingsChanged();
        }

        public static AudioObject PlayInBackground(AudioClip clip, bool loop = false, float volume = 1, float duration = -1, bool isMusic = false)
        {
            // A null clip spawns nothing, and the caller gets null back.
            if (clip == null) return null;

            // Parented to the manager, so the sound plays at the manager's position.
            return Play(instance.audioObjectPrefab.Spawn(instance.transform.position, instance.transform) as AudioObject, clip, loop, volume, duration, isMusic);
        }

        public static AudioObject PlayAtPosition(AudioClip clip, Vector3 position, bool loop = false, float volume = 1, float duration = -1, bool isMusic = false)
        {
            if (clip == null) return null;
            
            // Spawned without a parent, then moved to the requested world position.
            AudioObject spawnedObject = instance.audioObjectPrefab.Spawn() as AudioObject;
            spawnedObject.transform.position = position;

            return Play(spawnedObject, clip, loop, volume, duration, isMusic);
        }

        private static AudioObject Play(AudioObject audioObject, AudioClip clip, bool loop = false, float volume = 1, float duration = -1, bool isMusic = false)
        {
            // A positive duration overrides the clip length. For example, duration -1 with a 2.5 s
            // clip gives 2.5 s, while duration 1 gives 1 s and cuts the clip short.
            float durationCalculated = duration > 0 ? duration : clip.length;
            
            audioObject.AudioSource.clip = clip;
            audioObject.AudioSource.loop = loop;
            audioObject.AudioSource.volume = volume;
            // The group decides which exposed mixer volume, music or sound, scales this source.
            audioObject.AudioSource.outputAudioMixerGroup = isMusic ? instance.musicGroup : instance.soundsGroup;

            audioObject.AudioSource.Play();
            
           Debug.Log($"Played {audioObject.AudioSource.clip.name} with volume {audioObject.AudioSource.volume}");
            
            // Looping sources are not scheduled for Destroy; the caller keeps the returned object
            // and stops it, as MusicController does.
            if(!loop) audioObject.Destroy(durationCalculated);
            
            return audioObject;
        }

        private void OnVolumeSettingsChanged()
        {
            // A slider value s maps to 10·log10(s²) = 20·log10(s) dB: s = 1 gives 0 dB, s = 0.5
            // about −6 dB, s = 0.1 gives −20 dB. Below 0.05 (about −26 dB), minVolumeDb is used
            // instead, −80 by default, because at s = 0 the log would be of zero.
            SoundVolume = ManagerSingleton<SettingsManager>.Instance.SoundVolume < 0.05f ? minVolumeDb : 10f  * Mathf.Log10(Mathf.Pow(ManagerSingleton<SettingsManager>.Instance.SoundVolume, 2)) ;
            MusicVolume = ManagerSingleton<SettingsManager>.Instance.MusicVolume < 0.05f ? minVolumeDb : 10f * Mathf.Log10(Mathf.Pow(ManagerSingleton<SettingsManager>.Instance.MusicVolume, 2));
            
            // The names must match the mixer's exposed parameters; otherwise SetFloat returns
            // false and changes nothing.
            masterMixer.SetFloat(soundVolumeName, SoundVolume);
            masterMixer.SetFloat(musicVolumeName, MusicVolume);
        }
    }
}
