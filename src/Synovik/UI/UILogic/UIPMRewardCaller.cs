using UnityEngine;
using static Synovik.Core.GameManager;
using Synovik.Meta.Data;
using UIC;
using Synovik.Meta.Tasks;
using UILogic.Rewards;

namespace Synovik.UI.UILogic
{
    /// <summary>
    /// Pushes the run's coins, diamonds and score to the reward indicator and marks a new best
    /// score.
    /// </summary>
    public class UIPMRewardCaller : ScreenLogicExtension
    {
        [SerializeField] private RewardIdicator _indicator;
        private int _prevScore;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            // Read once at Init; after that it only goes up as runs beat it, so saved rating
            // changes made elsewhere are not seen.
            _prevScore = ManagerSingleton<PlayerDataManager>.Instance.Rating;
        }

        public void RegisterReward()
        {
            if(_indicator == null)
            {
                return;
            }

            _indicator.RegisterReward(GameStatistics.CoinsPicked, GameStatistics.DiamondsPicked);

            // The flag is true only when this run beats the stored best; a tie does not count.
            _indicator.RegisterScore(GameStatistics.Score, _prevScore < GameStatistics.Score);

            if (GameStatistics.Score > _prevScore)
            {
                _prevScore = GameStatistics.Score;
            }

            _indicator.Parent.ShowSelf();
        }
    }
}
