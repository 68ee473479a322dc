using System;
using Synovik.Meta.Data;
using NaughtyAttributes;
using UnityEngine;
using GALMEZA.LanguageSystem;

namespace Synovik.Meta.Tasks
{
    /// <summary>
    /// Asset that describes a task: its ID, text, the statistic it tracks and the target and prize
    /// for each level.
    /// </summary>
    public abstract class TaskInfo : ScriptableObject, IHasMetaID
    {
        public enum TaskType
        {
            ZombiesKilled,
            NormalZombiesKilled,
            PatrollingZombiesKilled,
            ShieldedZombiesKilled,
            
            ZombiesKilledBySwipe,
            ZombiesKilledByJump,
            ZombiesKilledBySlide,
            ObstaclesDestroyed,
            
            DistancePassed,
            CoinsCollected,
            RatingCollected,
            
            BoostersFound,
            BoostersActivated,
            
            AdsWatched,
            DiamondsCollected
        }

        public enum PrizeType
        {
            Gold,
            Diamonds,
            Skin
        }
        
        [SerializeField] private int taskID;
        [SerializeField, ShowAssetPreview(64, 64)] private Sprite avatar;
        [SerializeField] private LanguageData _name;
        [SerializeField] private LanguageData description;
        [SerializeField] private TaskType taskType;
        [SerializeField] private TaskLevelData[] perLevelData;

        public int InfoID => taskID;

        public Sprite Avatar => avatar;
        public bool IsActive => isActive;
        public string Name => _name.CurrentText;
        public string Description => description.CurrentText;
        public TaskType TaskClass => taskType;

        public TaskLevelData[] PerLevelData => perLevelData;

        /// <summary>
        /// Every subclass supplies its own prize currency by overriding this property.
        /// </summary>
        [field: SerializeField] public abstract PrizeType PrizeCurrency { get; }
        
        [SerializeField] private bool isActive = true;

        /// <summary>
        /// Returns null for out-of-range levels, so callers reading Target or Prize on the result
        /// throw there.
        /// </summary>
        public TaskLevelData TaskData(int level)
        {
            if (level < 0 || level >= perLevelData.Length)
                return null;

            return perLevelData[level];
        }
        
        /// <summary>
        /// Returns the lifetime statistic for this task type; adding an enum value without a case
        /// here throws.
        /// </summary>
        public int CurrentProgress()
        {
            switch (taskType)
            {
                case TaskType.ZombiesKilled:
                    return ManagerSingleton<StatisticsDataManager>.Instance.ZombiesKilled;
                case TaskType.NormalZombiesKilled:
                    return ManagerSingleton<StatisticsDataManager>.Instance.NormalZombiesKilled;
                case TaskType.ShieldedZombiesKilled:
                    return ManagerSingleton<StatisticsDataManager>.Instance.ShieldZombiesKilled;
                case TaskType.PatrollingZombiesKilled:
                    return ManagerSingleton<StatisticsDataManager>.Instance.PatrollingZombiesKilled;
                case TaskType.ZombiesKilledBySwipe:
                    return ManagerSingleton<StatisticsDataManager>.Instance.ZombiesKilledBySwipe;
                case TaskType.ZombiesKilledByJump:
                    return ManagerSingleton<StatisticsDataManager>.Instance.ZombiesKilledByJump;
                case TaskType.ZombiesKilledBySlide:
                    return ManagerSingleton<StatisticsDataManager>.Instance.ZombiesKilledBySlide;
                case TaskType.ObstaclesDestroyed:
                    return ManagerSingleton<StatisticsDataManager>.Instance.ObstaclesDestroyed;
                case TaskType.DistancePassed:
                    return ManagerSingleton<StatisticsDataManager>.Instance.DistancePassed;
                case TaskType.CoinsCollected:
                    return ManagerSingleton<StatisticsDataManager>.Instance.CoinsCollected;
                case TaskType.RatingCollected:
                    return ManagerSingleton<StatisticsDataManager>.Instance.RatingCollected;
                case TaskType.BoostersFound:
                    return ManagerSingleton<StatisticsDataManager>.Instance.BoostersFound;
                case TaskType.BoostersActivated:
                    return ManagerSingleton<StatisticsDataManager>.Instance.BoostersActivated;
                case TaskType.AdsWatched:
                    return ManagerSingleton<StatisticsDataManager>.Instance.AdsWatched;
                case TaskType.DiamondsCollected:
                    return ManagerSingleton<StatisticsDataManager>.Instance.DiamondsCollected;
            }

            throw new ArgumentOutOfRangeException();
        }
    }

    [Serializable]
    public class TaskLevelData
    {
        [SerializeField] private int target;
        [SerializeField] private int prize;

        public int Target => target;
        public int Prize => prize;
    }
}
