/*
 * Lets the player pick between two languages with two buttons, storing the choice in the settings
 * manager and showing an indicator next to the current one.
 */
using Synovik.Meta.Data;
using GALMEZA.LanguageSystem;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic
{
    public class UILanguageSetup : ScreenLogicExtension
    {
        [SerializeField] private Button _russian;
        [SerializeField] private Button _english;
        [SerializeField] private GameObject _russianIndicator;
        [SerializeField] private GameObject _englishIndicator;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);

            // Each button sets its language, then passes its own indicator first and the other one
            // second to ActiveSwitch.
            _russian.onClick.AddListener(() =>
            {
                ManagerSingleton<SettingsManager>.Instance.CurrentLanguage = LanguageEnum.Russian;
                this.ActiveSwitch(_russianIndicator, _englishIndicator);
            });

            _english.onClick.AddListener(() =>
            {
                ManagerSingleton<SettingsManager>.Instance.CurrentLanguage = LanguageEnum.English;
                this.ActiveSwitch(_englishIndicator, _russianIndicator);
            });

            // Sets the initial indicator state from the stored language; if it is neither of the
            // two, both indicators stay hidden.
            _russianIndicator.gameObject.SetActive(ManagerSingleton<SettingsManager>.Instance.CurrentLanguage == LanguageEnum.Russian);
            _englishIndicator.gameObject.SetActive(ManagerSingleton<SettingsManager>.Instance.CurrentLanguage == LanguageEnum.English);
        }
    }
}
