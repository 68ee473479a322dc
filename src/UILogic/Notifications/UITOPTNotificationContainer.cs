/*
 * Shows a timed notification with the daily prize progress from the controller's Shop, drawn as a
 * slider and a counter/total label. It plays a show animation, waits the controller's Duration,
 * plays a hide animation and then deactivates itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic.Notifications
{
    public class UITOPTNotificationContainer : MonoBehaviour
    {
        [SerializeField] private Animator _anim = null;
        [SerializeField] private float _animTime = 0f;

        [SerializeField] private Slider _slider = null;
        [SerializeField] private Text _amount = null; 

        private UITOPTNotificationController _controller;
        private Coroutine _disabler;

        public void Init(UITOPTNotificationController controller)
        {
            _controller = controller;
        }

        public void Show()
        {
            // The object is activated before StartCoroutine because Unity cannot start a coroutine
            // on an inactive object. Any running timer is stopped first, so a new notification
            // restarts the full duration.
            gameObject.SetActive(true);
            if (_disabler != null)
            {
                StopCoroutine(_disabler);
            }

            UpdateUI();

            _disabler = StartCoroutine(NotificationDisabler());
        }

        private void UpdateUI()
        {

            // The cast makes the division fractional: a counter of 3 and an amount of 5 give 0.6,
            // where integer division would give 0.
            _slider.normalizedValue = (float)_controller._Shop.DailyRewards.DailyPrizeCurrentCounter / _controller._Shop.DailyRewards.DailyPrizeAmount;
            _amount.text = string.Format("{0}/{1}", _controller._Shop.DailyRewards.DailyPrizeCurrentCounter, _controller._Shop.DailyRewards.DailyPrizeAmount);
        }

        public void Hide()
        {
            if (_disabler != null)
            {
                StopCoroutine(_disabler);
                _disabler = null;
            }
            gameObject.SetActive(false);
        }

        private IEnumerator NotificationDisabler()
        {
            _anim.Play("Show");
            yield return new WaitForSeconds(_controller.Duration);
            _anim.Play("Hide");

            yield return new WaitForSeconds(_animTime);

            gameObject.SetActive(false);
        }
    }
}
