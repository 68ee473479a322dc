/*
 * Shows the player's gold and diamonds, redrawing whenever the player data reports a currency
 * change, either in full or in shortened form.
 */
using Synovik.Core;
using Synovik.Meta.Data;
using TMPro;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic
{
    public class UICurrencyPanel : ScreenLogicExtension
    {
        [SerializeField] private TextMeshProUGUI Coins;
        [SerializeField] private TextMeshProUGUI Diamonds;
        /// <summary>
        /// When set, amounts go through Shorten(int) instead of plain ToString.
        /// </summary>
        [SerializeField] private bool _shorten;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);

            ManagerSingleton<PlayerDataManager>.Instance.CurrencyChanged += UpdateUI;
        }

        public override void UpdateUI()
        {
            if (Coins != null)
            {
                Coins.text = Shorten(ManagerSingleton<PlayerDataManager>.Instance.Gold, _shorten);
            }

            if (Diamonds != null)
            {
                Diamonds.text = Shorten(ManagerSingleton<PlayerDataManager>.Instance.Diamonds, _shorten);
            }
        }

        public static string Shorten(int amount, bool shorten)
        {
            if (shorten)
            {
                return Shorten(amount);
            }

            return amount.ToString();
        }

        /// <summary>
        /// Truncates rather than rounds. From 1000 to 9999, one decimal digit is kept only when it
        /// is not zero: 1234 gives 1.2K, 1050 gives 1K and 9999 gives 9.9K. From 10000 to 999999
        /// there are no decimals, so 25999 gives 25K. From 1000000 up the result is whole millions,
        /// so 1500000 gives 1M. Anything below 1000, negatives included, is printed as is.
        /// </summary>
        public static string Shorten(int amount)
        {
            if ((amount >= 1000) && (amount < 10000))
            {
                const int THOUSAND = 1000;
                const int HUNDRED = 100;

                string result = (amount / THOUSAND).ToString();

                if (amount % THOUSAND / HUNDRED > 0)
                {
                    result += $".{amount % THOUSAND / HUNDRED}";
                }

                result += "K";

                return result;
            }

            if ((amount >= 10000) && (amount < 1000000))
            {
                return $"{amount / 1000}K";
            }

            if ((amount >= 1000000))
            {
                return $"{amount / 1000000}M";
            }

            return amount.ToString();
        }
    }
}
