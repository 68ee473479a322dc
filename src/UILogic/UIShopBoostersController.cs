/*
 * Builds the shop's booster list from a pool of container instances, reusing them on each UpdateUI
 * and raising one shared event when a purchase fails.
 */
using Synovik.Core.Character.Boosters;
using Synovik.Meta.Economics;
using System.Collections.Generic;
using UIC;
using UnityEngine;
using UnityEngine.Events;

namespace UILogic
{
    public class UIShopBoostersController : ScreenLogicExtension
    {
        [SerializeField] private Transform _containersParent;
        [SerializeField] private UIShopBoostersContainer _container;
        [SerializeField] private Shop _shop;
        [SerializeField] private UnityEvent _onBoosterPurchaseFailed;

        /// <summary>
        /// The pool grows as needed and never shrinks; unused entries are hidden, not destroyed.
        /// </summary>
        private List<UIShopBoostersContainer> _containers = new List<UIShopBoostersContainer>();

        public UnityEvent OnBoosterPurchaseFailed => _onBoosterPurchaseFailed;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);

            if (_shop == null)
            {
                _shop = FindObjectOfType<Shop>();
            }

            if (_shop == null)
            {
                DebugMsg("Can't find shop");
            }
        }

        /// <summary>
        /// Entry i shows booster i. Existing entries get new data and are shown, missing ones are
        /// created from the prefab and appended at the end, and leftover entries are hidden. For
        /// example, with 5 entries and 3 boosters, entries 0 to 2 are reused and entries 3 and 4
        /// are hidden.
        /// </summary>
        public override void UpdateUI()
        {
            base.UpdateUI();
            if (_shop == null)
                return;

            int index = 0;

            foreach (var item in _shop.AvailableBoosters)
            {
                if (_containers.Count > index)
                {
                    _containers[index].SetData(item);
                    _containers[index].Show();
                }
                else
                {
                    var container = Instantiate(_container, _containersParent);
                    container.Init(item, this);
                    container.transform.SetAsLastSibling();
                    _containers.Add(container);
                }

                index++;
            }

            for(; index < _containers.Count; index++)
            {
                _containers[index].Hide();
            }
        }
    }
}
