/*
 * Overrides the base ad button's reward callback so that it only logs whether the ad was shown or
 * skipped.
 */
using UnityEngine;

namespace Assets.Scripts.PG.Services.Adverb
{
    public class CustomRewardAdverbButton : RewardAdverbButton
    {
        protected override void GetReward(bool isShowned)
        {
            Debug.Log($"{(isShowned ? "Ad is shown correctly" : "Th player skipped ad")}");
        }
    }
}
