using Synovik.Meta.Data;
using NaughtyAttributes;
using UnityEngine;

namespace Synovik.Meta.Tasks.DayTasks
{
    /// <summary>
    /// Day task asset; each GetInstance call creates a new task whose baseline is the current
    /// statistic.
    /// </summary>
    [CreateAssetMenu(fileName = "DayTaskData", menuName = "Synovik/Tasks/Day task data")]
    public class DayTaskInfo : TaskInfo
    {
        public override PrizeType PrizeCurrency => prizeCurrency;

        [SerializeField] private bool isEventTask;
        /// <summary>
        /// The event ID is only shown in the Inspector when isEventTask is ticked.
        /// </summary>
        [SerializeField, ShowIf("isEventTask")] private int eventID;
        [SerializeField] private PrizeType prizeCurrency;
        
        public bool IsEventTask => isEventTask;
        public int EventId  => eventID;
        
        public DayTask GetInstance() => new DayTask(this);
    }
}
