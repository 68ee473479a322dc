/*
 * Turns a task definition into a permanent achievement that listens to StatisticsDataManager. On
 * construction or deserialization, it subscribes to the one statistics event that matches its task
 * type. On each event, it checks the base Task's progress against its target and raises the static
 * AchievementCompleted at most once per instance. Saves carry only the asset ID and the completed
 * flag, and the definition is looked up again in MetaEntityManager.
 */
using System;
using Synovik.Meta.Data;
using GALMEZA.StandardExtensions;
using UnityEngine;

namespace Synovik.Meta.Tasks.Achievements
{
    [Serializable]
    public class Achievement : Task
    {
        /// <summary>
        /// Static, so a single subscriber hears completions from every achievement.
        /// </summary>
        public static Action<Achievement> AchievementCompleted;
        public AchievementInfo AchievementData => _taskData as AchievementInfo;
        private bool _isCompleted;

        /// <summary>
        /// Subscribes to its statistic as soon as it is built.
        /// </summary>
        public Achievement(AchievementInfo data) : base(data, 0)
        {
            AttachEvent();
        }

        /// <summary>
        /// Subscribes on the live StatisticsDataManager instance, so that instance must exist
        /// before any achievement is built or loaded; a task type without a case throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private void AttachEvent()
        {
            switch (_taskData.TaskClass)
            {
                case TaskInfo.TaskType.ZombiesKilled:
                    ManagerSingleton<StatisticsDataManager>.Instance.ZombiesKilledEvent += OnAchievementProgressChanged;
                    break;
                case TaskInfo.TaskType.NormalZombiesKilled:
                    ManagerSingleton<StatisticsDataManager>.Instance.NormalZombiesKilledEvent +=OnAchievementProgressChanged;
                    break;
                case TaskInfo.TaskType.PatrollingZombiesKilled:
                    ManagerSingleton<StatisticsDataManager>.Instance.PatrollingZombiesKilledEvent +=OnAchievementProgressChanged;
                    break;
                case TaskInfo.TaskType.ShieldedZombiesKilled:
                    ManagerSingleton<StatisticsDataManager>.Instance.ShieldZombiesKilledEvent +=OnAchievementProgressChanged;
                    // Returning here ends the method just as break would.
                    return;
                case TaskInfo.TaskType.ZombiesKilledBySwipe:
                    ManagerSingleton<StatisticsDataManager>.Instance.ZombiesKilledBySwipeEvent +=OnAchievementProgressChanged;
                    break;
                case TaskInfo.TaskType.ZombiesKilledByJump:
                    ManagerSingleton<StatisticsDataManager>.Instance.ZombiesKilledByJumpEvent +=OnAchievementProgressChanged;
                    break;
                case TaskInfo.TaskType.ZombiesKilledBySlide:
                    ManagerSingleton<StatisticsDataManager>.Instance.ZombiesKilledBySlideEvent +=OnAchievementProgressChanged;
                    break;
                case TaskInfo.TaskType.ObstaclesDestroyed:
                    ManagerSingleton<StatisticsDataManager>.Instance.ObstaclesDestroyedEvent +=OnAchievementProgressChanged;
                    break;
                case TaskInfo.TaskType.DistancePassed:
                    ManagerSingleton<StatisticsDataManager>.Instance.DistancePassedEvent +=OnAchievementProgressChanged;
                    break;
                case TaskInfo.TaskType.CoinsCollected:
                    ManagerSingleton<StatisticsDataManager>.Instance.CoinsCollectedEvent +=OnAchievementProgressChanged;
                    break;
                case TaskInfo.TaskType.RatingCollected:
                    ManagerSingleton<StatisticsDataManager>.Instance.RatingCollectedEvent +=OnAchievementProgressChanged;
                    break;
                case TaskInfo.TaskType.BoostersFound:
                    ManagerSingleton<StatisticsDataManager>.Instance.BoostersFoundEvent +=OnAchievementProgressChanged;
                    break;
                case TaskInfo.TaskType.BoostersActivated:
                    ManagerSingleton<StatisticsDataManager>.Instance.BoostersActivatedEvent +=OnAchievementProgressChanged;
                    break;
                case TaskInfo.TaskType.AdsWatched:
                    ManagerSingleton<StatisticsDataManager>.Instance.AdsWatchedEvent +=OnAchievementProgressChanged;
                    break;
                case TaskInfo.TaskType.DiamondsCollected:
                    ManagerSingleton<StatisticsDataManager>.Instance.DiamondsCollectedEvent +=OnAchievementProgressChanged;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void OnAchievementProgressChanged(int currentProgress)
        {
            // The passed value is not used; completion reads TaskProgress and Target from the base
            // Task, and the flag stops repeat notifications once the target is reached.
            if (!(TaskProgress >= Target) || _isCompleted) return;
            AchievementCompleted?.Invoke(this);
            // Set after the invoke, so handlers run while the flag is still false.
            _isCompleted = true;
        }

        protected Achievement(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            // Runs after the base constructor and resolves the definition by its stored ID in
            // MetaEntityManager's AchievementData.
            _taskData = MetaEntityManager.Instance.AchievementData[info.GetInt32("AchievementID", 0)];
            _isCompleted = info.GetBoolean("AchievementCompleted", false);
            // Subscriptions are not serialized, so they are re-created for each loaded
            // achievement.
            AttachEvent();
        }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            // AchievementID is written here and read back in the protected constructor; the base
            // data follows.
            info.AddValue("AchievementCompleted", _isCompleted);
            info.AddValue("AchievementID", _taskData.InfoID);
            base.GetObjectData(info, context);
        }
    }
}
