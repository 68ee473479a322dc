/*
 * Reads daily reward and daily prize progress from ShopDataManager and forwards claims to it,
 * pairing that state with the reward list and prize quota set in the inspector.
 */
using System;
using System.Collections.Generic;
using Synovik.Meta.Chests;
using Synovik.Meta.Data;
using UnityEngine;

namespace Synovik.Meta.Economics
{
    [Serializable]
    public class DailyRewards
    {
        [Header("Daily rewards"), SerializeField]
        private List<Reward> dailyRewards = new List<Reward>(7);

        [Header("Daily prizes")]
        [SerializeField] private int dailyPrizeAmount;
            
        public event Action DailyPrizeRecieved;

        public List<Reward> DailyRewardsList => dailyRewards;

        public int LastRecievedDay => ManagerSingleton<ShopDataManager>.Instance.LastReceivedRewardDay;

        public int CurrentDay => ManagerSingleton<ShopDataManager>.Instance.CurrentRewardDay;

        /// <summary>
        /// Needs both a new day (for example last 2, current 3) and the daily prize quota used up;
        /// with quota 3 and counter 2, no reward is offered yet.
        /// </summary>
        public bool HasReward => LastRecievedDay < CurrentDay && !CanSpawnMoreDailyPrizes;

        /// <summary>
        /// CurrentDay must be below the list's count; the constructor's 7 is only an initial
        /// capacity.
        /// </summary>
        public Reward CurrentReward => dailyRewards[CurrentDay];

        public int DailyPrizeAmount => dailyPrizeAmount;

        public int DailyPrizeCurrentCounter => ManagerSingleton<ShopDataManager>.Instance.CurrentDailyPrizeCounter;

        public bool CanSpawnMoreDailyPrizes => DailyPrizeCurrentCounter < dailyPrizeAmount;

        public void RegisterRewardRecieve()
        {
            if (!HasReward) return;
            ManagerSingleton<ShopDataManager>.Instance.RegisterRewardRecieve();
        }

        public void RegisterDailyPrize()
        {
            ManagerSingleton<ShopDataManager>.Instance.RegisterDailyPrize();
            DailyPrizeRecieved?.Invoke();
        }
    }
}
