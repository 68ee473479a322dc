// Stands in for Unity's engine: UnityEngine.Material; keeps the colours, floats and textures set on it, draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<int, object> properties = new Dictionary<int, object>();

        public Material(Shader shader)
        {
        }

        public Material(Material source)
        {
            name = source.name;
            properties = new Dictionary<int, object>(source.properties);
        }

        public void SetColor(string name, Color value) => properties[Shader.PropertyToID(name)] = value;

        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int nameID, float value) => properties[nameID] = value;

        public void SetTexture(int nameID, Texture value) => properties[nameID] = value;
    }
}
