// Stands in for Unity's engine: UnityEngine.Audio.AudioMixer and AudioMixerGroup; keep the values set, mix nothing.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private Dictionary<string, float> parameters;

        public bool SetFloat(string name, float value)
        {
            (parameters ??= new Dictionary<string, float>())[name] = value;
            return true;
        }
    }

    public class AudioMixerGroup : Object
    {
    }
}
