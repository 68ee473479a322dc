using System.Collections.Generic;
using UnityEngine;
using Synovik.Meta.Chests;
using Synovik.Meta.Data;

namespace Synovik.Meta
{
    /// <summary>
    /// A weighted reward roll whose table depends on how many rolls have been made since the last
    /// "clean" reward.
    /// </summary>
    [System.Serializable]
    public class Lottery
    {
        [SerializeField] private List<RangeRewardEntry> rewards;
        [SerializeField] private List<Reward.RewardType> cleanRewardCounTypes;
        [SerializeField] private int diamondRollPrice;

        public bool CanRollForFree => ManagerSingleton<ShopDataManager>.Instance.FreeRollTimeSpan.IsElapsed;
        public bool CanRollForAd => ManagerSingleton<ShopDataManager>.Instance.AdRollTimeSpan.IsElapsed;
        public bool CanRollForDiamonds => ManagerSingleton<PlayerDataManager>.Instance.Diamonds >= DiamondRollPrice;

        public float FreeRollWaitTime => ManagerSingleton<ShopDataManager>.Instance.FreeRollTimeSpan.RemainTime;
        public float AdRollWaitTime => ManagerSingleton<ShopDataManager>.Instance.AdRollTimeSpan.RemainTime;

        public int DiamondRollPrice => diamondRollPrice;

        public Reward RollForFree()
        {
            // Each roll path checks and pays its cost (timer reset or diamonds) before rolling; it
            // returns null when the roll is not allowed.
            if (!CanRollForFree) { return null; }

            ManagerSingleton<ShopDataManager>.Instance.ResetFreeRollTimer();
            return CalculateLoot();
        }

        public Reward RollForAd()
        {
            if (!CanRollForAd) { return null; }

            ManagerSingleton<ShopDataManager>.Instance.ResetAdRollTimer();
            return CalculateLoot();
        }

        public Reward RollForDiamonds()
        {
            if (!CanRollForDiamonds) { return null; }

            ManagerSingleton<PlayerDataManager>.Instance.Diamonds -= DiamondRollPrice;
            return CalculateLoot();
        }

        private Reward CalculateLoot()
        {
            var rewardEntries = GetRewardEntries();

            var result =  CalculateReward(rewardEntries);

            // A reward of one of the clean types sets the counter back to 1, not 0, so the first
            // range should start at 1.
            if (cleanRewardCounTypes.Contains(result.RewardClass))
            {
                ManagerSingleton<ShopDataManager>.Instance.LotteryRollCounts = 1;
            }
            else
            {
                ManagerSingleton<ShopDataManager>.Instance.LotteryRollCounts++;
            }

            return result;
        }

        private Reward CalculateReward(List<RewardEntry> rewardEntries)
        {
            // Builds cumulative upper bounds. For example, weights 2, 3, 5 give bounds 2, 5, 10,
            // and a roll of 4.2 picks index 1.
            var intervals = new List<float>();

            float maxValue = 0;
            foreach (var entry in rewardEntries)
            {
                maxValue += entry.Probability;
                intervals.Add(maxValue);
            }

            int index = intervals.Count - 1;
            // Random.Range for floats can return maxValue itself; then no bound is greater, and
            // index stays at the last entry.
            var rnd = Random.Range(0f, maxValue);
            for (int i = 0; i < intervals.Count; i++)
            {
                if (intervals[i] > rnd)
                {
                    index = i;
                    break;
                }
            }

            return rewardEntries[index].Reward;
        }

        /// <summary>
        /// Picks the first range that holds the current roll count, with both ends inclusive. If no
        /// range holds it, the last range is used; an empty list throws.
        /// </summary>
        private List<RewardEntry> GetRewardEntries()
        {
            foreach (var range in rewards)
            {
                var count = ManagerSingleton<ShopDataManager>.Instance.LotteryRollCounts;
                if (count >= range.MinSpin && count <= range.MaxSpin)
                {
                    return range.RewardEntries;
                }
            }
            return rewards[rewards.Count - 1].RewardEntries;
        }
    }

    [System.Serializable]
    public class RangeRewardEntry
    {
        [SerializeField] private List<RewardEntry> rewardEntries;
        [SerializeField] private int minSpin;
        [SerializeField] private int maxSpin;

        public List<RewardEntry> RewardEntries => rewardEntries;
        public int MinSpin => minSpin;
        public int MaxSpin => maxSpin;
    }

    [System.Serializable]
    public class RewardEntry
    {
        [SerializeField] private Reward reward;
        [SerializeField] private float probability;

        public Reward Reward => reward;
        public float Probability => probability;
    }
}
