/*
 * Waiting screen with a timeout. The Show methods bring the parent screen up, stop any running
 * timer and start a new realtime wait of the given or default number of seconds. When the wait
 * ends, the screen stack is reset to _afterTimeoutScreen or to its default, and then OnTimeOut
 * fires. Hide only stops the timer, while HideSelf also resets the stack.
 */
using System.Collections;

using UIC;

using UnityEngine;
using UnityEngine.Events;


namespace UILogic.WaitPlease {
    public class UIWaitingScreen : ScreenLogicExtension {
        [SerializeField]
        private float _defaultTimeOut = 15F;

        [SerializeField]
        private UnityEvent OnTimeOut;

        [SerializeField]
        private UIScreen _afterTimeoutScreen;

        private IEnumerator _waiting;

        public void ShowDefault() {
            // Each call stops the earlier timer and starts a new one.
            Parent.ShowSelf();
            Hide();
            _waiting = Waiting(_defaultTimeOut);
            StartCoroutine(_waiting);
        }

        public void Show(float time) {
            Parent.ShowSelf();
            Hide();
            _waiting = Waiting(time);
            StartCoroutine(_waiting);
        }

        public override void Hide() {
            if (_waiting != null) {
                StopCoroutine(_waiting);
            }
        }

        public void HideSelf() {
            // This does nothing when the parent screen is not active, so the stack is not reset
            // from elsewhere.
            if (!Parent.Active) {
                return;
            }

            if (_waiting != null) {
                StopCoroutine(_waiting);
            }

            Core.ResetStack();
        }

        private IEnumerator Waiting(float time) {
            // The wait uses unscaled time, so a paused Time.timeScale does not delay the timeout.
            yield return new WaitForSecondsRealtime(time);

            if (_afterTimeoutScreen != null) {
                Core.ResetStack(_afterTimeoutScreen);
            } else {
                Core.ResetStack();
            }
            OnTimeOut.Invoke();
        }
    }
}
