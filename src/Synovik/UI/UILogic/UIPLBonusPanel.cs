/*
 * Shows the icon of the booster the player just activated, with a slider that drains over the
 * booster's duration before the hide animation plays. The subscription to
 * PlayerCharacter.BoosterActivated is made on the first Show.
 */
using System.Collections;
using Synovik.Core.Character.Boosters;
using static Synovik.Core.GameManager;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace Synovik.UI.UILogic
{
    public class UIPLBonusPanel : ScreenLogicExtension
    {
        [SerializeField] private Image _bonusIcon;
        [SerializeField] private Slider _bonusSlider;

        [SerializeField] Animator _anim;

        private bool _isConnected;

        private float _duration;
        private float _start;
        private Coroutine _decreaser;

        public override void Show()
        {
            base.Show();
            // _isConnected stops repeated Show calls from adding the handler more than once.
            if (!_isConnected)
            {
                PlayerCharacter.BoosterActivated += ShowBonus;
                _isConnected = true;
            }
        }

        public void ShowBonus(Booster booster, float duration)
        {
            gameObject.SetActive(true);
            _bonusIcon.sprite = booster.Avatar;
            // A new booster replaces the current one and restarts the countdown.
            if (_decreaser != null)
                StopCoroutine(_decreaser);
            _duration = duration;
            _start = Time.time;
            _decreaser = StartCoroutine(SliderDecreaser(duration));
            _anim.Play("Show");
        }

        public void EndShow()
        {
            _anim.Play("Hide");
            if (_decreaser != null)
                StopCoroutine(_decreaser);
        }

        private IEnumerator SliderDecreaser(float duration)
        {
            _duration = duration;
            _start = Time.time;
            // The slider is 1 minus elapsed time over duration, using scaled Time.time. A 10 s
            // booster reads 0.6 after 4 s, and the slider stops draining while time scale is zero.
            while (Time.time - _start <= _duration)
            {
                _bonusSlider.value = 1 - (Time.time - _start) / _duration;
                yield return null;
            }

            EndShow();
            yield return null;
        }

        public override void Hide()
        {
            // Hiding only ends the display; base.Hide is not called.
            EndShow();
        }
    }
}
