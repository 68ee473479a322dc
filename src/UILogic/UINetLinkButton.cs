/*
 * Opens the serialized link with the platform's default handler when the button is clicked; the
 * link is neither checked nor changed.
 */
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic
{
    public class UINetLinkButton : ScreenLogicExtension
    {
        [SerializeField] private string _link;
        [SerializeField] private Button _button;

        public override void Init(UIScreen screen)
        {
            _button.onClick.AddListener(OpenLink);
        }

        private void OpenLink()
        {
            Application.OpenURL(_link);
        }
    }
}
