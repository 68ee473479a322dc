using Synovik.Meta.Data;
using UIC;
using UnityEngine;

namespace Synovik.UI.UILogic.Subcore2
{
    /// <summary>
    /// Shows core screen 1 once per UIDataManager flag, shortly after this screen opens.
    /// </summary>
    public class UIThemathicEvent : ScreenLogicExtension
    {
        public override void Show()
        {
            base.Show();
            if (!ManagerSingleton<UIDataManager>.Instance.EventShown)
            {
                // Delayed by 0.1 seconds so the switch happens after the current Show has
                // finished; the name must match the method because Invoke looks it up by string.
                Invoke("ShowEvent",0.1f);
            }
        }

        private void ShowEvent()
        {
            ManagerSingleton<UIDataManager>.Instance.EventShown = true;
            Core.ShowScreen(1);
        }
    }
}
