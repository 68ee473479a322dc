// Stands in for Unity's engine: UnityEngine.Animator; keeps its parameters, layer weights and the state last played, animates nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private static readonly Dictionary<string, int> hashes = new Dictionary<string, int>();

        private Dictionary<int, object> parameters;
        private Dictionary<int, float> layerWeights;

        // Stand-in only: the state name given to the last Play call, so a test can read what was played.
        public string LastPlayedState { get; private set; }

        public static int StringToHash(string name)
        {
            lock (hashes)
            {
                if (!hashes.TryGetValue(name, out int hash))
                {
                    hash = hashes.Count + 1;
                    hashes[name] = hash;
                }
                return hash;
            }
        }

        public void Play(string stateName)
        {
            LastPlayedState = stateName;
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            LastPlayedState = stateName;
        }

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => Parameters[id] = true;
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => Parameters[id] = false;

        public void SetBool(int id, bool value) => Parameters[id] = value;

        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => Parameters[id] = value;

        public void SetLayerWeight(int layerIndex, float weight) => LayerWeights[layerIndex] = weight;

        private Dictionary<int, object> Parameters => parameters ??= new Dictionary<int, object>();
        private Dictionary<int, float> LayerWeights => layerWeights ??= new Dictionary<int, float>();
    }
}
