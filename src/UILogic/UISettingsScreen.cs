/*
 * Settings screen part that shows the version line and opens the privacy policy page.
 */
using Synovik.Meta.Data;
using Synovik.Meta.Equipment;
using TMPro;
using UIC;
using UnityEngine;
using UnityEngine.UI;
using GALMEZA.LanguageSystem;

namespace UILogic
{
    public class UISettingsScreen : ScreenLogicExtension
    {
        [SerializeField] private TextMeshProUGUI _gameVersion;
        [SerializeField] private LanguageData _gameVersionLang;
        [SerializeField] private Button _privacyPolicy;
        [SerializeField] private string _policyURL = "https://policy.example/privacy";

        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            // Re-runs UpdateUI on a language change, so the localized version prefix follows the
            // new language.
            ManagerSingleton<SettingsManager>.Instance.LanguageChanged += UpdateUI;
            _privacyPolicy.onClick.AddListener(OpenPolicy);
            UpdateUI();
        }

        public override void UpdateUI()
        {
            base.UpdateUI();

            // The localized prefix is followed directly by the application version, with no
            // separator added here.
            _gameVersion.text = _gameVersionLang.CurrentText + Application.version;
        }

        private void OpenPolicy()
        {
            Application.OpenURL(_policyURL);
        }
    }
}
