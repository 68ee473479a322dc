/*
 * Lists the shop's available boosters as booster slots on the play-mode screen. It reuses existing
 * UIBoosterCotainer objects and clones the _container template when more are needed. Init looks up
 * the shop and ammo panel when they are not assigned. Show refreshes the list every time but
 * activates the panel only after NewGame has been called.
 */
using System.Collections.Generic;
using Synovik.Core.Character.Boosters;
using Synovik.Meta.Economics;
using Synovik.UI.UILogic;
using UnityEngine;
using UIC;

namespace Synovik.UI.UILogic
{
    public class UIPlaymodeBoosterPanel : ScreenLogicExtension
    {
        [SerializeField] private List<UIBoosterCotainer> _containers = new List<UIBoosterCotainer>();
        [SerializeField] private Shop _shop;
        [SerializeField] private Transform _containersParent;
        [SerializeField] private UIBoosterCotainer _container;
        [SerializeField] private UIAmmoPanel _ammoPanel;

        private bool _hidden;

        private bool _newGame;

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

            if (_ammoPanel == null)
            {
                _ammoPanel = Parent.GetExtension<UIAmmoPanel>();
            }

            if (_ammoPanel == null)
            {
                DebugMsg("Can't find ammo panel");
            }
        }


        /// <summary>
        /// The flag is not cleared anywhere in this class, so after the first NewGame every Show
        /// activates the panel.
        /// </summary>
        public void NewGame()
        {
            _newGame = true;
        }

        public override void Show()
        {
            UpdateUI();

            if (_newGame)
            {
                gameObject.SetActive(true);
            }
            
        }

        public override void UpdateUI()
        {
            base.UpdateUI();
            int i = 0;
            // Slot i shows the i-th available booster. With 3 slots and 2 boosters, the first two
            // are refreshed and the third is hidden. With 5 boosters, two new slots are cloned
            // under _containersParent and initialized.
            foreach (var data in _shop.AvailableBoosters)
            {
                if (_containers.Count > i)
                {
                    _containers[i].SetData(data); 
                    _containers[i].Show();
                }
                else
                {
                    var uiContainer = Instantiate(_container, _containersParent);
                    uiContainer.Init(data);
                    // New slots go last, so on-screen order follows the list order.
                    uiContainer.transform.SetAsLastSibling();
                    _containers.Add(uiContainer);
                    uiContainer.Show();
                }

                i++;
            }

            for (; i < _containers.Count; i++)
            {
                _containers[i].Hide();
            }
        }

        public override void Hide()
        {
                gameObject.SetActive(false);
        }


    }
}
