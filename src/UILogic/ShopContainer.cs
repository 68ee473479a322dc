/*
 * Shows one equipment item in the shop list and lets the player buy it. Init, given the owning
 * UIShopContentFiller, wires the buy button and fills the labels, and SetData can later swap in
 * another item. After a purchase, the filler is asked to redraw the whole list.
 */
using Synovik.Meta.Data;
using Synovik.Meta.Equipment;
using Synovik.Core.Props;
using TMPro;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic
{
    public class ShopContainer : UIContainer
    {
        [SerializeField] private Text _name;
        [SerializeField] private Text _description;
        [SerializeField] private Text _cost;
        [SerializeField] private Image _icon;
        [SerializeField] private Button _buy;
        [SerializeField] private Image _currency;

        private EquipmentInfo _equipment;
        private UIShopContentFiller _contentFiller;
        /// <summary>
        /// Falls back to a scene search when no filler was passed in; it supplies the currency
        /// sprites.
        /// </summary>
        private UIShopContentFiller _controller
        {
            get
            {
                if (_contentFiller == null)
                {
                    _contentFiller = FindObjectOfType<UIShopContentFiller>();
                }

                return _contentFiller;
            }
        }

        /// <summary>
        /// Call once per instance: each call adds another click listener to the buy button.
        /// </summary>
        public void Init(EquipmentInfo equipment, UIShopContentFiller contentFiller)
        {
            _contentFiller = contentFiller;
            base.Init();
            _buy.onClick.AddListener(Buy);
            SetData(equipment);
        }

        public void SetData(EquipmentInfo equipment)
        {
            _equipment = equipment;
            UpdateUI();
        }


        public override void UpdateUI()
        {
            base.UpdateUI();
            _name.text = _equipment.Name;
            _description.text = _equipment.Description;
            _cost.text = _equipment.Cost.ToString();
            _icon.sprite = _equipment.Icon;

            _buy.interactable = _equipment.CanBuy;

            // Items priced in gold show the gold sprite, and all others the diamond one.
            if (_equipment.Type == Currency.CurrencyType.Coin)
            {
                _currency.sprite = _controller.Gold;
            }
            else
            {
                _currency.sprite = _controller.Diamond;
            }
        }

        private void Buy()
        {
            // CanBuy is checked again at click time, and after buying every entry is redrawn
            // through the filler, not just this one.
            if (_equipment.CanBuy)
            {
                _equipment.Buy();
                _contentFiller.UpdateUI();
            }
        }
    }
}
