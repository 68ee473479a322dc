/*
 * Keeps lifetime counters in one array indexed by task type, plus the run count and the game clock
 * values that the day logic reads. Each counter property writes through SetCounter, which stores
 * the value and raises that counter's event with the new total. DayPlayed is derived from
 * LastUpdateTime only when UpdateDayPlayed is called, and ShopDataManager and TasksDataManager
 * compare it with their stored day to roll their daily state over. Saves key each counter by its
 * TaskType name.
 */
using System;
using System.Runtime.Serialization;
using GALMEZA.StandardExtensions;
using static Synovik.Meta.Tasks.TaskInfo;

namespace Synovik.Meta.Data
{
    /// <summary>
    /// Lifetime statistics, one counter per task type, and the game clock that every Timespan reads.
    /// </summary>
    [Serializable]
    public class StatisticsDataManager : ManagerSingleton<StatisticsDataManager>, ISerializable
    {
        #region Private Fields

        /// <summary>
        /// The array is sized by the number of TaskType members, so indexing by (int)type needs
        /// those members to have the values 0 to count−1. The initializer also runs for the load
        /// constructor, so the array exists before that constructor fills it.
        /// </summary>
        private int[] counters = new int[Enum.GetValues(typeof(TaskType)).Length];

        #endregion

        #region Public Fields

        /// <summary>
        /// Incrementing, as in ZombiesKilled++, reads the total and sets it back through
        /// SetCounter, so a count of 4 raises ZombiesKilledEvent with 5.
        /// </summary>
        public int ZombiesKilled { get => counters[(int)TaskType.ZombiesKilled]; set => SetCounter(TaskType.ZombiesKilled, value, ZombiesKilledEvent); }
        public int NormalZombiesKilled { get => counters[(int)TaskType.NormalZombiesKilled]; set => SetCounter(TaskType.NormalZombiesKilled, value, NormalZombiesKilledEvent); }
        public int PatrollingZombiesKilled { get => counters[(int)TaskType.PatrollingZombiesKilled]; set => SetCounter(TaskType.PatrollingZombiesKilled, value, PatrollingZombiesKilledEvent); }
        public int ShieldZombiesKilled { get => counters[(int)TaskType.ShieldedZombiesKilled]; set => SetCounter(TaskType.ShieldedZombiesKilled, value, ShieldZombiesKilledEvent); }
        public int ZombiesKilledBySwipe { get => counters[(int)TaskType.ZombiesKilledBySwipe]; set => SetCounter(TaskType.ZombiesKilledBySwipe, value, ZombiesKilledBySwipeEvent); }
        public int ZombiesKilledByJump { get => counters[(int)TaskType.ZombiesKilledByJump]; set => SetCounter(TaskType.ZombiesKilledByJump, value, ZombiesKilledByJumpEvent); }
        public int ZombiesKilledBySlide { get => counters[(int)TaskType.ZombiesKilledBySlide]; set => SetCounter(TaskType.ZombiesKilledBySlide, value, ZombiesKilledBySlideEvent); }
        public int ObstaclesDestroyed { get => counters[(int)TaskType.ObstaclesDestroyed]; set => SetCounter(TaskType.ObstaclesDestroyed, value, ObstaclesDestroyedEvent); }
        public int DistancePassed { get => counters[(int)TaskType.DistancePassed]; set => SetCounter(TaskType.DistancePassed, value, DistancePassedEvent); }
        public int CoinsCollected { get => counters[(int)TaskType.CoinsCollected]; set => SetCounter(TaskType.CoinsCollected, value, CoinsCollectedEvent); }
        public int RatingCollected { get => counters[(int)TaskType.RatingCollected]; set => SetCounter(TaskType.RatingCollected, value, RatingCollectedEvent); }
        public int BoostersFound { get => counters[(int)TaskType.BoostersFound]; set => SetCounter(TaskType.BoostersFound, value, BoostersFoundEvent); }
        public int BoostersActivated { get => counters[(int)TaskType.BoostersActivated]; set => SetCounter(TaskType.BoostersActivated, value, BoostersActivatedEvent); }
        public int AdsWatched { get => counters[(int)TaskType.AdsWatched]; set => SetCounter(TaskType.AdsWatched, value, AdsWatchedEvent); }
        public int DiamondsCollected { get => counters[(int)TaskType.DiamondsCollected]; set => SetCounter(TaskType.DiamondsCollected, value, DiamondsCollectedEvent); }

