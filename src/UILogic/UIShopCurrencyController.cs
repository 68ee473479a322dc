/*
 * Binds a fixed set of deal containers to the shop's diamonds-for-gold deals by index during Init,
 * looking up the Shop if none is assigned. UpdateUI refreshes every container.
 */
using Synovik.Meta.Economics;

using UIC;

using UnityEngine;

namespace UILogic {
    public class UIShopCurrencyController : ScreenLogicExtension {
        [SerializeField]
        private UIShopCurrencyContainer[] _containers;

        [SerializeField]
        private Shop _shop;

        public override void Init(UIScreen screen) {
            base.Init(screen);

            if (_shop == null) {
                _shop = FindObjectOfType<Shop>();
            }

            if (_shop == null) {
                DebugMsg("Can't find shop");
                return;
            }

            // A count mismatch is only logged; the binding below still goes ahead.
            if (_shop.DiamondsForGoldDeals.Count != _containers.Length) {
                DebugMsg("Not enough DiamondForGoldDeals");
            }

            // Only indices that have both a container and a deal are bound. For example, 3
            // containers and 2 deals bind containers 0 and 1, and container 2 is not given a deal.
            for (int a = 0; a < _containers.Length; a++) {
                if (_shop.DiamondsForGoldDeals.Count > a) {
                    _containers[a].Init(_shop.DiamondsForGoldDeals[a], this);
                }
            }
        }

        public override void UpdateUI() {
            base.UpdateUI();
            foreach (var container in _containers) {
                container.UpdateUI();
            }
        }
    }
}
