/*
 * Two sliders for music and effects volume, kept in step with the settings manager.
 */
using Synovik.Meta.Data;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic
{
    public class UIVolumeControl : ScreenLogicExtension
    {
        [SerializeField] Slider _musicSlider;
        [SerializeField] Slider _fxSoundSlider;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            _musicSlider.onValueChanged.AddListener(SetMusic);
            _fxSoundSlider.onValueChanged.AddListener(SetFXSounds);
        }

        public override void UpdateUI()
        {
            base.UpdateUI();
            // Setting a slider's value here can raise onValueChanged, which writes the same value
            // back while the screen is active.
            _musicSlider.value = ManagerSingleton<SettingsManager>.Instance.MusicVolume;
            _fxSoundSlider.value = ManagerSingleton<SettingsManager>.Instance.SoundVolume;
        }

        private void SetMusic(float volume)
        {
            // Changes are stored only while the parent screen is active, so slider updates made
            // while it is hidden leave the settings untouched.
            if (Parent.Active)
            {
                ManagerSingleton<SettingsManager>.Instance.MusicVolume = volume;
            }
        }

        private void SetFXSounds(float volume)
        {
            if (Parent.Active)
            {
                ManagerSingleton<SettingsManager>.Instance.SoundVolume = volume;
            }
        }
    }
}