        public int TotalRunCount { get; set; }

        /// <summary>
        /// The game clock in ticks: it only moves forward by the time played, even when the
        /// device clock is set back.
        /// </summary>
        public long LastUpdateTime { get; set; }

        /// <summary>
        /// The device time, in ticks, of the last clock update.
        /// </summary>
        public long StartUpdateTime { get; set; }

        /// <summary>
        /// The day of the game clock at which the game was last started; day tasks and the daily
        /// reward counters move on when it changes.
        /// </summary>
        public int DayPlayed { get; private set; }

        public event Action<int> ZombiesKilledEvent;
        public event Action<int> NormalZombiesKilledEvent;
        public event Action<int> PatrollingZombiesKilledEvent;
        public event Action<int> ShieldZombiesKilledEvent;
        public event Action<int> ZombiesKilledBySwipeEvent;
        public event Action<int> ZombiesKilledByJumpEvent;
        public event Action<int> ZombiesKilledBySlideEvent;
        public event Action<int> ObstaclesDestroyedEvent;
        public event Action<int> DistancePassedEvent;
        public event Action<int> CoinsCollectedEvent;
        public event Action<int> RatingCollectedEvent;
        public event Action<int> BoostersFoundEvent;
        public event Action<int> BoostersActivatedEvent;
        public event Action<int> AdsWatchedEvent;
        public event Action<int> DiamondsCollectedEvent;

        #endregion

        #region Constructor

        public StatisticsDataManager()
        {
        }

        #endregion

        #region Public Methods

        public void UpdateDayPlayed()
        {
            // Integer division by TimeSpan.TicksPerDay (864,000,000,000) gives whole days of the
            // game clock: 2,000,000,000,000 ticks is day 2, and a clock of 0 is day 0.
            // long.MaxValue ticks is about 10.7 million days, so the cast to int cannot overflow.
            DayPlayed = (int)(LastUpdateTime / TimeSpan.TicksPerDay);
        }

        /// <summary>
        /// Takes over the loaded values without raising the events: achievements subscribe to the
        /// live instance while the save is read.
        /// </summary>
        public void CopyFrom(StatisticsDataManager loaded)
        {
            // The array reference is taken, not copied, so both instances share one set of
            // counters afterwards. This instance keeps its event subscribers because only data is
            // copied.
            counters = loaded.counters;
            TotalRunCount = loaded.TotalRunCount;
            LastUpdateTime = loaded.LastUpdateTime;
            StartUpdateTime = loaded.StartUpdateTime;
            DayPlayed = loaded.DayPlayed;
        }

        #endregion

        #region Private Methods

        private void SetCounter(TaskType type, int value, Action<int> changed)
        {
            // The value is stored before the event, so handlers that read the property see the new
            // total.
            counters[(int)type] = value;
            changed?.Invoke(value);
        }

        #endregion

        #region Serialize

        protected StatisticsDataManager(SerializationInfo info, StreamingContext context)
        {
            // Keys are TaskType names, so reordering the enum does not affect old saves. A renamed
            // member's saved count is not found, and its counter takes the fallback 0.
            foreach (TaskType type in Enum.GetValues(typeof(TaskType)))
            {
                counters[(int)type] = info.GetInt32(type.ToString(), 0);
            }

            TotalRunCount = info.GetInt32("TotalRunCount", 0);
            LastUpdateTime = info.GetInt64("LastUpdateTime", 0);
            StartUpdateTime = info.GetInt64("StartUpdateTime", 0);
            DayPlayed = info.GetInt32("DayPlayed", 0);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Each counter is written under its TaskType name, matching what the load constructor
            // reads. Events and their subscribers are not saved.
            foreach (TaskType type in Enum.GetValues(typeof(TaskType)))
            {
                info.AddValue(type.ToString(), counters[(int)type]);
            }

            info.AddValue("TotalRunCount", TotalRunCount);
            info.AddValue("LastUpdateTime", LastUpdateTime);
            info.AddValue("StartUpdateTime", StartUpdateTime);
            info.AddValue("DayPlayed", DayPlayed);
        }

        #endregion
    }
}
