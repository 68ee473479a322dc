// Stands in for Unity's engine: UnityEngine.Mathf (the functions the game calls, with Unity's rules).
using System;

namespace UnityEngine
{
    public struct Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;

        public static float Abs(float f) => Math.Abs(f);

        public static float Sqrt(float f) => (float)Math.Sqrt(f);

        public static float Pow(float f, float p) => (float)Math.Pow(f, p);

        public static float Log(float f, float p) => (float)Math.Log(f, p);

        public static float Log10(float f) => (float)Math.Log10(f);

        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);

        // 1 for zero and positive values, -1 for negative ones.
        public static float Sign(float f) => f >= 0f ? 1f : -1f;

        public static float Min(float a, float b) => a < b ? a : b;

        public static int Min(int a, int b) => a < b ? a : b;

        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;

        public static float Clamp01(float value) => Clamp(value, 0f, 1f);

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

        // Rounds half to even, as Unity does.
        public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);

        // Wraps t into [0, length).
        public static float Repeat(float t, float length) => Clamp(t - (float)Math.Floor(t / length) * length, 0f, length);

        // Goes up from 0 to length and back down, repeatedly.
        public static float PingPong(float t, float length)
        {
            t = Repeat(t, length * 2f);
            return length - Abs(t - length);
        }

        // Shortest signed difference between two angles in degrees.
        private static float DeltaAngle(float current, float target)
        {
            float delta = Repeat(target - current, 360f);
            return delta > 180f ? delta - 360f : delta;
        }

        // Critically damped spring towards target over Time.deltaTime.
        private static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            float deltaTime = Time.deltaTime;
            if (deltaTime <= 0f)
            {
                return current;
            }
            smoothTime = Math.Max(0.0001f, smoothTime);
            float omega = 2f / smoothTime;
            float k = omega * deltaTime;
            float decay = 1f / (1f + k + 0.48f * k * k + 0.235f * k * k * k);

            float offset = current - target;
            float pull = (currentVelocity + omega * offset) * deltaTime;
            currentVelocity = (currentVelocity - omega * pull) * decay;
            float result = target + (offset + pull) * decay;

            if (target - current > 0f == result > target)
            {
                result = target;
                currentVelocity = 0f;
            }
            return result;
        }

        public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime)
        {
            target = current + DeltaAngle(current, target);
            return SmoothDamp(current, target, ref currentVelocity, smoothTime);
        }
    }
}
