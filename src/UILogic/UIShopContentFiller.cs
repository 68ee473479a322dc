/*
 * Fills a shop screen with one ShopContainer per weapon or per skin, chosen with two navigation
 * buttons. Instantiated containers are kept in a pool and reused. Init creates the pool, wires the
 * buttons and looks up a Shop if none is assigned, and each build method retries that lookup and
 * exits if it still fails. _curr records the last built category so UpdateUI rebuilds the same
 * one.
 */
using System.Collections.Generic;

using Synovik.Meta.Data;
using Synovik.Meta.Economics;
using Synovik.Meta.Equipment;

using TMPro;

using UIC;

using UnityEngine;
using UnityEngine.UI;

namespace UILogic {
    public class UIShopContentFiller : ScreenLogicExtension {
        [SerializeField]
        private ShopContainer _container;

        [SerializeField]
        private Transform _containersParent;

        [SerializeField]
        private Button _weaponsNav;
        [SerializeField]
        private Button _skinsNav;

        [SerializeField]
        private Shop _shop;

        [SerializeField]
        private Sprite _diamond;
        [SerializeField]
        private Sprite _gold;

        /// <summary>
        /// 0 means weapons and 1 means skins. UpdateUI treats any value other than 0 as skins.
        /// </summary>
        private int _curr;

        private List<ShopContainer> _containers;


        /// <summary>
        /// New containers receive this filler in Init, which gives them access to these currency
        /// sprites.
        /// </summary>
        public Sprite Diamond => _diamond;
        public Sprite Gold => _gold;

        public override void Init(UIScreen screen) {
            base.Init(screen);

            _containers = new List<ShopContainer>();


            _weaponsNav.onClick.AddListener(BuildWeapons);
            _skinsNav.onClick.AddListener(BuildSkins);

            if (_shop == null) {
                _shop = FindObjectOfType<Shop>();
            }

            if (_shop == null) {
                DebugMsg("Can't find shop");
            }
        }

        public void BuildWeapons() {
            if (_shop == null) {
                _shop = FindObjectOfType<Shop>();
            }

            if (_shop == null) {
                DebugMsg("Can't find Shop");
                return;
            }
            _curr = 0;

            int index = 0;
            foreach (var weapon in _shop.AvailableWeapons) {
                // Existing containers are reused with new data and shown; containers are created
                // only when the list is too short. For example, with 5 pooled containers and 3
                // weapons, indices 0 to 2 are reused and 3 and 4 are hidden. If 7 skins are built
                // after that, all 5 are reused and 2 new ones are added.
                if (_containers.Count > index) {
                    _containers[index].SetData(weapon);
                    _containers[index].Show();
                } else {
                    var container = Instantiate(_container, _containersParent);
                    container.Init(weapon, this);
                    // Moving each new container to the end keeps the on-screen order the same as
                    // the list order.
                    container.transform.SetAsLastSibling();

                    _containers.Add(container);
                }
                index++;
            }

            // Pooled containers beyond the current item count are hidden rather than destroyed, so
            // the next build can reuse them.
            for (; index < _containers.Count; index++) {
                _containers[index].Hide();
            }
        }

        public void BuildSkins() {
            if (_shop == null) {
                _shop = FindObjectOfType<Shop>();
            }

            if (_shop == null) {
                DebugMsg("Can't find Shop");
                return;
            }
            // The same reuse, create and hide pass as BuildWeapons, applied to the shop's skins.
            _curr = 1;
            int index = 0;
            foreach (var skin in _shop.AvailableSkins) {
                if (_containers.Count > index) {
                    _containers[index].SetData(skin);
                    _containers[index].Show();
                } else {
                    var container = Instantiate(_container, _containersParent);
                    container.Init(skin, this);
                    container.transform.SetAsLastSibling();

                    _containers.Add(container);
                }
                index++;
            }

            for (; index < _containers.Count; index++) {
                _containers[index].Hide();
            }
        }


        public override void UpdateUI() {
            if (_curr == 0) {
                BuildWeapons();
            } else {
                BuildSkins();
            }
        }

        /// <summary>
        /// These overrides do not call the base, so the base Show and Hide behavior does not run
        /// for this extension.
        /// </summary>
        public override void Show() {
        }

        public override void Hide() {
        }
    }
}
