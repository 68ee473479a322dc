/*
 * Shows one day task: its name, a description with "$n" replaced by the last target, the reward
 * amount and currency icon, progress, and a collect button. Init must run first; it stores the
 * controller that supplies the sprites and reward events, then sets the data and wires the button.
 * Finished tasks are moved to the end of their siblings. Collecting a reward fires the
 * controller's last-reward event when the task reaches max level, and the normal reward event
 * otherwise.
 */
using Synovik.Meta.Data;
using Synovik.Meta.Tasks.DayTasks;

using TMPro;

using UIC;

using UnityEngine;
using UnityEngine.UI;

namespace UILogic {
    public class UITaskContainer : UIContainer {
        [SerializeField]
        private TextMeshProUGUI _name;
        [SerializeField]
        private TextMeshProUGUI _description;
        [SerializeField]
        private TextMeshProUGUI _reward;
        [SerializeField]
        private Slider _progressSlider;
        [SerializeField]
        private Text _progressText;
        [SerializeField]
        private Button _collectReward;
        [SerializeField]
        private Image _rewardType;
        [SerializeField]
        private GameObject _completed;

        private UITasksController _controller;

        private DayTask _dayTask;
        /// <summary>
        /// The value is read from the current _dayTask on every access, so it follows the task
        /// after each SetData.
        /// </summary>
        private DayTaskInfo _info => _dayTask.DayTaskData;

        public void Init(UITasksController controller, DayTask dayTask) {
            Init();
            _controller = controller;
            SetData(dayTask);

            _collectReward.onClick.AddListener(CollectReward);
        }

        public void SetData(DayTask dayTask) {
            _dayTask = dayTask;

            // A task at or above its max level is moved last, so finished tasks end up below
            // unfinished ones.
            if (_dayTask.MaxLevel <= _dayTask.CurrentLevel) {
                transform.SetAsLastSibling();
            }
            UpdateUI();
        }

        public override void UpdateUI() {
            base.UpdateUI();
            _name.text = _info.Name;
            _description.text = _info.Description.Replace("$n", $"{_dayTask.LastTarget}");
            _reward.text = _dayTask.Reward.ToString();

            // Gold maps to the gold sprite and every other prize type maps to diamonds, after
            // which Skin replaces that choice with the skin sprite.
            _rewardType.sprite = _dayTask.DayTaskData.PrizeCurrency == Synovik.Meta.Tasks.TaskInfo.PrizeType.Gold ? _controller.Gold : _controller.Diamonds;

            if (_dayTask.DayTaskData.PrizeCurrency == Synovik.Meta.Tasks.TaskInfo.PrizeType.Skin) {
                _rewardType.sprite = _controller.Skin;
            }

            _collectReward.gameObject.SetActive(_dayTask.IsHasReward);
            _rewardType.gameObject.SetActive(_dayTask.MaxLevel > _dayTask.CurrentLevel);

            if (_dayTask.MaxLevel > _dayTask.CurrentLevel) {
                SetCompleted(false);
                _progressSlider.gameObject.SetActive(true);
                // The cast makes this float division. For example, progress 3 with target 5 gives
                // a slider value of 0.6 and the text "3/5".
                _progressSlider.value = (float)_dayTask.TaskProgress / _dayTask.Target;
                _progressText.text = $"{_dayTask.TaskProgress}/{_dayTask.Target}";
            } else {
                _progressSlider.gameObject.SetActive(false);
                SetCompleted(true);
            }
        }

        private void SetCompleted(bool completed) {
            _reward.gameObject.SetActive(!completed);
            _rewardType.gameObject.SetActive(!completed);
            _completed.gameObject.SetActive(completed);
        }

        private void CollectReward() {
            // When no reward is pending, the refresh alone hides the collect button.
            if (!_dayTask.IsHasReward) {
                UpdateUI();
                return;
            }

            _dayTask.ReceiveReward();

            // The level is checked after ReceiveReward, so the claim that completes the task fires
            // the last-reward event.
            if (_dayTask.MaxLevel <= _dayTask.CurrentLevel) {
                transform.SetAsLastSibling();
                _controller.OnGetLastReward.Invoke();
            } else {
                _controller.OnGetReward.Invoke();
            }

            UpdateUI();
        }
    }
}
