// Stands in for Unity's engine: UnityEngine.LayerMask (a bit per layer).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        [SerializeField] private int m_Mask;

        public int value
        {
            get => m_Mask;
            set => m_Mask = value;
        }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;

        public static implicit operator LayerMask(int bits) => new LayerMask { m_Mask = bits };
    }
}
