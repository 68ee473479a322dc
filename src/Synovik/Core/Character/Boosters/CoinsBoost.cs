/*
 * Passes coef to SetCoinIncomeMultiplier on activation and 1/coef on deactivation, for example 2
 * and then 0.5, so the second call inverts the first.
 */
using UnityEngine;

namespace Synovik.Core.Character.Boosters
{
    [CreateAssetMenu(fileName = "CoinBooster", menuName = "Synovik/Boosters/Coin boost")]
    public class CoinsBoost : Booster
    {
        [SerializeField] private float coef;
        
        protected override void OnActivation()
        {
            GameManager.GameStatistics.SetCoinIncomeMultiplier(coef);
        }

        protected override void OnDeactivation()
        {
            GameManager.GameStatistics.SetCoinIncomeMultiplier(1 / coef);
        }
    }
}
