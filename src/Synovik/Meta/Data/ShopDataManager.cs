using System;
using System.Runtime.Serialization;
using GALMEZA.StandardExtensions;
using GALMEZA.Timespan;

namespace Synovik.Meta.Data
{
    /// <summary>
    /// The shop's timers and counters: lottery cooldowns and roll count, free rewards for ads and
    /// the daily reward calendar.
    /// </summary>
    [Serializable]
    public class ShopDataManager : ManagerSingleton<ShopDataManager>, ISerializable
    {
        #region Constants

        private const float FreeRollDuration = 24 * 60 * 60;
        private const float AdRollDuration = 4 * 60 * 60;
        private const int DailyRewardDays = 7;

        #endregion

        #region Private Fields

        /// <summary>
        /// The day at which the daily reward counters were last moved on; -1 before the first time.
        /// </summary>
        private int dailyCountersDay = -1;

        #endregion

        #region Public Fields

        public Timespan FreeRollTimeSpan { get; private set; }
        public Timespan AdRollTimeSpan { get; private set; }

        /// <summary>
        /// Rolls since the last clean reward; the lottery's first range starts at 1.
        /// </summary>
        public int LotteryRollCounts { get; set; } = 1;

        /// <summary>
        /// The ad reward box that can be claimed next; -1 when all are claimed.
        /// </summary>
        public int AdCurrentRewardLevel { get; private set; }
        public Timespan AdRewardTimespan { get; private set; }

        /// <summary>
        /// The calendar slot of today's daily reward, from 0.
        /// </summary>
        public int CurrentRewardDay { get; private set; }
        public int LastReceivedRewardDay { get; private set; } = -1;
        public int CurrentDailyPrizeCounter { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// The lottery rolls start elapsed, so the first roll of each kind is available.
        /// </summary>
        public ShopDataManager()
        {
            FreeRollTimeSpan = ElapsedTimespan(FreeRollDuration);
            AdRollTimeSpan = ElapsedTimespan(AdRollDuration);
            AdRewardTimespan = new Timespan(0);
        }

        #endregion

        #region Public Methods

        public void ResetFreeRollTimer()
        {
            FreeRollTimeSpan = StartedTimespan(FreeRollDuration);
        }

        public void ResetAdRollTimer()
        {
            AdRollTimeSpan = StartedTimespan(AdRollDuration);
        }

        /// <summary>
        /// The ad reward boxes run in cycles of resetDuration: when a cycle ends, all boxes come
        /// back and the next cycle starts.
        /// </summary>
        public void UpdateAdRewardTimer(float resetDuration)
        {
            if (AdRewardTimespan.IsStarted && !AdRewardTimespan.IsElapsed) return;

            if (AdRewardTimespan.IsElapsed)
                AdCurrentRewardLevel = 0;

            AdRewardTimespan = StartedTimespan(resetDuration);
        }

        public void RegisterAdReward(int rewardsCount)
        {
            if (AdCurrentRewardLevel < 0) return;

            AdCurrentRewardLevel++;
            if (AdCurrentRewardLevel >= rewardsCount)
                AdCurrentRewardLevel = -1;
        }

        public void RegisterRewardRecieve()
        {
            LastReceivedRewardDay = CurrentRewardDay;
        }

        public void RegisterDailyPrize()
        {
            CurrentDailyPrizeCounter++;
        }

        /// <summary>
        /// On a new day the prize pieces start again from 0, and the calendar moves to the next
        /// slot only if yesterday's reward was claimed; after the last slot it starts over.
        /// </summary>
        public void UpdateDailyRewardCounters()
        {
            var today = ManagerSingleton<StatisticsDataManager>.Instance.DayPlayed;
            if (today == dailyCountersDay) return;

            dailyCountersDay = today;
            CurrentDailyPrizeCounter = 0;

            if (LastReceivedRewardDay == CurrentRewardDay)
                CurrentRewardDay++;

            if (CurrentRewardDay >= DailyRewardDays)
            {
                CurrentRewardDay = 0;
                LastReceivedRewardDay = -1;
            }
        }

        #endregion

        #region Private Methods

        private static Timespan ElapsedTimespan(float span)
        {
            var timespan = new Timespan(span);
            timespan.ContinueExecute();
            return timespan;
        }

        private static Timespan StartedTimespan(float span)
        {
            var timespan = new Timespan(span);
            timespan.StartExecute();
            return timespan;
        }

        #endregion

        #region Serialize

        protected ShopDataManager(SerializationInfo info, StreamingContext context)
        {
            FreeRollTimeSpan = info.GetValue("FreeRollTimeSpan", ElapsedTimespan(FreeRollDuration));
            AdRollTimeSpan = info.GetValue("AdRollTimeSpan", ElapsedTimespan(AdRollDuration));
            LotteryRollCounts = info.GetInt32("LotteryRollCounts", 1);
            AdCurrentRewardLevel = info.GetInt32("AdCurrentRewardLevel", 0);
            AdRewardTimespan = info.GetValue("AdRewardTimespan", new Timespan(0));
            CurrentRewardDay = info.GetInt32("CurrentRewardDay", 0);
            LastReceivedRewardDay = info.GetInt32("LastReceivedRewardDay", -1);
            CurrentDailyPrizeCounter = info.GetInt32("CurrentDailyPrizeCounter", 0);
            dailyCountersDay = info.GetInt32("DailyCountersDay", -1);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("FreeRollTimeSpan", FreeRollTimeSpan);
            info.AddValue("AdRollTimeSpan", AdRollTimeSpan);
            info.AddValue("LotteryRollCounts", LotteryRollCounts);
            info.AddValue("AdCurrentRewardLevel", AdCurrentRewardLevel);
            info.AddValue("AdRewardTimespan", AdRewardTimespan);
            info.AddValue("CurrentRewardDay", CurrentRewardDay);
            info.AddValue("LastReceivedRewardDay", LastReceivedRewardDay);
            info.AddValue("CurrentDailyPrizeCounter", CurrentDailyPrizeCounter);
            info.AddValue("DailyCountersDay", dailyCountersDay);
        }

        #endregion
    }
}
