/*
 * Plays click sounds for groups of UI buttons through one shared AudioSource and keeps its volume
 * equal to the sound setting. Each serialized entry pairs buttons with a clip and, once Awake
 * hands it the controller, forwards its buttons' clicks to Play.
 */
using Synovik.Meta.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Synovik.UI
{
    public class UIAudioController : MonoBehaviour
    {
        [System.Serializable]
        private class UIButtonAudioEntry
        {
            [SerializeField] Button[] _buttons;
            [SerializeField] AudioClip _clip;

            private UIAudioController _controller;

            public void Init(UIAudioController controller)
            {
                _controller = controller;
                // Null button slots are skipped, and so are null entries in Awake.
                for (int i = 0; i < _buttons.Length; ++i)
                {
                    if (_buttons[i] != null)
                        _buttons[i].onClick.AddListener(Play);
                }
            }

            private void Play()
            {
                _controller.Play(_clip);
            }
        }

        [SerializeField] private AudioSource _source;
        [SerializeField] private UIButtonAudioEntry[] _entrys;
        private System.Action _onVolumeChanged;

        private void Awake()
        {
            for (int i = 0; i < _entrys.Length; ++i)
            {
                if (_entrys[i] != null)
                    _entrys[i].Init(this);
            }
        }

        void Start()
        {
            // Volume is read once at start and re-read on each VolumeSettingsChanged. The handler
            // is stored in _onVolumeChanged so OnDestroy can remove the same delegate instance.
            _source.volume = SettingsManager.Instance.SoundVolume;
            // The lambda is unsubscribed when this controller is destroyed.
            SettingsManager.Instance.VolumeSettingsChanged += _onVolumeChanged = () =>
            {
                _source.volume = SettingsManager.Instance.SoundVolume;
            };
        }

        private void OnDestroy()
        {
            SettingsManager.Instance.VolumeSettingsChanged -= _onVolumeChanged;
        }

        public void Play(AudioClip clip)
        {
            // PlayOneShot lets quick successive clicks overlap instead of cutting each other off.
            _source.PlayOneShot(clip);
        }
    }
}
