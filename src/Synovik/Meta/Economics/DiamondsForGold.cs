using System;
using Synovik.Meta.Data;
using UnityEngine;

namespace Synovik.Meta.Economics
{
    /// <summary>
    /// A shop deal that trades diamonds for gold.
    /// </summary>
    [Serializable]
    public class DiamondsForGold
    {
        [SerializeField] private int diamonds;
        [SerializeField] private int gold;

        public int Diamonds => diamonds;
        public int Gold => gold;

        public bool CanBuy => ManagerSingleton<PlayerDataManager>.IsInstantiated && ManagerSingleton<PlayerDataManager>.Instance.Diamonds >= diamonds;

        /// <summary>
        /// Pays the diamonds and hands over the gold; if the deal can't be bought, nothing happens.
        /// </summary>
        public void Buy()
        {
            if (!CanBuy) return;

            ManagerSingleton<PlayerDataManager>.Instance.Diamonds -= diamonds;
            ManagerSingleton<PlayerDataManager>.Instance.Gold += gold;
        }
    }
}
