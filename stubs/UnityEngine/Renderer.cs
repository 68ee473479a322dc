// Stands in for Unity's engine: UnityEngine.Renderer and MeshRenderer; keep their materials, draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private Material[] m_Materials = new Material[0];

        // The copies this renderer made of shared materials (reading material/materials makes them).
        [System.NonSerialized] private HashSet<Material> instances;

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        public Material material
        {
            get => m_Materials.Length > 0 ? Instance(0) : null;
            set => sharedMaterial = value;
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++) Instance(i);
                return (Material[])m_Materials.Clone();
            }
        }

        private Material Instance(int index)
        {
            Material shared = m_Materials[index];
            instances ??= new HashSet<Material>();
            if (shared != null && !instances.Contains(shared))
            {
                var copy = new Material(shared);
                copy.name = shared.name + " (Instance)";
                instances.Add(copy);
                m_Materials[index] = copy;
            }
            return m_Materials[index];
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
