/*
 * Shows a coin multiplier badge and a rating multiplier badge during play. Each badge is visible
 * only while its GameStatistics income rate is above 1.
 */
using static Synovik.Core.GameManager;
using UIC;
using UnityEngine;

namespace Synovik.UI.UILogic
{
    public class PMBonusIndicator : ScreenLogicExtension
    {
        [SerializeField] private GameObject _cointCoef;
        [SerializeField] private GameObject _ratingCoef;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            // Refreshes on every RateChanged event from Init until this object is destroyed.
            GameStatistics.RateChanged += UpdateUI;
        }

        private void OnDestroy()
        {
            GameStatistics.RateChanged -= UpdateUI;
        }

        public override void UpdateUI()
        {

            base.UpdateUI();
            // A rate of exactly 1 counts as no bonus and hides the badge, while 1.5 or 2 shows it.
            if(GameStatistics.CoinIncomeRate > 1)
            {
                _cointCoef.gameObject.SetActive(true);
            }
            else
            {
                _cointCoef.gameObject.SetActive(false);
            }
            if (GameStatistics.RatingIncomeRate > 1)
            {
                _ratingCoef.gameObject.SetActive(true);
            }
            else
            {
                _ratingCoef.gameObject.SetActive(false);
            }

        }
    }
}
