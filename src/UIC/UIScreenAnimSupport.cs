/*
 * Plays named Animator states for a UIScreen and switches the Animator off after a realtime delay,
 * so timing ignores Time.timeScale. Play cancels pending coroutines from earlier calls before
 * starting its own. Disable either disables the screen immediately or, with hide animation
 * enabled, waits the same delay first.
 */
using System.Collections;
using UnityEngine;

namespace UIC
{
    [RequireComponent(typeof(Animator))]
    public class UIScreenAnimSupport : MonoBehaviour
    {
        public Animator Anim => _anim;
		
		[SerializeField] private UIScreen _screen;
        [SerializeField] private Animator _anim;
        [SerializeField] private float _animTime;
		[SerializeField] private bool _hideAnim;
        [SerializeField] private bool _playLastframes;

        private Coroutine AnimDisablerEnum;
        private Coroutine DisablerHelperEnum;

        public void Disable()
        {
            // The delayed path applies only while the UIScreen component is enabled; otherwise the
            // screen is disabled immediately.
            if(_hideAnim && _screen.enabled) {
                DisableHelper();
                return;
            }
            _screen.Disable();
        }

        /// <summary>
        /// Stopping the pending delayed disable means a Show played shortly after a Hide keeps the
        /// screen visible. During Hide, Play runs first and Disable then starts a fresh delay.
        /// </summary>
        public void Play(string name)
        {
            if (AnimDisablerEnum != null)
                StopCoroutine(AnimDisablerEnum);
            if (DisablerHelperEnum != null)
                StopCoroutine(DisablerHelperEnum);
            _anim.enabled = true;
            AnimComponentDisabler(name);
            _anim.Play(name);
        }

        private void DisableHelper()
        {
            DisablerHelperEnum = StartCoroutine(DisablerHelper());
        }

        private void AnimComponentDisabler(string name)
        {
            AnimDisablerEnum = StartCoroutine(AnimDisabler(name));
        }

        private IEnumerator AnimDisabler(string name)
        {
            yield return new WaitForSecondsRealtime(_animTime);
            if (_playLastframes)
            {
                // Jumps to normalized time 1 and waits one frame, so the final pose is applied
                // before the Animator is switched off.
                _anim.Play(name, 0, 1f);
                yield return null;
            }
            _anim.enabled = false;
        }

        private IEnumerator DisablerHelper()
        {
            yield return new WaitForSecondsRealtime(_animTime);
            _screen.Disable();
        }
    }
}
