using System.Collections.Generic;
using NaughtyAttributes;
using UIC;
using UnityEngine;

namespace Synovik.UI.UICore
{
    /// <summary>
    /// Activates the listed objects with the screen and deactivates them with it. They start
    /// inactive because Init hides them.
    /// </summary>
    public class UIGameobjectDisabler : ScreenLogicExtension
    {
        [SerializeField, Header("gameobjects to disable/enable on scren hide/show")]
        private List<GameObject> _go = new List<GameObject>();

        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            // This calls base Hide during Init as well, not just the object toggling.
            Hide();
        }

        public override void Show()
        {
            base.Show();
            _go.ForEach((component) => component.SetActive(true));
        }

        public override void Hide()
        {
            base.Hide();
            _go.ForEach((component) => component.SetActive(false));
        }
    }
}
