/*
 * Holds the inspector setup of one hint: a localized header, message and button text, an icon, and
 * whether a button with a click event is shown.
 */
using System;
using GALMEZA.LanguageSystem;
using UnityEngine;
using UnityEngine.Events;

namespace UILogic.HintPopUps
{
    [Serializable]
    public class UIHintEntry
    {
        [Header("Message setup")]
        [SerializeField] private LanguageData _header = null;
        [SerializeField] private LanguageData _message = null;
        [SerializeField] private Sprite _icon = null;

        [Header("Button setup")]
        [SerializeField] private bool _isHasButton = false;
        [SerializeField] private LanguageData _buttonText = null;
        [SerializeField] private UnityEvent _onButtonClick = null;

        /// <summary>
        /// Header, Message and ButtonText read CurrentText on every access instead of storing a
        /// string, so each read returns whatever the LanguageData holds at that moment.
        /// </summary>
        public string Message
        {
            get { return _message.CurrentText; }
        }

        public string Header
        {
            get { return _header.CurrentText; }
        }

        public Sprite Icon
        {
            get { return _icon; }
        }

        public bool IsHasButton
        {
            get { return _isHasButton; }
        }

        public UnityEvent OnButtonClick
        {
            get { return _onButtonClick; }
        }

        public string ButtonText
        {
            get { return _buttonText.CurrentText; }
        }
    }
}
