using UIC;
using UnityEngine;

namespace Synovik.UI.UILogic.Subcore2
{
    /// <summary>
    /// When the parent core shows either intercepted screen index, this switches the owning core
    /// back to the default screen while its screen is visible.
    /// </summary>
    public class UICoreScreenDependentHider : ScreenLogicExtension
    {
        [SerializeField] private UIC.UICore _parentCore;
        [SerializeField] private int _defaultScreen;
        [SerializeField] private int _interceptableScreen = 6;
        [SerializeField] private int _interceptableScreen1 = 12;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            if (_parentCore == null)
            {
                DebugMsg($"<color=red>PARENT IS NULL</color>");
                return;
            }
            _parentCore.OnShowScreen.AddListener(Disabler);
        }

        private void Disabler(int screen)
        {
            if (_interceptableScreen == screen || _interceptableScreen1 == screen)
            {
                // It checks both the screen's own Active flag and its GameObject, so either one
                // being on triggers the redirect.
                if (Parent.Active || Parent.gameObject.activeSelf)
                {
                    Parent.Core.ShowScreen(_defaultScreen);
                }
            }
        }
    }
}
