/*
 * Fills a hint pop-up with a header, message, icon and button text, then shows its screen. The
 * content comes either from an inspector entry chosen by index or from strings passed in. The
 * button click runs the UnityEvent of the entry most recently shown by index.
 */
using GALMEZA.LanguageSystem;
using TMPro;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic.HintPopUps
{
    public class UIHintPopUpController : ScreenLogicExtension
    {
        /// <summary>
        /// Set during Init only when _isSingleTone is on; if several instances have it on, the last
        /// one initialised wins.
        /// </summary>
        public static UIHintPopUpController Instance;

        [Header("Entries")]
        [SerializeField] private UIHintEntry[] _entries = null;

        [Header("PopUpView")]
        [SerializeField] private TextMeshProUGUI _header = null;
        [SerializeField] private TextMeshProUGUI _message = null;
        [SerializeField] private Image _icon = null;
        [SerializeField] private Button _button = null;
        [SerializeField] private TextMeshProUGUI _buttonText = null;

        [SerializeField] private bool _isSingleTone = false;

        private int _currentId = 0;

       

        public override void Init(UIScreen screen)
        {
            base.Init(screen);

            if (_isSingleTone)
            {
                Instance = this;
            }
            if (_button != null)
            {
                _button.onClick.AddListener(OnButtonClick);
            }
        }


        /// <summary>
        /// Indexes outside 0 to _entries.Length - 1 are ignored and leave _currentId unchanged.
        /// </summary>
        public void Show(int popUpId)
        {
            if (popUpId < 0 || popUpId >= _entries.Length)
            { return; }

            _currentId = popUpId;

            Show(_entries[_currentId].Header, _entries[_currentId].Message, _entries[_currentId].Icon, _entries[_currentId].IsHasButton, _entries[_currentId].ButtonText);
        }

        /// <summary>
        /// This overload does not touch _currentId, so a later button click still invokes the event
        /// of the last entry shown by index, or of entry 0 if none was.
        /// </summary>
        public void Show(string header, string message, Sprite icon, bool isHasButton = false,  string buttonText = "")
        {
            _header.text = header;
            _message.text = message;
            if (_icon != null)
            {
                _icon.sprite = icon;
            }

            DrawButtonField(isHasButton, buttonText);

            ShowSelf();
        }

        private void OnButtonClick()
        {
            _entries[_currentId].OnButtonClick.Invoke();
        }

        /// <summary>
        /// Only the label is written; when isHasButton is false, the previous text stays.
        /// </summary>
        private void DrawButtonField(bool isHasButton, string buttonText)
        {
            if (isHasButton && _buttonText != null)
            {
                _buttonText.text = buttonText;
            }
        }

    }
}
