/*
 * Plays runMusic as a looping track on the music mixer group when the game start event fires, and
 * stops it when the game stop event fires.
 */
using Synovik.Core;
using UnityEngine;

namespace Synovik.Audio
{
    public class MusicController : MonoBehaviour
    {
        [SerializeField] private AudioClip runMusic;

        /// <summary>
        /// Holds the looping object between start and stop, because looping sounds are not
        /// scheduled for Destroy by AudioManager.
        /// </summary>
        private AudioObject runAudioObject;
        private void Start()
        {
            GameManager.GameStartPressed += OnGameStart;
            GameManager.GameStopPressed += OnGameStop;
        }

        /// <summary>
        /// The events are static, so without unsubscribing they would keep calling this destroyed
        /// controller.
        /// </summary>
        private void OnDestroy()
        {
            GameManager.GameStartPressed -= OnGameStart;
            GameManager.GameStopPressed -= OnGameStop;
        }

        private void OnGameStart()
        {
            runAudioObject = AudioManager.PlayInBackground(runMusic, true, 1, -1, true);
        }

        private void OnGameStop()
        {
            // Null when no run music is playing, or when runMusic is unset, since PlayInBackground
            // returns null for a null clip.
            if (runAudioObject != null)
            {
                runAudioObject.Stop();
                runAudioObject = null;
            }
        }
    }
}
