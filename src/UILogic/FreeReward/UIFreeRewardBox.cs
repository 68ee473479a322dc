/*
 * Shows one free reward slot: the amount and currency icon of a Reward, plus a faded state once it
 * has been claimed. The owning UIFreeRewardController supplies the sprites, colours and ads
 * tracker, so Init must run before UnFade, Fade or SetReward, because all three read it. When the
 * inherited rewarded-ad button reports a shown ad, GetReward grants the reward, updates statistics
 * and the controller, then fades the slot so it cannot pay out twice.
 */
using Synovik.Meta.Chests;
using Synovik.Meta.Data;
using Assets.Scripts.PG.Services.Adverb;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UILogic.UIreward2;

namespace UILogic.FreeReward
{
    public class UIFreeRewardBox : RewardAdverbButton
    {
        [SerializeField] private Image _icon = null;
        [SerializeField] private Image _button = null;
        [SerializeField] private Image _rewardIcon = null;

        [SerializeField] private TextMeshProUGUI _amount = null;

        [SerializeField] private GameObject _fade = null;

        [SerializeField] private GameObject _completed = null;
        [SerializeField] private GameObject _uncompleted = null;

        private Reward _reward;
        private UIFreeRewardController _controller;

        /// <summary>
        /// Set by Fade and cleared by UnFade and SetReward; while it is true, GetReward does
        /// nothing.
        /// </summary>
        private bool _received;


        public void Init(UIFreeRewardController controller)
        {
            _controller = controller;
        }

        public void UnFade()
        {
            _icon.color = _controller.IconUnFaden;
            _button.sprite = _controller.UnFadenButton;
            _fade.gameObject.SetActive(false);
            _received = false;
        }

        /// <summary>
        /// completed picks the marker: true shows _completed and hides _uncompleted, false does the
        /// reverse. Either way the slot counts as received.
        /// </summary>
        public void Fade(bool completed)
        {
            _icon.color = _controller.IconFaden;
            _button.sprite = _controller.FadenButton;
            _fade.gameObject.SetActive(true);
            _received = true;

            _completed.SetActive(completed);
            _uncompleted.SetActive(!completed);
        }

        public void SetReward(Reward reward)
        {
            _reward = reward;
            _received = false;
            UpdateUI();
        }

        /// <summary>
        /// Only Gold and Diamonds have their own branch. Any other RewardClass falls back to the
        /// gold amount and gold icon.
        /// </summary>
        private void UpdateUI()
        {
            if (_reward == null)
            {
                return;
            }
            switch (_reward.RewardClass)
            {
                case Reward.RewardType.Gold:
                    _amount.text = "x" + _reward.Gold;
                    _rewardIcon.sprite = _controller.GoldIcon;
                    break;
                case Reward.RewardType.Diamonds:
                    _amount.text = "x" + _reward.Diamonds;
                    _rewardIcon.sprite = _controller.DiamondsIcon;
                    break;
                default:
                    _amount.text = "x" + _reward.Gold;
                    _rewardIcon.sprite = _controller.GoldIcon;
                    break;
            }
        }

        protected override void GetReward(bool isShowned)
        {

            if (_received) return;

            // Nothing is granted unless the ad was shown and a reward has been set. Fade(true)
            // runs last, after the controller refresh, and sets _received so that a repeated
            // callback is ignored.
            if (isShowned && _reward != null)
            {
                _reward.Recieve();
                UIRewardPopUp.RegisterReward(_reward.Gold, _reward.Diamonds);
                ManagerSingleton<StatisticsDataManager>.Instance.AdsWatched += 1;
                _controller.AdsReward.RegisterRewardRecieved();
                _controller.UpdateUI();
                Fade(true);
            }
        }
    }
}
