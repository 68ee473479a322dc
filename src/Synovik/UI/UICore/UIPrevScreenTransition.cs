using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace Synovik.UI.UICore
{
    /// <summary>
    /// The button is hidden in the Inspector, so it must already be assigned on the prefab; Init
    /// does not look it up.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class UIPrevScreenTransition : ScreenLogicExtension
    {
        [SerializeField, HideInInspector] private Button _button;
        
        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            // Each Init adds another listener, so Init must run only once.
            _button.onClick.AddListener(Parent.Core.Back);
        }
    }
}
