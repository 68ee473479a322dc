/*
 * On activation, turns on the player's weapon aimer with the configured range weapon's InfoID, or
 * 0 when no weapon is set; the deactivation does nothing.
 */
using Synovik.Meta.Equipment;
using UnityEngine;

namespace Synovik.Core.Character.Boosters
{
    [CreateAssetMenu(fileName = "AmmoBooster", menuName = "Synovik/Boosters/Weapon")]
    public class WeaponBooster : Booster
    {
        [SerializeField] private EquipmentInfo rangeWeapon;
        
        protected override void OnActivation()
        {
            GameManager.PlayerCharacter.WeaponAimer.SetActiveState(true, rangeWeapon != null ? rangeWeapon.InfoID : 0);
        }

        protected override void OnDeactivation()
        {
        }
    }
}
