/*
 * Plays a non-null clip through AudioManager in the background, with a public method that UI
 * events can call.
 */
using Synovik.Audio;
using Synovik.Meta.Data;

using TMPro;

using UIC;

using UnityEngine;
using UnityEngine.Events;

namespace UILogic {
    public class UISoundLinker : MonoBehaviour {
        public void PlaySound(AudioClip clip) {
            if (clip != null) {
                AudioManager.PlayInBackground(clip);
            }
        }
    }
}
