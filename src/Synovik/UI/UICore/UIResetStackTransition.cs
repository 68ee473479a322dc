using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace Synovik.UI.UICore
{
    /// <summary>
    /// The button is hidden in the Inspector and not fetched here, so it must be assigned
    /// beforehand, and no Button is required.
    /// </summary>
    public class UIResetStackTransition : ScreenLogicExtension
    {
        [SerializeField, HideInInspector] private Button _button;
        
        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            _button.onClick.AddListener(Core.ResetStack);
        }
    }
}
