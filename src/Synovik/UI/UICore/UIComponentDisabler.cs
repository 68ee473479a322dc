using System.Collections.Generic;
using NaughtyAttributes;
using UIC;
using UnityEngine;

namespace Synovik.UI.UICore
{
    /// <summary>
    /// Turns the listed behaviours on with the screen and off with it. A null entry in the list
    /// throws and stops the rest.
    /// </summary>
    public class UIComponentDisabler : ScreenLogicExtension
    {
        [SerializeField, Header("Components to disable/enable on scren hide/show")]private List<Behaviour> _behaviours = new List<Behaviour>();
        
        public override void Show()
        {
            base.Show();
            _behaviours.ForEach((component) => component.enabled = true);
        }

        public override void Hide()
        {
            base.Hide();
            _behaviours.ForEach((component) => component.enabled = false);
        }
    }
}
