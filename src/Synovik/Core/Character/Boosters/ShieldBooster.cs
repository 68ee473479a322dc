/*
 * On activation, starts the player's invincibility for this booster's Duration, with Color.green
 * and the configured material; the deactivation does nothing.
 */
using UnityEngine;

namespace Synovik.Core.Character.Boosters
{
    [CreateAssetMenu(fileName = "ShieldBooster", menuName = "Synovik/Boosters/Shield")]
    public class ShieldBooster : Booster
    {
        [SerializeField] private Material material;
        
        protected override void OnActivation()
        {
            GameManager.PlayerCharacter.StartInvincibility(Duration, Color.green, material, false);
        }

        protected override void OnDeactivation()
        {
            
        }
    }
}
