using System;
using System.Runtime.Serialization;
using GALMEZA.StandardExtensions;
using UnityEngine;
using Synovik.Meta.Data;
using Synovik.Meta;

namespace Synovik.Meta.Tasks.DayTasks
{
    [Serializable]
    public class DayTask : Task
    {
        public DayTaskInfo DayTaskData => _taskData as DayTaskInfo;

        /// <summary>
        /// Also subtracts the claimed levels' targets, so progress counts from where the previous level
        /// was claimed.
        /// </summary>
        public override int TaskProgress => _taskData.CurrentProgress() - startingValue - progressDiff;
        
        /// <summary>
        /// Starts from the current stat value, so only progress made after creation counts.
        /// </summary>
        public DayTask(DayTaskInfo data) : base(data, data.CurrentProgress()) { }
        
        #region Serializable Logic
        
        protected DayTask(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The asset is restored by ID, so MetaEntityManager must be initialized before day
            // tasks are loaded. An unknown ID throws.
            _taskData = MetaEntityManager.Instance.DayTasksData[info.GetValue<int>("DayTaskID", 0)];
        }
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("DayTaskID", _taskData.InfoID);
            base.GetObjectData(info, context);
        }

        #endregion
    }
}
