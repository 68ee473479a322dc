/*
 * Base class for behaviour components attached to a UIScreen. The screen calls Init to set Parent
 * and then forwards Show, Hide and UpdateUI to the component. Core, OnShow and OnHide are read
 * through Parent, so they are only usable after Init.
 */
using UnityEngine;
using UnityEngine.Events;

namespace UIC
{

    public class ScreenLogicExtension : MonoBehaviour
    {
        [HideInInspector]
        public UIScreen Parent;

        public UICore Core => Parent.Core;
        public UnityEvent OnShow => Parent.OnShow;
        public UnityEvent OnHide => Parent.OnHide;

        public virtual void UpdateUI()
        {
        }

        public virtual void Init(UIScreen screen)
        {
            Parent = screen;
        }

        /// <summary>
        /// Overrides that call base.Show get one UpdateUI pass from here.
        /// </summary>
        public virtual void Show()
        {
            UpdateUI();
        }

        public virtual void Hide()
        {
        }

        /// <summary>
        /// Pushes the owning screen onto its core's stack. Without a parent, nothing happens.
        /// </summary>
        public void ShowSelf()
        {
            if (Parent != null)
                Parent.ShowSelf();
        }

        public virtual void DebugMsg(string message)
        {
            Debug.Log($"<color=teal>{GetType()}</color> at <color=darkblue>{(Parent == null ? "NO PARENT" : Parent.name)}</color>: {message}", this);
        }
        public virtual void DebugMsg(string message, GameObject obj)
        {
            Debug.Log($"<color=teal>{GetType()}</color> at <color=darkblue>{(Parent == null ? "NO PARENT" : Parent.name)}</color>: {message}", obj);
        }
    }
}
