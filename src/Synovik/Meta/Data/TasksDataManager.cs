using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using GALMEZA.StandardExtensions;
using Synovik.Meta.Tasks.Achievements;
using Synovik.Meta.Tasks.DayTasks;

namespace Synovik.Meta.Data
{
    /// <summary>
    /// The player's achievements, today's day tasks and the current event's tasks, built from
    /// MetaEntityManager's assets.
    /// </summary>
    [Serializable]
    public class TasksDataManager : ManagerSingleton<TasksDataManager>, ISerializable, IDeserializationCallback
    {
        #region Private Fields

        private readonly List<Achievement> achievements;
        private List<DayTask> dayTasks;
        private readonly List<DayTask> eventTasks;
        private readonly List<int> completedEvents;

        /// <summary>
        /// The day the day tasks were made for; -1 before the first time.
        /// </summary>
        private int dayTasksDay = -1;
        private int currentEventId;

        #endregion

        #region Public Fields

        /// <summary>
        /// Made again on a new day, each task counting from the statistic at that moment.
        /// </summary>
        public IEnumerable<DayTask> AvailableDayTasks
        {
            get
            {
                UpdateDayTasks();
                return dayTasks;
            }
        }

        public IEnumerable<Achievement> ViewableAchievements => achievements.Where(achievement => achievement.AchievementData.IsActive);

        public List<DayTask> EventTasks => eventTasks;

        public int EventTasksCompleted => eventTasks.Count(task => task.CurrentLevel >= task.MaxLevel);

        public int EventTasskTotal => eventTasks.Count;

        public bool CanGetRewardForCurrentEvent => EventTasskTotal > 0 && EventTasksCompleted == EventTasskTotal && !completedEvents.Contains(currentEventId);

        #endregion

        #region Constructor

        public TasksDataManager() : this(true)
        {
        }

        /// <summary>
        /// Without createTasks nothing is made: achievements subscribe to the statistics, so the
        /// throwaway default of a load must not make them.
        /// </summary>
        public TasksDataManager(bool createTasks)
        {
            achievements = new List<Achievement>();
            dayTasks = new List<DayTask>();
            eventTasks = new List<DayTask>();
            completedEvents = new List<int>();

            if (createTasks)
                AddMissingTasks();
        }

        #endregion

        #region Public Methods

        public void SetCurrentEventAsCompleted()
        {
            if (!completedEvents.Contains(currentEventId))
                completedEvents.Add(currentEventId);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Adds an achievement for each achievement asset that has none, and the tasks of the
        /// current event, the one with the highest ID.
        /// </summary>
        private void AddMissingTasks()
        {
            if (MetaEntityManager.Instance == null) return;

            foreach (var info in MetaEntityManager.Instance.AchievementData.Values)
            {
                if (achievements.All(achievement => achievement.AchievementData.InfoID != info.InfoID))
                    achievements.Add(info.GetInstance());
            }

            var eventInfos = MetaEntityManager.Instance.DayTasksData.Values.Where(info => info.IsEventTask && info.IsActive).ToList();
            currentEventId = eventInfos.Count > 0 ? eventInfos.Max(info => info.EventId) : 0;
            eventTasks.RemoveAll(task => task.DayTaskData.EventId != currentEventId);
            foreach (var info in eventInfos.Where(info => info.EventId == currentEventId))
            {
                if (eventTasks.All(task => task.DayTaskData.InfoID != info.InfoID))
                    eventTasks.Add(info.GetInstance());
            }
        }

        private void UpdateDayTasks()
        {
            var today = ManagerSingleton<StatisticsDataManager>.Instance.DayPlayed;
            if (today == dayTasksDay || MetaEntityManager.Instance == null) return;

            dayTasksDay = today;
            dayTasks = MetaEntityManager.Instance.DayTasksData.Values
                .Where(info => !info.IsEventTask && info.IsActive)
                .Select(info => info.GetInstance())
                .ToList();
        }

        #endregion

        #region Serialize

        protected TasksDataManager(SerializationInfo info, StreamingContext context)
        {
            achievements = info.GetValue("Achievements", new List<Achievement>());
            dayTasks = info.GetValue("DayTasks", new List<DayTask>());
            eventTasks = info.GetValue("EventTasks", new List<DayTask>());
            completedEvents = info.GetValue("CompletedEvents", new List<int>());
            dayTasksDay = info.GetInt32("DayTasksDay", -1);
        }

        /// <summary>
        /// The saved items are complete only once the whole save is read.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            AddMissingTasks();
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Achievements", achievements);
            info.AddValue("DayTasks", dayTasks);
            info.AddValue("EventTasks", eventTasks);
            info.AddValue("CompletedEvents", completedEvents);
            info.AddValue("DayTasksDay", dayTasksDay);
        }

        #endregion
    }
}
