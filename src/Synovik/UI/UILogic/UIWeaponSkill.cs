using Synovik.Core.Character.Weapons;
using static Synovik.Core.GameManager;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace Synovik.UI.UILogic
{
    /// <summary>
    /// Shows the melee weapon's charge as a fill that empties as zombie kills count up toward
    /// activation.
    /// </summary>
    public class UIWeaponSkill : ScreenLogicExtension
    {
        [SerializeField] private Image _fill;
        
        [SerializeField] private Image _icon;

        private Weapon _weapon => PlayerCharacter.CurrentMeleeWeapon;

        public override void Show()
        {
            base.Show();
            // Turns itself off for weapons without a counter, but still subscribes so Hide's
            // unsubscribe stays paired.
            gameObject.SetActive(_weapon.HasUiCounter);
            
            _weapon.ZombieCounterChanged += UpdateFill;
            UpdateUI();
        }

        public override void UpdateUI()
        {
            base.UpdateUI();
            
            if (!_weapon.HasUiCounter)
            {
                gameObject.SetActive(false);
                return;
            }
            
            _icon.sprite = _weapon.EquipmentData.Icon;
            UpdateFill();
        }

        private void UpdateFill()
        {
            // The fill is one minus the progress. For example, 3 of 10 kills gives 0.7, and 10 or
            // more kills gives 0. A zero ZombieCountToActivate divides by zero in float, and the
            // clamp bounds the result.
            _fill.fillAmount = Mathf.Clamp01(1 - (float)_weapon.CurrentZombieCounter / _weapon.ZombieCountToActivate);
        }

        public override void Hide()
        {
            // Must be removed before the weapon changes, or a stale weapon keeps calling into this
            // fill.
            _weapon.ZombieCounterChanged -= UpdateFill;
            base.Hide();
        }
    }
}
