// Stands in for Unity's engine: Time (scaled and unscaled frame time, fixed step).
namespace UnityEngine
{
    public class Time
    {
        internal static float timeValue;
        internal static float deltaValue;
        internal static float unscaledDeltaValue;
        internal static float realtimeValue;
        internal static float fixedTimeValue;
        internal static bool inFixedStep;
        private static float scale = 1f;

        /// <summary>
        /// Inside a fixed step this stub still returns the frame time; Unity returns fixedTime
        /// there.
        /// </summary>
        public static float time => timeValue;

        public static float deltaTime => inFixedStep ? fixedDeltaTime : deltaValue;

        public static float unscaledDeltaTime => unscaledDeltaValue;

        public static float realtimeSinceStartup => realtimeValue;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale
        {
            get => scale;
            set => scale = value < 0f ? 0f : value;
        }

        internal static void Reset()
        {
            timeValue = deltaValue = unscaledDeltaValue = realtimeValue = fixedTimeValue = 0f;
            inFixedStep = false;
            scale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
