/*
 * Connects a rewarded ad button to the prize wheel: when the ad result arrives, it spins the wheel
 * if the ad was shown and logs the outcome either way.
 */
using Assets.Scripts.PG.Services.Adverb;
using Synovik.Meta.Data;
using UnityEngine;

namespace UILogic
{
    public class LotteryAdverb : RewardAdverbButton
    {
        [SerializeField] private FortuneWheel _wheel;

        protected override void OnAwake()
        {
            if (_wheel == null)
            {
                _wheel = FindObjectOfType<FortuneWheel>();
            }

            if (_wheel == null)
            {
                Debug.Log("<color=red>Fortune Whell is NULL</color>");
            }
        }

        protected override void GetReward(bool isShowned)
        {
            // Looks the wheel up again in case OnAwake found none; if it is still missing, the
            // result is only logged.
            if (_wheel == null)
            {
                _wheel = FindObjectOfType<FortuneWheel>();
            }

            if (_wheel == null)
            {
                Debug.Log("<color=red>Fortune Whell is NULL</color>");
                return;
            }

            if (isShowned)
            {
                _wheel.Spin();
                // Counted for every shown ad, even if Spin returns early because a spin is already
                // running.
                ManagerSingleton<StatisticsDataManager>.Instance.AdsWatched++;
            }

            if (isShowned)
            {
                Debug.Log("<color=green> ADS SPIN</color>");
            }

            else
            {
                Debug.Log("<color=red> ADS NOT SHOWED</color>");
            }
        }
    }
}
