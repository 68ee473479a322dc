/*
 * Copies the current text of a language data asset into a TextMeshPro label each time the object
 * is enabled.
 */
using GALMEZA.LanguageSystem;

using TMPro;

using UnityEngine;

namespace UILogic {
    public class UIHeaderSetter : MonoBehaviour {
        [SerializeField]
        private TextMeshProUGUI _text;

        [SerializeField]
        private LanguageData _data;

        private void OnEnable() {
            _text.text = _data.CurrentText;
        }
    }
}
