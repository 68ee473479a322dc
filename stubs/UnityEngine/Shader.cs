// Stands in for Unity's engine: UnityEngine.Shader (property ids and global values kept, nothing compiled).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        private static readonly Dictionary<int, float> globalFloats = new Dictionary<int, float>();

        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out int id))
                {
                    id = ids.Count + 1;
                    ids[name] = id;
                }
                return id;
            }
        }

        /// <summary>
        /// Only stored here; Unity passes the value to all shaders that use the property.
        /// </summary>
        public static void SetGlobalFloat(string name, float value)
        {
            globalFloats[PropertyToID(name)] = value;
        }
    }
}
