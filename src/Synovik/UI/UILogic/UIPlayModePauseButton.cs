/*
 * Opens the transition's destination screen when its button is clicked or the app loses focus.
 * This happens only while this screen is active and neither the destination nor the defeat screen
 * is already shown.
 */
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace Synovik.UI.UILogic
{
    public class UIPlayModePauseButton : ScreenLogicExtension
    {
        [SerializeField] UITransitionEntry _transition;
        [SerializeField] UIScreen _defeatScreen;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);

            _transition.Button.onClick.AddListener(GO);
        }

        private void GO()
        {
            if(_transition.DestinationScreen.Active || _defeatScreen.Active || !Parent.Active)
                return;

            _transition.GO();
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            if (!hasFocus && Parent.Active)
                GO();
        }
    }
}
