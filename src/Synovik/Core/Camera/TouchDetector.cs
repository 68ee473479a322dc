/*
 * Turns raw touches into two static events: swipes with a direction, and taps with a position.
 * Update tracks each finger by its id in a dictionary. It creates a TouchData on Began, updates it
 * on Moved (when mid-swipe processing is on) and on Ended, and removes it on Ended or Canceled.
 * ProcessSwipe checks the start-to-last vector with IsCorrectSwipe, classifies it with
 * CalculateSwipeDirection, and records the direction in the touch so that repeats can be
 * suppressed. A touch that ends with almost no movement raises TouchDetected instead.
 */
using System.Collections.Generic;
using GALMEZA.StandardExtensions;
using UnityEngine;

namespace Synovik.Core.Camera
{
    public class TouchDetector : MonoBehaviour
    {
        [SerializeField] private float minDetectionDistance;
        /// <summary>
        /// Rejects near-diagonal swipes; see IsCorrectSwipe.
        /// </summary>
        [SerializeField, Range(0, 1)] private float minRelativeSideValueCoefficient;
        [SerializeField] private bool processMidSwipe;
        [SerializeField] private bool resetPositionAfterMidSwipe;
        [SerializeField] private bool sameDirectionOnlyOncePerSwipe;

        /// <summary>
        /// Created in Start, which Unity runs before the first Update.
        /// </summary>
        private Dictionary<int, TouchData> activeTouches;

        public static event System.Action<SwipeData> SwipeDetected;
        public static event System.Action<Vector2>   TouchDetected;

        private void Start()
        {
            activeTouches = new Dictionary<int, TouchData>();
        }
        
        private void Update()
        {
            foreach (Touch t in Input.touches)
            {
                int id = t.fingerId;
                
                if (t.phase == TouchPhase.Began)
                {
                    // A repeated Began for a known id keeps the existing data.
                    if (!activeTouches.ContainsKey(id)) activeTouches.Add(id, new TouchData(t.position));
                }

                if (processMidSwipe && t.phase == TouchPhase.Moved && activeTouches.ContainsKey(id))
                {
                    // With processMidSwipe on, a swipe can fire while the finger is still moving,
                    // and again on release unless that direction was already used.
                    activeTouches[id].SetLastPosition(t.position);
                    ProcessSwipe(activeTouches[id], true);
                }

                if (t.phase == TouchPhase.Ended && activeTouches.ContainsKey(id))
                {
                    activeTouches[id].SetLastPosition(t.position);
                    ProcessSwipe(activeTouches[id], false);
                    // Removed after processing, so a later touch with the same id starts with
                    // fresh data.
                    activeTouches.Remove(id);
                }

                // A canceled touch is dropped without a swipe or a tap.
                if (t.phase == TouchPhase.Canceled) activeTouches.Remove(id);
            }
        }

        /// <returns>True if swipe was detected correctly, false otherwise</returns>
        private bool ProcessSwipe(TouchData touchData, bool isMidSwipe)
        {
            // Measured from StartPosition, which mid-swipe resets can move forward.
            Vector2 swipeVector = touchData.LastRecordedPosition - touchData.StartPosition;

            if (!IsCorrectSwipe(swipeVector))
            {
                // A tap needs the release within 1 pixel of the start. A move between 1 and
                // minDetectionDistance, or a too-diagonal one, raises neither event, and mid-swipe
                // checks never raise taps.
                if (swipeVector.magnitude < 1 && !isMidSwipe)
                    TouchDetected?.Invoke(touchData.StartPosition);
                
                return false;
            }
            
            SwipeDirection swipeDirection = CalculateSwipeDirection(swipeVector);

            // The direction list belongs to one touch, so with the flag set a finger can fire left
            // once and right once, but not left twice.
            if (sameDirectionOnlyOncePerSwipe && touchData.UsedSwipeDirections.Contains(swipeDirection)) return false;
            
            SwipeDetected?.Invoke(new SwipeData
                                  {
                                      StartPosition = touchData.StartPosition,
                                      EndPosition = touchData.LastRecordedPosition,
                                      SwipeDirection = swipeDirection
                                  });
            
            // Recorded even when the flag is off; the list is only read when
            // sameDirectionOnlyOncePerSwipe is set.
            touchData.UsedSwipeDirections.Add(swipeDirection);

            if (resetPositionAfterMidSwipe && isMidSwipe)
            {
                // The next mid-swipe check measures from here, so one long drag can yield several
                // swipes.
                touchData.ResetStartPosition();
            }
            
            return true;
        }

        private SwipeDirection CalculateSwipeDirection(Vector2 swipeVector)
        {
            // A tie, where |x| equals |y|, falls to the vertical branch; IsCorrectSwipe rejects
            // such vectors unless the coefficient is 0.
            if (Mathf.Abs(swipeVector.x) > Mathf.Abs(swipeVector.y)) // right and left
                return swipeVector.x > 0 ? SwipeDirection.Right : SwipeDirection.Left;
                
            return swipeVector.y > 0
                       ? SwipeDirection.Up
                       : SwipeDirection.Down;
        }

        private bool IsCorrectSwipe(Vector2 swipeVector)
        {
            if (swipeVector.magnitude < minDetectionDistance) return false;

            // On the normalized result, |x − y| grows as the vector moves away from the diagonal:
            // (0.6, 0.8) gives 0.2, which a coefficient of 0.3 rejects, while (1, 0) gives 1.
            Vector2 firstQuarterVector = swipeVector.ToFirstQuarter().normalized;
            
            if (Mathf.Abs(firstQuarterVector.x - firstQuarterVector.y) < minRelativeSideValueCoefficient) return false;
            
            return true;
        }
    }

    /// <summary>
    /// Per-finger state: where the measured swipe starts, the latest position, and the directions
    /// already fired for this finger.
    /// </summary>
    public class TouchData
    {
        public Vector2 StartPosition { get; private set; }
        public Vector2 LastRecordedPosition { get; private set; }

        public List<SwipeDirection> UsedSwipeDirections;
        
        public TouchData(Vector2 startPosition, Vector2 lastRecordedPosition)
        {
            StartPosition = startPosition;
            LastRecordedPosition = lastRecordedPosition;
            UsedSwipeDirections = new List<SwipeDirection>();
        }
        
        /// <summary>
        /// The last position starts equal to the start, so a release with no Moved update measures
        /// from the release position itself.
        /// </summary>
        public TouchData(Vector2 startPosition)
        {
            StartPosition = startPosition;
            LastRecordedPosition = startPosition;
            UsedSwipeDirections = new List<SwipeDirection>();
        }

        public void SetLastPosition(Vector2 lastPosition)
        {
            LastRecordedPosition = lastPosition;
        }

        public void ResetStartPosition()
        {
            StartPosition = LastRecordedPosition;
        }
    }
}
