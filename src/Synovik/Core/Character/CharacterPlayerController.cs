using System;
using Synovik.Core.Camera;
using Synovik.Core.Props;
using UnityEngine;
using Random=UnityEngine.Random;

namespace Synovik.Core.Character
{
    /// <summary>
    /// This class describes input handler and connects it to player character
    /// </summary>
    [AddComponentMenu("Synovik/Runner/Player character controller"), RequireComponent(typeof(RunnerCharacter))]
    public class CharacterPlayerController : MonoBehaviour
    {
        /// <summary>
        /// Bit 1 is not used, so the values are 1, 4, 8 and 16. Only these four flags are ever
        /// tested.
        /// </summary>
        [Flags]
        public enum InputDirection
        {
            Left = 1 << 0,
            Right = 1 << 2,
            Up = 1 << 3,
            Down = 1 << 4
        }

        // Player character
        [SerializeField] private RunnerCharacter character;
        
        // Determines whether player is allowed to this controlling direction
        // Player is always allowed to fight with enemy
        // This property allow switching some directions off (Or on) in tutorial 
        private InputDirection availableInputDirections;


        private void Awake()
        {
            if (character == null)
            {
                character = GetComponent<RunnerCharacter>();
            }
        }

        private void Start()
        {
            // Subscribing for input events
            TouchDetector.SwipeDetected += ProcessSwipe;

            // Every direction is enabled when play starts and again on restart, so a tutorial
            // restriction does not carry over.
            availableInputDirections = InputDirection.Left | InputDirection.Right | InputDirection.Up | InputDirection.Down;

            GameManager.GameStopPressed += OnRestart;
        }

        private void OnDestroy()
        {
            TouchDetector.SwipeDetected -= ProcessSwipe;
            GameManager.GameStopPressed -= OnRestart;
        }

        private void OnRestart()
        {
            availableInputDirections = InputDirection.Left | InputDirection.Right | InputDirection.Up | InputDirection.Down;
        }

        /// <summary>
        /// Replaces the whole mask. To enable one direction, pass all the flags that should stay
        /// enabled.
        /// </summary>
        public void SetAvailableInputs(InputDirection newDirections, TutorialElement tutorialElement = null)
        {
            Debug.Log($"New input direction before: {availableInputDirections}", tutorialElement);
            
            availableInputDirections = newDirections;
            
            Debug.Log($"New input direction after: {availableInputDirections}", tutorialElement);
        }

        // Function accepts swipes and discards restricted ones
        private void ProcessSwipe(SwipeData swipeData)
        {
            // Swipes made while paused are dropped, not queued.
            if (GameManager.IsPaused)
            {
                return;
            }
            
            switch (swipeData.SwipeDirection)
            {
                case SwipeDirection.Left:
                    OnLeftInputRecieved();
                    break;
                case SwipeDirection.Right:
                    OnRightInputRecieved();
                    break;
                case SwipeDirection.Up:
                    OnUpInputRecieved();
                    break;
                case SwipeDirection.Down:
                    OnDownInputRecieved();
                    break;
                default:
                    // A SwipeDirection value without a case here throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Checks if left swipe is allowed, and if so, sends signal to character
        /// </summary>
        private void OnLeftInputRecieved()
        {
            if((availableInputDirections & InputDirection.Left) != 0)
            {
                character.MoveToSide(RunnerCharacter.SideDirection.Left);
            }
        }

        /// <summary>
        /// Checks if right swipe is allowed, and if so, sends signal to character
        /// </summary>
        private void OnRightInputRecieved()
        {
            if ((availableInputDirections & InputDirection.Right) != 0)
            {
                character.MoveToSide(RunnerCharacter.SideDirection.Right);
            }
        }

        /// <summary>
        /// Checks if jump is allowed, and if so, sends signal to character
        /// </summary>
        private void OnUpInputRecieved()
        {
            if((availableInputDirections & InputDirection.Up) != 0)
            {
                character.Jump();
            }
        }
        /// <summary>
        /// Checks if slide is allowed, and if so, sends signal to character
        /// </summary>
        private void OnDownInputRecieved()
        {
            if ((availableInputDirections & InputDirection.Down) != 0)
            {
                character.Slide();
            }
        }
    }
}
