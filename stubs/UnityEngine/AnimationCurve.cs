// Stands in for Unity's engine: UnityEngine.AnimationCurve (keys joined by Hermite segments, clamped at both ends).
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private Keyframe[] m_Curve;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get => (Keyframe[])m_Curve.Clone();
            set
            {
                m_Curve = (Keyframe[])(value ?? new Keyframe[0]).Clone();
                Array.Sort(m_Curve, (p, q) => p.time.CompareTo(q.time));
            }
        }

        public float Evaluate(float time)
        {
            if (m_Curve.Length == 0)
            {
                return 0f;
            }
            if (time <= m_Curve[0].time)
            {
                return m_Curve[0].value;
            }
            Keyframe last = m_Curve[m_Curve.Length - 1];
            if (time >= last.time)
            {
                return last.value;
            }
            int i = 1;
            while (m_Curve[i].time < time)
            {
                i++;
            }
            Keyframe k0 = m_Curve[i - 1];
            Keyframe k1 = m_Curve[i];
            float span = k1.time - k0.time;
            if (span <= 0f)
            {
                return k1.value;
            }
            float s = (time - k0.time) / span;
            float s2 = s * s;
            float s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * k0.value
                   + (s3 - 2f * s2 + s) * span * k0.outTangent
                   + (-2f * s3 + 3f * s2) * k1.value
                   + (s3 - s2) * span * k1.inTangent;
        }
    }
}
