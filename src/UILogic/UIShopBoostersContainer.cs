/*
 * One booster entry in the shop list: it shows the booster's avatar, name, description and price,
 * and tries to buy it on click.
 */
using Synovik.Core.Character.Boosters;
using TMPro;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic
{
    public class UIShopBoostersContainer : UIContainer
    {
        [SerializeField] private Button _buy;
        [SerializeField] private Image _icon;
        [SerializeField] private TextMeshProUGUI _name;
        [SerializeField] private TextMeshProUGUI _description;
        [SerializeField] private TextMeshProUGUI _cost;

        private Booster _data;
        private UIShopBoostersController _controller;

        /// <summary>
        /// Call once per instance, since each call adds another click listener; SetData reuses the
        /// entry for another booster.
        /// </summary>
        public void Init(Booster data, UIShopBoostersController controller)
        {
            _data = data;
            _controller = controller;
            _buy.onClick.AddListener(Buy);
            UpdateUI();
        }

        public void SetData(Booster data)
        {
            _data = data;
            UpdateUI();
        }

        public override void UpdateUI()
        {
            _icon.sprite = _data.Avatar;
            _name.text = _data.Name.CurrentText; 
            _description.text = _data.Description;
            _cost.text = _data.Price.ToString();
            base.UpdateUI();
        }

        private void Buy()
        {
            // When CanBuy is false, nothing is bought and the controller's OnBoosterPurchaseFailed
            // event fires instead. This entry does not redraw itself after a purchase.
            if (_data.CanBuy)
            {
                _data.Buy();
            }
            else
            {
                _controller.OnBoosterPurchaseFailed.Invoke();
            }
        }
    }
}
