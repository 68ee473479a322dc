/*
 * Plays randomly chosen clips from _clips one after another on a single AudioSource, with the
 * volume following the settings manager's music volume. Awake sets the starting volume and
 * subscribes a handler. Play starts the AudioPicker coroutine only when nothing is playing, and
 * HardStop ends both the coroutine and the source.
 */
using System;
using System.Collections;

using Synovik.Audio;
using Synovik.Meta.Data;

using UnityEngine;

namespace UILogic {
    public class UIBackgroundAudioController : MonoBehaviour {

        [SerializeField]
        private AudioSource _source;

        [SerializeField]
        private AudioClip[] _clips;

        private IEnumerator _picker;
        private bool _isPlaying;
        /// <summary>
        /// The delegate is kept in a field so that OnDestroy can remove the same instance that
        /// Awake added.
        /// </summary>
        private Action _onVolumeChanged;

        private void Awake() {
            _source.volume = ManagerSingleton<SettingsManager>.Instance.MusicVolume;

            // The lambda is unsubscribed when this object is destroyed.
            ManagerSingleton<SettingsManager>.Instance.VolumeSettingsChanged += _onVolumeChanged = () => {
                _source.volume = ManagerSingleton<SettingsManager>.Instance.MusicVolume;
            };
        }

        private void OnDestroy() {
            ManagerSingleton<SettingsManager>.Instance.VolumeSettingsChanged -= _onVolumeChanged;
        }

        private IEnumerator AudioPicker() {
            _isPlaying = true;

            while (_isPlaying) {
                int clipIndex = UnityEngine.Random.Range(0, _clips.Length);
                _source.Stop();
                _source.PlayOneShot(_clips[clipIndex]);
                // Each wait lasts the full length of the chosen clip in unscaled time, so changing
                // Time.timeScale does not shorten or lengthen the gap before the next clip starts.
                yield return new WaitForSecondsRealtime(_clips[clipIndex].length);
            }
        }

        public void SoftStop() {

        }

        public void HardStop() {
            _isPlaying = false;

            if (_picker != null) {
                StopCoroutine(_picker);
            }

            _source.Stop();
        }

        public void Play() {
            // AudioPicker sets _isPlaying on its first step, which StartCoroutine runs at once, so
            // a second Play call sees true and does not start a second loop.
            if (!_isPlaying) {
                _picker = AudioPicker();
                StartCoroutine(_picker);
            }
        }
    }
}
