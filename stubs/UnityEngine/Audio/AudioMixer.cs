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

        public bool GetFloat(string name, out float value)
        {
            value = 0f;
            return parameters != null && parameters.TryGetValue(name, out value);
        }
    }

    public class AudioMixerGroup : Object
    {
    }
}
