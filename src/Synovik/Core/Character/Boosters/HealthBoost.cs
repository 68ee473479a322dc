/*
 * Adds amount to the player character's lives on activation and subtracts the same amount on
 * deactivation, so with amount 1 the deactivation takes back that one life.
 */
using UnityEngine;

namespace Synovik.Core.Character.Boosters
{
    [CreateAssetMenu(fileName = "HealthBooster", menuName = "Synovik/Boosters/Health boost")]
    public class HealthBoost : Booster
    {
        [SerializeField] private int amount;
        
        protected override void OnActivation()
        {
            GameManager.PlayerCharacter.NumberOfLives += amount;
        }

        protected override void OnDeactivation()
        {
            GameManager.PlayerCharacter.NumberOfLives -= amount;
        }
    }
}
