/*
 * Adds an info button to the inventory that opens the shared hint pop-up with the selected item's
 * name, description and icon.
 */
using System;
using UIC;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UILogic.HintPopUps;

namespace UILogic.Inventory
{
    
    public class UIInventoryItemInfo : ScreenLogicExtension
    {
        [SerializeField] private UIInventoryController _controller = null;
        [SerializeField] private Button _button = null;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);

            // Without a controller, no click listener is added, so the button does nothing.
            if (_controller == null)
            { DebugMsg("Null controller");return; }
                
            _button.onClick.AddListener(ShowItemInfo);
        }


        private void ShowItemInfo()
        {
            if (UIHintPopUpController.Instance != null)
            {
                // No button flag or text is passed, so the default isHasButton of false applies
                // and the button label is left untouched.
                UIHintPopUpController.Instance.Show( _controller._selectedData.Name,
                    _controller._selectedData.Description,
                    _controller._selectedData.Icon);
                return;
            }
            
            DebugMsg("NULL Hint controller instance");
        }
    }

}
