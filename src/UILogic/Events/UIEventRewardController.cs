/*
 * Screen extension showing progress on the current event's tasks, with a button to collect its
 * reward. While shown, it re-reads completed and total counts from TasksDataManager every half
 * second. Collecting grants the reward, marks the event completed and opens the screen that hosts
 * the reward indicator.
 */
using Synovik.Meta.Chests;
using Synovik.Meta.Data;
using UIC;
using UILogic.Rewards;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic.Events
{
    public class UIEventRewardController : ScreenLogicExtension
    {
        [SerializeField] private Slider _slider;
        [SerializeField] private Text _count;
        [SerializeField] private Button _collect;
        [SerializeField] private Reward _reward;
        [SerializeField] private RewardIdicator _rewardIdicator;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            _collect.onClick.AddListener(Collect);

            // Falls back to the first RewardIdicator in the scene when none is assigned.
            if (_rewardIdicator == null)
                _rewardIdicator = FindObjectOfType<RewardIdicator>();
        }

        public override void Show()
        {
            base.Show();
            // Repeats every 0.5 s, starting 0.5 s after Show, which has already refreshed once.
            // Hide cancels it.
            InvokeRepeating(nameof(UpdateUI), 0.5f, .5f);
        }
        public override void Hide()
        {
            CancelInvoke(nameof(UpdateUI));
            base.Hide();
        }

        public override void UpdateUI()
        {
            base.UpdateUI();
            // The float cast avoids integer division: 3 of 4 gives 0.75, not 0.
            _slider.value = (float)TasksDataManager.Instance.EventTasksCompleted / TasksDataManager.Instance.EventTasskTotal;
            _count.text = $"{TasksDataManager.Instance.EventTasksCompleted}/{TasksDataManager.Instance.EventTasskTotal}";
        }

        private void Collect()
        {
            // Nothing happens unless the manager reports a reward as available for the current
            // event.
            if (TasksDataManager.Instance.CanGetRewardForCurrentEvent)
            {
                _reward.Recieve();
                TasksDataManager.Instance.SetCurrentEventAsCompleted();

                if(_reward != null)
                {
                    _rewardIdicator.RegisterReward(_reward);
                    // Opens the indicator's parent screen on the indicator's own core, which may
                    // differ from this screen's core.
                    _rewardIdicator.Core.ShowScreen(_rewardIdicator.Parent.Id);
                }
            }
        }
    }
}
