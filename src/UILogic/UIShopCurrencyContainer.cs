/*
 * Shows one diamonds-for-gold deal. Init binds the deal, wires the button to Buy, writes the price
 * and gold labels once, and registers UpdateUI on the controller's OnShow so the button state is
 * refreshed each time the screen shows. Buy either completes the purchase or fires _onCantBuy,
 * then refreshes.
 */
using Synovik.Meta.Economics;

using TMPro;

using UIC;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UILogic {
    public class UIShopCurrencyContainer : UIContainer {
        [SerializeField]
        private DiamondsForGold _data;

        [SerializeField]
        private TextMeshProUGUI _priceText;
        [SerializeField]
        private TextMeshProUGUI _rewardText;

        [SerializeField]
        private Button _button;

        [SerializeField]
        private UnityEvent _onCantBuy;

        /// <summary>
        /// Each call adds listeners again, so Init is meant to run once per container.
        /// </summary>
        public void Init(DiamondsForGold data, UIShopCurrencyController controller) {
            _button.onClick.AddListener(Buy);

            _data = data;

            _priceText.text = _data.Diamonds.ToString();
            _rewardText.text = string.Format("{0}", _data.Gold);
            controller.OnShow.AddListener(UpdateUI);
        }

        public override void UpdateUI() {
            base.UpdateUI();
            // The button is enabled only while the deal reports it can be bought.
            _button.interactable = _data.CanBuy;
        }

        private void Buy() {
            if (_data.CanBuy) {
                _data.Buy();
            } else {
                _onCantBuy.Invoke();
            }
            // Refreshing after either outcome disables the button once the deal can no longer be
            // bought.
            UpdateUI();
        }
    }
}
