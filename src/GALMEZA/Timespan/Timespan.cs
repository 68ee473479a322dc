/*
 * Tracks a countdown in ticks against StatisticsDataManager's LastUpdateTime, not the system
 * clock. StartExecute sets the end to that time plus the span; RemainTime and IsElapsed measure
 * against it, and the speed-up methods move the end earlier.
 */
using System;
using Synovik.Meta.Data;

namespace GALMEZA.Timespan
{
    [Serializable]
    public class Timespan
    {
        private long Span;
        private long StartTime;
        private long EndTime;

        /// <summary> Remaining time in seconds </summary>
        public float RemainTime
        {
            get { return (EndTime - ManagerSingleton<StatisticsDataManager>.Instance.LastUpdateTime) / (float) TimeSpan.TicksPerSecond; }
        }

        /// <summary> Total span in seconds </summary>
        public long TotalTime
        {
            // Whole seconds by integer division: a 2.5 s span is 25,000,000 ticks and reports 2.
            get { return Span / TimeSpan.TicksPerSecond; }
        }

        public bool IsStarted { get; private set; }

        public bool IsElapsed
        {
            // Never elapsed before a start, even though the zero EndTime would give a negative
            // remaining time.
            get { return IsStarted && RemainTime <= 0f; }
        }

        public Timespan(float span)
        {
            Span = (long) (span * TimeSpan.TicksPerSecond);
            StartTime = 0L;
            EndTime = 0L;
            IsStarted = false;
        }

        public void StartExecute()
        {
            StartTime = ManagerSingleton<StatisticsDataManager>.Instance.LastUpdateTime;
            EndTime = StartTime + Span;
            IsStarted = true;
        }

        public void ContinueExecute()
        {
            IsStarted = true;
        }

        public void SpeedUpByDiamonds()
        {
            EndTime = ManagerSingleton<StatisticsDataManager>.Instance.LastUpdateTime;
        }

        public void SpeedUp(float multiplier)
        {
            // Only multipliers strictly between 0 and 1 act, cutting that share of the remaining
            // time: 100 s left and 0.25 moves the end 25 s earlier, leaving 75 s.
            if (multiplier > 0f && multiplier < 1f)
            {
                EndTime -= (long) (RemainTime * TimeSpan.TicksPerSecond * multiplier);
            }
        }
    }
}
