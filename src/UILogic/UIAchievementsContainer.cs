/*
 * Renders one row of the achievements list from a bound Achievement: name, description, reward
 * amount and icon, progress, and a claim button. The controller creates each row, supplies the
 * currency sprites and calls SetData to rebind it on refresh. Rows for fully levelled achievements
 * move to the end of their parent's children. Collecting claims the reward and raises
 * OnLastCollect when the achievement reaches its max level, or OnCollect otherwise. The row then
 * redraws.
 */
using Synovik.Meta.Tasks.Achievements;
using TMPro;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic
{
    public class UIAchievementsContainer : UIContainer
    {
        [SerializeField] private TextMeshProUGUI _name;
        [SerializeField] private TextMeshProUGUI _description;
        [SerializeField] private TextMeshProUGUI _reward;
        [SerializeField] private Slider _progressSlider;
        [SerializeField] private Text _progressText;
        [SerializeField] private Button _collectReward;
        [SerializeField] private Image _rewardType;
        [SerializeField] private GameObject _completed;

        private UIAchievementsController _controller;
        private Achievement _achievement;
        
        /// <summary>
        /// This reads through the currently bound achievement, so it throws a
        /// NullReferenceException while none is bound.
        /// </summary>
        private AchievementInfo _info => _achievement.AchievementData;

        /// <summary>
        /// _controller must be set before SetData, because SetData calls UpdateUI, which reads the
        /// controller's sprites.
        /// </summary>
        public void Init(UIAchievementsController controller, Achievement achievement)
        {
            Init();
            _controller = controller;
            
            SetData(achievement);
            _collectReward.onClick.AddListener(CollectReward);
        }

        public void SetData(Achievement achievement)
        {
            _achievement = achievement;
            // Moving a maxed achievement to the last sibling sorts it below unfinished ones in the
            // parent layout.
            if (_achievement.MaxLevel <= _achievement.CurrentLevel) transform.SetAsLastSibling();

            UpdateUI();
        }

        public override void UpdateUI()
        {
            base.UpdateUI();
            if (_achievement == null)
            {
                _name.text = $"<color=red>NULL ACHIEVEMENT</color>";
                return;
            }
            
            _name.text = _info.Name;
            // The "$n" placeholder takes the last target; for example, "Win $n games" with
            // LastTarget 10 becomes "Win 10 games".
            _description.text = _info.Description.Replace("$n", $"{_achievement.LastTarget}");
            _reward.text = _achievement.Reward.ToString();
            // Gold maps to the gold sprite and any other prize type to diamonds. The next check
            // then overrides that choice with the skin sprite for Skin prizes.
            _rewardType.sprite = _achievement.AchievementData.PrizeCurrency == Synovik.Meta.Tasks.TaskInfo.PrizeType.Gold ? _controller.Gold : _controller.Diamonds;
            if (_achievement.AchievementData.PrizeCurrency == Synovik.Meta.Tasks.TaskInfo.PrizeType.Skin)
                _rewardType.sprite = _controller.Skin;

            _collectReward.gameObject.SetActive(_achievement.IsHasReward);
            _rewardType.gameObject.SetActive(_achievement.MaxLevel > _achievement.CurrentLevel);

            if (_achievement.MaxLevel > _achievement.CurrentLevel)
            {
                SetCompleted(false);
                _progressSlider.gameObject.SetActive(true);
                // The float cast avoids integer division, so progress 3 of target 10 gives 0.3.
                _progressSlider.value = (float)_achievement.TaskProgress / _achievement.Target;
                _progressText.text = $"{_achievement.TaskProgress}/{_achievement.Target}";
            }

            else
            {
                _progressSlider.gameObject.SetActive(false);
                SetCompleted(true);
            }
        }

        private void SetCompleted(bool completed)
        {
            _reward.gameObject.SetActive(!completed);
            _rewardType.gameObject.SetActive(!completed);
            _completed.gameObject.SetActive(completed);
        }

        private void CollectReward()
        {
            // If the reward is already gone, the row only redraws, which hides the collect button.
            if (!_achievement.IsHasReward)
            {
                UpdateUI();
                return;
            }
            
            _achievement.ReceiveReward();
            // The level is checked after ReceiveReward, so this sees the level after the claim.
            if (_achievement.MaxLevel <= _achievement.CurrentLevel)
            {
                transform.SetAsLastSibling();
                _controller.OnLastCollect.Invoke();
            }
            else _controller.OnCollect.Invoke();

            UpdateUI();
        }
    }
}
