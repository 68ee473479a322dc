/*
 * Plays a short show-then-hide animated hint each time the player's weapon aimer raises
 * OnSetActiveState. It uses Invoke timers that Show and Hide cancel, so no stale hide fires after
 * the screen changes.
 */
using static Synovik.Core.GameManager;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace Synovik.UI.UILogic
{
    public class TapToShoot : ScreenLogicExtension
    {
        
        [SerializeField] private GameObject _message;

        [HeaderAttribute("Anim")]
        [SerializeField] private Animator _anim;
        [SerializeField] private string _showKey = "Show";
        [SerializeField] private string _hideKey = "Hide";
        [SerializeField] private float _animTime = 3;
        [SerializeField] private float _hideAnimTime = 0.7f;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);

            PlayerCharacter.WeaponAimer.OnSetActiveState += ShowMessage;
        }

        public override void Show()
        {
            base.Show();
            // Entering the screen clears the message object and drops any pending hide from an
            // earlier display.
            _message.gameObject.SetActive(false);
            CancelInvoke(nameof(HideMessage));
        }

        private void ShowMessage()
        {
            _anim.enabled = true;
            _anim.Play(_showKey);
            // The hint stays for _animTime seconds, then plays its hide animation and disables the
            // animator after _hideAnimTime; an earlier pending hide is cancelled.
            CancelInvoke(nameof(HideMessage));
            // HideAnim is private and invoked by its string name, so renaming the method means
            // updating these strings too.
            CancelInvoke("HideAnim");
            Invoke(nameof(HideMessage), _animTime);
        }

        private void HideMessage()
        {
            _anim.Play(_hideKey);
            Invoke("HideAnim", _hideAnimTime);
        }

        private void HideAnim()
        {
            _anim.enabled = false;
        }

        public override void Hide()
        {
            // Both timers are cancelled so neither fires after the screen is hidden.
            CancelInvoke(nameof(HideMessage));
            CancelInvoke("HideAnim");
            _message.gameObject.SetActive(false);
            base.Hide();
        }
    }
}
