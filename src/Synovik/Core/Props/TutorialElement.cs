/*
 * Drives one tutorial step from trigger contacts with the runner character. Starting and finishing
 * elements raise the static events, set the allowed inputs, notify TutorialManager and deactivate
 * themselves. Other elements slow time and may subscribe to the character event for
 * inputDirection. That event, or leaving an element that does not alter input, runs
 * OnTaskComplete, which restores time, unsubscribes, deactivates the element and applies
 * afterExitDirections. Leaving an input-altering element marked failsTutorial before acting fails
 * the tutorial.
 */
using System;
using Synovik.Core.Character;
using GALMEZA.EditorExtensions;
using UnityEngine;

namespace Synovik.Core.Props
{
    [RequireComponent(typeof(BoxCollider))]
    public class TutorialElement : MonoBehaviour
    {
        [SerializeField] private BoxCollider attachedCollider;
        [SerializeField] private bool startingElement;
        [SerializeField] private bool finishingElement;
        [SerializeField] private bool altersInputDirection;
        [SerializeField] private CharacterPlayerController.InputDirection inputDirection;
        [SerializeField, EnumFlags] private CharacterPlayerController.InputDirection afterExitDirections;
        [SerializeField] private bool failsTutorial; // Death upon exiting w/o taking action or succeeding
        [SerializeField] private bool showUIElement;
        /// <summary>
        /// Time.timeScale while the player is inside a middle element; 0.01 runs the game at one
        /// hundredth speed until completion or failure resets it to 1.
        /// </summary>
        [SerializeField] private float timeSlow = 0.01f;

        /// <summary>
        /// These events are static, so subscribers hear from every TutorialElement, not from one
        /// instance.
        /// </summary>
        public static event Action<CharacterPlayerController.InputDirection> TutorialElementEntered;
        public static event Action TutorialElementFinished;
        public static event Action TutorialStarted;
        public static event Action TutorialEnded;

        private void OnTriggerEnter(Collider other)
        {
            if (other.GetComponent<RunnerCharacter>() == null)
            {
                return;
            }

            if (startingElement)
            {
                TutorialStarted?.Invoke();
                Debug.Log($"On tutorial start input: {0}");
                GameManager.PlayerCharacter.CharacterPlayerController.SetAvailableInputs(inputDirection, this);
                TutorialManager.TutorialStarted();
                // Deactivating the element means the start is signalled once per activation.
                gameObject.SetActive(false);
            }
            else if (finishingElement)
            {
                TutorialEnded?.Invoke();
                Debug.Log($"After finish input: {inputDirection}", this);
                GameManager.PlayerCharacter.CharacterPlayerController.SetAvailableInputs(afterExitDirections, this);
                TutorialManager.TutorialComplete();
                gameObject.SetActive(false);
            }
            else
            {
                // Slow motion begins on entry and lasts until OnTaskComplete or the failure branch
                // of OnTriggerExit sets timeScale back to 1.
                Time.timeScale = timeSlow;
                Debug.Log($"New tutorial input: {inputDirection}. Casted to int {(int) inputDirection}", this);
                if (showUIElement) TutorialElementEntered?.Invoke(inputDirection);

                // This subscription is what ends the step: the matching move event calls
                // OnTaskComplete.
                if (altersInputDirection)
                {
                    switch (inputDirection)
                    {
                        case CharacterPlayerController.InputDirection.Left:
                            GameManager.PlayerCharacter.MovedLeft += OnTaskComplete;
                            break;
                        case CharacterPlayerController.InputDirection.Right:
                            GameManager.PlayerCharacter.MovedRight += OnTaskComplete;
                            break;
                        case CharacterPlayerController.InputDirection.Up:
                            GameManager.PlayerCharacter.Jumped += OnTaskComplete;
                            break;
                        case CharacterPlayerController.InputDirection.Down:
                            GameManager.PlayerCharacter.Slided += OnTaskComplete;
                            break;
                        // Any value other than the four single directions throws.
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.GetComponent<RunnerCharacter>() == null)
            {
                return;
            }

            if (!altersInputDirection)
            {
                OnTaskComplete();
                return;
            }

            // Only a middle, input-altering element with failsTutorial set reaches the failure
            // below; any other element just returns.
            if (finishingElement || startingElement || !failsTutorial)
                return;

            Time.timeScale = 1f;
            // timeScale is back to 1 before TutorialManager is told of the failure.
            TutorialManager.TutorialFailed();
        }

        /// <summary>
        /// Shared completion path for a move event or a plain exit. It unsubscribes through the
        /// same inputDirection switch, so even a non-altering element needs a single valid
        /// direction, or the default case throws.
        /// </summary>
        private void OnTaskComplete()
        {
            Time.timeScale = 1f;
            switch (inputDirection)
            {
                case CharacterPlayerController.InputDirection.Left:
                    GameManager.PlayerCharacter.MovedLeft -= OnTaskComplete;
                    break;
                case CharacterPlayerController.InputDirection.Right:
                    GameManager.PlayerCharacter.MovedRight -= OnTaskComplete;
                    break;
                case CharacterPlayerController.InputDirection.Up:
                    GameManager.PlayerCharacter.Jumped -= OnTaskComplete;
                    break;
                case CharacterPlayerController.InputDirection.Down:
                    GameManager.PlayerCharacter.Slided -= OnTaskComplete;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            gameObject.SetActive(false);
            Debug.Log($"After tutorial input: {afterExitDirections}", this);
            GameManager.PlayerCharacter.CharacterPlayerController.SetAvailableInputs(afterExitDirections, this);
            TutorialElementFinished?.Invoke();
        }
    }
}
