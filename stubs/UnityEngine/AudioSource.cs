// Stands in for Unity's engine: UnityEngine.AudioSource; keeps its clip, volume and whether it plays, sounds nothing.
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_audioClip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private AudioMixerGroup m_OutputAudioMixerGroup;

        public AudioClip clip
        {
            get => m_audioClip;
            set => m_audioClip = value;
        }

        public float volume
        {
            get => m_Volume;
            set => m_Volume = Mathf.Clamp01(value);
        }

        public bool loop
        {
            get => m_Loop;
            set => m_Loop = value;
        }

        public AudioMixerGroup outputAudioMixerGroup
        {
            get => m_OutputAudioMixerGroup;
            set => m_OutputAudioMixerGroup = value;
        }

        public bool isPlaying { get; private set; }

        public void Play()
        {
            // True until Stop; Unity clears it when an unlooped clip ends.
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
