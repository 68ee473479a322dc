/*
 * Rewarded-ad button on the defeat box. A shown ad counts toward AdsWatched and restarts the run
 * through the controller, and an ad that was not shown restarts the countdown slider from full.
 */
using Synovik.Meta.Data;
using Assets.Scripts.PG.Services.Adverb;
using UnityEngine;

namespace Synovik.UI.UILogic
{
    public class UIRebornForAdButton : RewardAdverbButton
    {
        [SerializeField] private UIDefeatBoxController _controller;

        protected override void GetReward(bool isShowned)
        {
            if (isShowned)
            {
                StatisticsDataManager.Instance.AdsWatched++;

                _controller.RestartAd();
            }
            else
            {
                _controller.StartSlider();
            }
        }

        /// <summary>
        /// Pauses the countdown rather than stopping it, so elapsed time is kept.
        /// </summary>
        public void StopSlider()
        {
            _controller.Stop();
        }
    }
}
