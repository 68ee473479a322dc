/*
 * Writes the current text of a language data asset into the screen title on each Show, without
 * calling the base Show.
 */
using Synovik.Meta.Data;

using GALMEZA.LanguageSystem;

using TMPro;

using UIC;

using UnityEngine;

namespace UILogic {
    public class UITitleSetter : ScreenLogicExtension {
        [SerializeField]
        private TextMeshProUGUI _title;

        [SerializeField]
        private LanguageData _text;

        public override void Show() {
            _title.text = _text.CurrentText;
        }
    }
}
