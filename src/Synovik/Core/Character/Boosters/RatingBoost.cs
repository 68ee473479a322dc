/*
 * Passes coef to SetRatingIncomeMultiplier on activation, logging the use, and 1/coef on
 * deactivation; the two false flags are the same in both calls.
 */
using UnityEngine;

namespace Synovik.Core.Character.Boosters
{
    [CreateAssetMenu(fileName = "RatingBooster", menuName = "Synovik/Boosters/Rating boost")]
    public class RatingBoost : Booster
    {
        [SerializeField] private float coef;
        
        protected override void OnActivation()
        {
            GameManager.GameStatistics.SetRatingIncomeMultiplier(coef, false, false);
            
            Debug.Log("Used booster <color=green>RATING</color>", this);
        }

        protected override void OnDeactivation()
        {
            GameManager.GameStatistics.SetRatingIncomeMultiplier(1 / coef, false, false);
        }
    }
}
