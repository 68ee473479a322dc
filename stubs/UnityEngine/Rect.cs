// Stands in for Unity's engine: UnityEngine.Rect (a 2D rectangle value).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        [SerializeField] private float m_X;
        [SerializeField] private float m_Y;
        [SerializeField] private float m_Width;
        [SerializeField] private float m_Height;

        /// <summary>
        /// Read-only here; Unity's width and height can also be set.
        /// </summary>
        public float width { get => m_Width; }
        public float height { get => m_Height; }

        public void Set(float x, float y, float width, float height)
        {
            m_X = x;
            m_Y = y;
            m_Width = width;
            m_Height = height;
        }
    }
}
