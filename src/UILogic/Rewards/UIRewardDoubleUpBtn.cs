/*
 * Rewarded-ad button that, once the ad was shown, calls DoubleUp on the RewardIdicator and counts
 * the watched ad. If no RewardIdicator is assigned, it searches the scene for one.
 */
using Synovik.Meta.Data;
using Assets.Scripts.PG.Services.Adverb;
using UnityEngine;

namespace UILogic.Rewards
{
    public class UIRewardDoubleUpBtn : RewardAdverbButton
    {
        [SerializeField] private RewardIdicator _controller = null;

        protected override void GetReward(bool isShowned)
        {
            base.GetReward(isShowned);

            if (isShowned)
            {
                if(_controller == null)
                {
                    _controller = FindObjectOfType<RewardIdicator>();
                }
                if (_controller != null)
                {
                    _controller.DoubleUp();
                }
                // The ad is counted even if no RewardIdicator was found.
                ManagerSingleton<StatisticsDataManager>.Instance.AdsWatched += 1;
            }
        }    
    }
}
