/*
 * Keeps UI Text and TextMeshPro labels in step with the current language. Each component caches
 * its text field and subscribes to LanguageManager.OnLanguageChange when enabled, refreshes at
 * once, and unsubscribes when disabled, so only enabled labels react to a switch. Both take their
 * string from a LanguageData, which picks the Russian or English text from the static
 * LanguageManager.CurrentLanguage on every read.
 */
using UnityEngine;

namespace GALMEZA.LanguageSystem
{
	[RequireComponent(typeof(UnityEngine.UI.Text))]
	public class LanguageComponent : MonoBehaviour
	{
	    [SerializeField] private LanguageData Translations = null;

        private UnityEngine.UI.Text textField;
        private void OnEnable()
		{
		    textField = GetComponent<UnityEngine.UI.Text>();
		    LanguageManager.OnLanguageChange.AddListener(UpdateText);
		    // Refreshes immediately, since the language may have changed while this object was
		    // disabled and unsubscribed.
		    UpdateText();
		}

		public void UpdateText()
		{
		    textField.text = Translations.CurrentText;
		}

        private void OnDisable()
        {
            LanguageManager.OnLanguageChange.RemoveListener(UpdateText);
        }
    }

	public class LanguageComponentTMP : MonoBehaviour
	{
	    [SerializeField] private LanguageData Translations = null;

        private TMPro.TextMeshProUGUI textField;
        private void OnEnable()
		{
		    textField = GetComponent<TMPro.TextMeshProUGUI>();
		    LanguageManager.OnLanguageChange.AddListener(UpdateText);
		    UpdateText();
		}

		private void UpdateText()
		{
		    textField.SetText(Translations.CurrentText);
		}

        private void OnDisable()
        {
            LanguageManager.OnLanguageChange.RemoveListener(UpdateText);
        }
    }

	[System.Serializable]
	public class LanguageData
	{
	    public string CurrentText
	    {
	        get
	        {
                // Nothing is cached, so each read follows the current language; any other language
                // value logs an error and yields null, which is then set as the label text.
                switch (LanguageManager.CurrentLanguage)
                {
                    case LanguageEnum.Russian:
                        return RussianText;
                    case LanguageEnum.English:
                        return EnglishText;
                    default:
                        Debug.LogError("No such Language exists: " + LanguageManager.CurrentLanguage + " please check GameInfo.CurrentLangauge");
                        return null;
                }
            }
	    }
        [Header("Translations")]
		[SerializeField, TextArea] private string RussianText = "TODO";
		[SerializeField, TextArea] private string EnglishText = "TODO";

	}
}
