/*
 * Plays a random hit sound from one of two groups. SetSoundGroup picks the fire group or the
 * normal one, and PlayCorrectSound uses whichever was chosen last, which is the normal group until
 * a call changes it.
 */
using Synovik.Audio;
using UnityEngine;


namespace Synovik.Core.Character.Weapons
{
  public class KatanaSound : MonoBehaviour
  {
    [SerializeField] private RandomSound normalSounds;
    [SerializeField] private RandomSound fireSounds;

    // Variables
    private bool currentlyFire = false;


    // Public functions
    public void SetSoundGroup(bool isFire)
    {
      currentlyFire = isFire;
    }


    public void PlayCorrectSound()
    {
      if (currentlyFire)
      {
        fireSounds.PlayRandomSound();
      }
      else
      {
        normalSounds.PlayRandomSound();
      }
    }
  }
}
