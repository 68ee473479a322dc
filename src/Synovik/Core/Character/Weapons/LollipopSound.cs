/*
 * Chooses the hit sound from the lollipop's state. While its freeze runs, the counter is locked,
 * so lolliSounds play; otherwise normalSounds play.
 */
using Synovik.Audio;
using UnityEngine;

namespace Synovik.Core.Character.Weapons
{
  public class LollipopSound : MonoBehaviour
  {
    [SerializeField] private Lollipop lolipop;
    [SerializeField] private RandomSound normalSounds;
    [SerializeField] private RandomSound lolliSounds;


    public void PlayHitSound()
    {
      if (lolipop.CanChangeCounter)
      {
        normalSounds.PlayRandomSound();
      }
      else
      {
        lolliSounds.PlayRandomSound();
      }
    }
  }
}
