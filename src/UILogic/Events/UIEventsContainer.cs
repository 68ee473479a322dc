/*
 * One row in the event task list, bound to a DayTask and redrawn from it. UIEventsController
 * creates the row, supplies its sprites and completed caption, and rebinds it with SetData when
 * the list changes. The collect button receives the task's reward and then redraws the row.
 */
using UIC;
using UnityEngine;
using UnityEngine.UI;
using Synovik.Meta.Tasks;
using Synovik.Meta.Tasks.DayTasks;

namespace UILogic.Events
{
    public class UIEventsContainer : UIContainer
    {
        [SerializeField] private Text _name;
        [SerializeField] private Text _description;
        [SerializeField] private Text _reward;
        [SerializeField] private Slider _progressSlider;
        [SerializeField] private Text _progressText;
        [SerializeField] private Button _collectReward;
        [SerializeField] private Image _rewardType;

        private UIEventsController _controller;
        private DayTask _dayTask;
        private DayTaskInfo _info => _dayTask.DayTaskData;

        /// <summary>
        /// The controller is stored before SetData, because SetData's redraw reads the controller's
        /// sprites. The click listener is added once, so rebinding later through SetData adds no
        /// extra listeners.
        /// </summary>
        public void Init(UIEventsController controller, DayTask dayTask)
        {
            Init();
            _controller = controller;
            SetData(dayTask);
            _collectReward.onClick.AddListener(CollectReward);
        }

        public void SetData(DayTask dayTask)
        {
            _dayTask = dayTask;
            UpdateUI();
        }

        public override void UpdateUI()
        {
            base.UpdateUI();
            _name.text = _info.Name;
            _description.text = _info.Description;
            // Skin prizes show no amount text.
            _reward.text = _dayTask.DayTaskData.PrizeCurrency != TaskInfo.PrizeType.Skin ? _dayTask.Reward.ToString() : "";
            // Any prize that is not Gold gets the diamonds sprite here, and Skin overrides it
            // below, so the three prize types map to three sprites.
            _rewardType.sprite = _dayTask.DayTaskData.PrizeCurrency == TaskInfo.PrizeType.Gold ? _controller.Gold : _controller.Diamonds;
            
            if(_dayTask.DayTaskData.PrizeCurrency == TaskInfo.PrizeType.Skin)
                _rewardType.sprite = _controller.Skin;
            
            // The collect button is shown only while the task reports a pending reward.
            _collectReward.gameObject.SetActive(_dayTask.IsHasReward);
            // Below MaxLevel, the icon and progress bar show. At or above it, the progress bar is
            // hidden and the reward text set above is replaced by the completed caption.
            _rewardType.gameObject.SetActive(_dayTask.MaxLevel > _dayTask.CurrentLevel);

            if (_dayTask.MaxLevel > _dayTask.CurrentLevel)
            {
                _progressSlider.gameObject.SetActive(true);
                // Progress toward the current target: 2 of 5 gives 0.4 and the text 2/5.
                _progressSlider.value = (float)_dayTask.TaskProgress / _dayTask.Target;
                _progressText.text = $"{_dayTask.TaskProgress}/{_dayTask.Target}";
            }
            else
            {
                _progressSlider.gameObject.SetActive(false);
                _reward.text = _controller.CompletedText;
            }
        }

        private void CollectReward()
        {
            // Redrawn immediately so the button and progress reflect the received reward.
            _dayTask.ReceiveReward();
            UpdateUI();
        }
    }
}
