/*
 * Tallies the gold and diamonds earned, plus a score, and draws them on the reward screen. A
 * record score first shows the screen holding the HighScoreIndicator, and an empty reward calls
 * Core.ResetStack instead. The Next button clears the tallies, may start a rewarded ad and resets
 * the stack, while DoubleUp pays the tallied amounts again.
 */
using Synovik.Core;
using Synovik.Meta.Chests;
using Synovik.Meta.Data;
using Synovik.Meta.Economics;
using TMPro;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic.Rewards
{
    public class RewardIdicator : ScreenLogicExtension
    {
        [SerializeField] private RewardIndicatorEntry _gold = null;
        [SerializeField] private RewardIndicatorEntry _diamonds = null;
        [SerializeField] private RewardIndicatorEntry _score = null;
        [SerializeField] private HighScoreIndicator _hs = null;

        [SerializeField] private TextMeshProUGUI _goldText = null;

        [SerializeField] private Button _next = null;
        [SerializeField] private Button _doubleUp = null;

        private int _goldReward = 0;
        private int _diamondsReward = 0;
        private int _scoreValue = 0;

        private bool _isRecord = false;
        public int ScoreValue { get { return _scoreValue; } }

        public override void Show()
        {
            _doubleUp.gameObject.SetActive(true);
        }

        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            _next.onClick.AddListener(Exit);
        }

        /// <summary>
        /// Amounts accumulate until Exit clears them, so calls add up: 10 gold and then 5 gold
        /// shows x 15.
        /// </summary>
        public void RegisterReward(int gold, int diamonds)
        {
            _goldReward += gold;
            _diamondsReward += diamonds;
        }
        public void RegisterScore(int score, bool isRecord)
        {
            _scoreValue = score;
            _isRecord = isRecord;
        }

        public void RegisterReward(Reward reward)
        {
            RegisterReward(reward.Gold, reward.Diamonds);
        }

        public override void UpdateUI()
        {
            base.UpdateUI();

            _score.Text.text = "" + _scoreValue;
            _score.Go.SetActive(_scoreValue > 0);

            // The record flag is consumed here, so the next UpdateUI shows the reward amounts
            // instead of the high score screen again.
            if (_isRecord)
            {
                _isRecord = false;
                _hs.Parent.ShowSelf();
            }
            else
            {
                if (_goldReward > 0 || _diamondsReward > 0)
                {
                    _gold.Text.text = "x " + _goldReward;
                    _goldText.text = "x " + _goldReward;

                    // Only one entry shows: the diamonds entry whenever any diamonds were won,
                    // otherwise the gold entry. With 30 gold and 5 diamonds, the gold entry is
                    // hidden and only _goldText carries x 30.
                    _diamonds.Go.SetActive(_diamondsReward > 0);
                    _gold.Go.SetActive(_diamondsReward <= 0);

                    _diamonds.Text.text = "x " + _diamondsReward;
                }
                else
                {
                    Core.ResetStack();
                }
            }
        }

        private void Exit()
        {
            _goldReward = 0;
            _diamondsReward = 0;

            // The ad callback only updates statistics, and Core.ResetStack runs right after the ad
            // is requested.
            if (GameManager.ShouldShowAd)
            {
                Advertisements.Instance.ShowRewardedVideo(OnAdWatched);
            }

            Core.ResetStack();
        }

        public void DoubleUp()
        {
            _doubleUp.gameObject.SetActive(false);
            // The player is credited the tally once more, then the tally itself doubles for
            // display: 50 gold won adds another 50 and shows x 100.
            ManagerSingleton<PlayerDataManager>.Instance.Gold += _goldReward;
            ManagerSingleton<PlayerDataManager>.Instance.Diamonds += _diamondsReward;
            _goldReward += _goldReward;
            _diamondsReward += _diamondsReward;

            UpdateUI();
        }

        private static void OnAdWatched(bool isShown)
        {
            if (isShown && ManagerSingleton<StatisticsDataManager>.IsInstantiated)
            {
                ManagerSingleton<StatisticsDataManager>.Instance.AdsWatched += 1;
            }
        }
    }
}
