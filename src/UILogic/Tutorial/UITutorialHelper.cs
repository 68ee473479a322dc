/*
 * Plays the tutorial hint animation in response to static TutorialElement events, showing a
 * direction clip when an element is entered and hiding it when the element finishes. Stopping the
 * game hides the hint and returns to the main screen. The end of the tutorial marks it done in
 * UIDataManager and opens the play mode screen.
 */
using Synovik.Core.Character;
using Synovik.Core.Props;
using Synovik.Meta.Data;
using UIC;
using UnityEngine;
using Synovik.Core;

namespace UILogic.Tutorial
{
    public class UITutorialHelper : ScreenLogicExtension
    {
        [SerializeField] private Animator _anim = null;
        [SerializeField] private GameObject _palec = null;
        [SerializeField] private GameObject _direction = null;

        [SerializeField] private UIScreen _playmode = null;
        [SerializeField] private UIScreen _main = null;
        
        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            // These static event subscriptions are removed when this object is destroyed.
            TutorialElement.TutorialElementEntered += Play;
            TutorialElement.TutorialElementFinished += UnPlay;
            GameManager.GameStopPressed += ExitToMainScreen;
            TutorialElement.TutorialEnded += TutorialEnded;
        }

        private void OnDestroy()
        {
            TutorialElement.TutorialElementEntered -= Play;
            TutorialElement.TutorialElementFinished -= UnPlay;
            GameManager.GameStopPressed -= ExitToMainScreen;
            TutorialElement.TutorialEnded -= TutorialEnded;
        }

        /// <summary>
        /// When the world generator ignores the tutorial, showing this screen ends the tutorial at
        /// once and switches to play mode.
        /// </summary>
        public override void Show()
        {
            if (GameManager.WorldGenerator.IgnoreTutorial)
            {
                TutorialEnded();
            }
        }

        /// <summary>
        /// The animator is re-enabled here because UnPlay disables it. Each of the four directions
        /// has its own clip; any other value hides the hint again and logs the value.
        /// </summary>
        private void Play(CharacterPlayerController.InputDirection direction)
        {
            _anim.enabled = true;
            _palec.gameObject.SetActive(true);
            _direction.gameObject.SetActive(true);
            
            switch (direction)
            {
                case CharacterPlayerController.InputDirection.Up:
                    _anim.Play("TutorialUp");
                    break;
                case CharacterPlayerController.InputDirection.Down:
                    _anim.Play("TutorialDown");
                    break;
                case CharacterPlayerController.InputDirection.Left:
                    _anim.Play("TutorialLeft");
                    break;
                case CharacterPlayerController.InputDirection.Right:
                    _anim.Play("TutorialRight");
                    break;
                default:
                    UnPlay();
                    DebugMsg("direction is strange: " + direction);
                    break;
            }
        }

        /// <summary>
        /// Disabling the animator stops the clip where it is, and hiding both objects removes the
        /// hint.
        /// </summary>
        private void UnPlay()
        {
            _anim.enabled = false;
            _palec.gameObject.SetActive(false);
            _direction.gameObject.SetActive(false);
        }


        private void ExitToMainScreen()
        {
            UnPlay();
            _main.ShowSelf();
        }
        /// <summary>
        /// Reached both from the TutorialEnded event and from Show; the flag is set before play
        /// mode is shown.
        /// </summary>
        private void TutorialEnded()
        {
            ManagerSingleton<UIDataManager>.Instance.TutorialEnded = true;
            _playmode.ShowSelf();
        }
    }
}
