/*
 * Lights an indicator when any available daily task or viewable achievement has a reward waiting;
 * this is checked only when the screen is shown.
 */
using Synovik.Meta.Data;
using UIC;
using UnityEngine;

namespace UILogic
{
    public class UITaskCompletedIndicator : ScreenLogicExtension
    {
        [Header("General Setup")]
        [SerializeField] private GameObject _indicator;

        public override void Show()
        {
            base.Show();
            // Hidden first, then switched on, with the scan stopping at the first task or
            // achievement that has a reward.
            _indicator.SetActive(false);

            foreach (var item in ManagerSingleton<TasksDataManager>.Instance.AvailableDayTasks)
            {
                if (item.IsHasReward)
                {
                    _indicator.SetActive(true);
                    return;
                }
            }

            foreach (var item in ManagerSingleton<TasksDataManager>.Instance.ViewableAchievements)
            {
                if (item.IsHasReward)
                {
                    _indicator.SetActive(true);
                    return;
                }
            }
        }
    }
}
