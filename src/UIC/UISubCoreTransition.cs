/*
 * Extension that wires a button to open a screen on a second UICore, then optionally acts on the
 * core that owns this screen. The destination is shown on the sub core first in every branch.
 * TransitionType only decides whether the owning core is then left alone, fully hidden or stepped
 * back once.
 */
using UnityEngine;

namespace UIC
{
    public class UISubCoreTransition  : ScreenLogicExtension
    {
        [SerializeField] private TransitionType _transitionType = TransitionType.Nothing;
        [SerializeField] private UICore _subCore;
        [SerializeField] private UITransitionEntry _transition;
        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            _transition.Button.onClick.AddListener(Go);
        }

        /// <summary>
        /// Hide clears the owning core's whole stack. Back pops one screen and does nothing when
        /// only the root remains.
        /// </summary>
        private void Go()
        {
            switch (_transitionType)
            {
                case TransitionType.Nothing:
                    _subCore.ShowScreen(_transition.Destination);
                    break;
                case TransitionType.Hide:
                    _subCore.ShowScreen(_transition.Destination);
                    Core.Hide();
                    break;
                case TransitionType.Back:
                    _subCore.ShowScreen(_transition.Destination);
                    Core.Back();
                    break;
                default:
                    _subCore.ShowScreen(_transition.Destination);
                    break;
            }

        }

        /// <summary>
        /// Values outside these three fall to the default branch, which behaves like Nothing.
        /// </summary>
        public enum TransitionType
        {
            Hide, Back, Nothing
        }
    }
}
