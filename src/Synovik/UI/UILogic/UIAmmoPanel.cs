/*
 * Shows the current ranged weapon's ammo count on the play-mode screen, or hides the bullet
 * container when no ranged weapon is equipped. Show sets the bullet icon and subscribes to the
 * weapon's ammo-changed event, and Hide removes that subscription. ShowPanel and HidePanel toggle
 * the container with an animation, and HidePanel also ends the bonus panel's display.
 */
using System;
using static Synovik.Core.GameManager;
using Synovik.Meta.Data;
using UIC;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Synovik.UI.UILogic
{
    public class UIAmmoPanel : ScreenLogicExtension
    {
        [HeaderAttribute("BulletContainer")]
        [SerializeField] Image _bulletIcon;
        [SerializeField] Text _bullets;

        [SerializeField] private GameObject _bulletsContainer;
        [SerializeField] Animator _anim;

        [HeaderAttribute("Bonus Panel")]
        [SerializeField] private UIPLBonusPanel _bonusPanel;

        public override void Show()
        {
            SetupBullets();
            base.Show();
        }

        public override void UpdateUI()
        {
            // This guard is needed because UpdateBulletsAmount reads CurrentRangeWeapon without a
            // null check.
            if (PlayerCharacter.CurrentRangeWeapon == null)
            { 
                _bulletsContainer.gameObject.SetActive(false);
                return;
            }

            UpdateBulletsAmount();
        }

        private void SetupBullets()
        {
            if (PlayerCharacter.CurrentRangeWeapon == null)
            {
                _bulletsContainer.gameObject.SetActive(false);
                return;
            }
                
            _bulletIcon.sprite = PlayerCharacter.CurrentRangeWeapon.BulletIcon;
            UpdateBulletsAmount();
            // The handler is added to the weapon equipped at Show and removed from the weapon
            // equipped at Hide. Both calls must see the same weapon for the pair to match.
            PlayerCharacter.CurrentRangeWeapon.AmountOfBulletsChanged += UpdateBulletsAmount;
        }

        private void UpdateBulletsAmount()
        {
            // The text is x followed by the count, so 12 rounds show as x12.
            _bullets.text = string.Format("x{0}", PlayerCharacter.CurrentRangeWeapon.AvailableAmmo);
        }

        public override void Hide()
        {
            if (PlayerCharacter.CurrentRangeWeapon == null)
            { 
                _bulletsContainer.gameObject.SetActive(false);
                base.Hide();
                return;
            }
            PlayerCharacter.CurrentRangeWeapon.AmountOfBulletsChanged -= UpdateBulletsAmount;
            base.Hide();
        }

        public void ShowPanel()
        {
            _bulletsContainer.gameObject.SetActive( PlayerCharacter.CurrentRangeWeapon != null);
            _anim.Play("Show");
        }

        public  void HidePanel()
        {
            _bulletsContainer.gameObject.SetActive(false);
            _bonusPanel.EndShow();
        }
    }
}
