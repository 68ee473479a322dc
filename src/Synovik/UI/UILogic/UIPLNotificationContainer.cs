/*
 * One pooled notification pop-up owned by a UIPLNotificationsController. Show fills the text,
 * plays the show animation and starts a real-time timer. When the timer runs out, Hide plays the
 * hide animation, and a second later SetFree deactivates the object and reports it free through
 * FreeContainer. ForceHide skips the animation and frees the container at once.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace Synovik.UI.UILogic
{
    public class UIPLNotificationContainer : UIContainer
    {
        [SerializeField] private TextMeshProUGUI _message;
        [SerializeField] private TextMeshProUGUI _head;
        [SerializeField] private Image _icon;
        [SerializeField] private Animator _anim;

        [SerializeField] private float _duration;

        private UIPLNotificationsController _controller;
        private Coroutine _hide;

        public void Init(UIPLNotificationsController controller)
        {
            _controller = controller;
            Init();
        }

        public void Show(string message, string head, Sprite icon)
        {
            gameObject.SetActive(true);
            _message.text = message;
            _head.text = head;
            // The icon is optional; without an Image assigned, only the texts change.
            if (_icon != null)
            {
                _icon.sprite = icon;
            }

            _anim.Play("Show");
            // An earlier hide timer is stopped, so it cannot hide this message early.
            if (_hide != null)
                StopCoroutine(_hide);
            _hide = StartCoroutine(HideHelper());
        }

        /// <summary>
        /// This overload sets only the message, so the head and icon from an earlier Show stay as
        /// they were.
        /// </summary>
        public void Show(string message)
        {
            gameObject.SetActive(true);
            _message.text = message;

            _anim.Play("Show");
            if (_hide != null)
                StopCoroutine(_hide);
            _hide = StartCoroutine(HideHelper());
        }

        public override void Hide()
        {
            _anim.Play("Hide");
            StopCoroutine(FreeHelper());
            StartCoroutine(FreeHelper());
        }

        public void SetFree()
        {
            gameObject.SetActive(false);
            _controller.FreeContainer();
        }

        public void ForceHide()
        {
            StopCoroutine(HideHelper());
            StopCoroutine(FreeHelper());
            // SetFree deactivates first, then may show the next queued pop-up, which stays shown.
            SetFree();
        }

        private IEnumerator HideHelper()
        {
            // _duration is measured in real seconds, so the pop-up still times out while time
            // scale is zero.
            yield return new WaitForSecondsRealtime(_duration);
            Hide();
        }

        private IEnumerator FreeHelper()
        {
            yield return new WaitForSecondsRealtime(1);
            SetFree();
        }
    }
}
