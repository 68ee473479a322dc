/*
 * A Button whose pointer clicks and submits can be swallowed by setting Intercepted. Action
 * invokes onClick directly, bypassing both the flag and the Button's interactable check.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;

namespace UIC
{
    public class UICButton : Button
    {
        [SerializeField] bool _intercepted;
        public bool Intercepted
        {
            get { return _intercepted; }
            set { _intercepted = value; }
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            if (Intercepted == false)
                base.OnPointerClick(eventData);
        }

        public override void OnSubmit(BaseEventData eventData)
        {
            if (Intercepted == false)
                base.OnSubmit(eventData);
        }

        public void Action() {
            onClick.Invoke();
        }
    }
}
