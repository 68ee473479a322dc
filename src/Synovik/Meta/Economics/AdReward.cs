/*
 * Exposes an inspector-configured ad reward ladder whose current level, cooldown and claim
 * bookkeeping all live in the shared ShopDataManager; this class only supplies the configured
 * rewards and reset duration to it.
 */
using System;
using Synovik.Meta.Chests;
using Synovik.Meta.Data;
using UnityEngine;

namespace Synovik.Meta.Economics
{
    [Serializable]
    public class AdReward
    {
        [SerializeField] private float resetDuration = 4 * 60 * 60;
        [SerializeField] private Reward[] rewards = new Reward[3];

        public int CurrentRewardLevel => ManagerSingleton<ShopDataManager>.Instance.AdCurrentRewardLevel;

        /// <summary>
        /// A negative level yields null; any other level must be a valid index into rewards.
        /// </summary>
        public Reward CurrentReward => CurrentRewardLevel < 0 ? null : rewards[CurrentRewardLevel];

        public float TimeRemain => ManagerSingleton<ShopDataManager>.Instance.AdRewardTimespan.RemainTime;

        public Reward[] Rewards => rewards;

        public void UpdateTimer()
        {
            ManagerSingleton<ShopDataManager>.Instance.UpdateAdRewardTimer(resetDuration);
        }

        public void RegisterRewardRecieved()
        {
            ManagerSingleton<ShopDataManager>.Instance.RegisterAdReward(rewards.Length);
        }
    }
}
