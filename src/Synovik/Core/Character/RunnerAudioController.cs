/*
 * Plays one-shot sounds in the background for the runner's events: steps relayed by the runner's
 * animation controller, lane switches, jumps, damage, death, respawn and weapon shots. All
 * handlers are subscribed once in Start. Skin-dependent clips are read from the runner's current
 * skin when each sound plays, so a skin change affects the next sound without any extra
 * bookkeeping.
 */
using Synovik.Audio;
using Synovik.Core.Props;
using GALMEZA.StandardExtensions;
using UnityEngine;
using Random = UnityEngine.Random;
// ReSharper disable ExpressionIsAlwaysNull

namespace Synovik.Core.Character
{
    public class RunnerAudioController : MonoBehaviour
    {
        [SerializeField] private RunnerCharacter runner;
        
        [HeaderAttribute("Sounds"), SerializeField] private AudioClip[] stepSounds;
       
        [SerializeField] private AudioClip swipeSound;

        [SerializeField] private AudioClip reviveSound;

        [SerializeField] private AudioClip[] shotSounds;

        void Start()
        {
            runner.SkinChanged += OnSkinChange;
            
            runner.RunnerAnimationController.RunnerStepped += OnStep;
            runner.MovedRight += OnSwipe;
            runner.MovedLeft += OnSwipe;
            runner.Jumped += OnJump;
            runner.DamageTaken += OnDamageTaken;
            runner.Died += OnDeath;
            runner.PlayerRespawned += OnPlayerRespawn;
            runner.WeaponAimer.ShotMade += OnShotMade;
        }

        /// <summary>
        /// Only a respawn flagged as a continue plays the revive sound; any other respawn is
        /// silent.
        /// </summary>
        private void OnPlayerRespawn(bool isContinue)
        {
            if(isContinue)
                AudioManager.PlayInBackground(reviveSound);
        }

        private void OnDamageTaken()
        {
            // When no lives remain after the hit, the contact sound is skipped, so the fatal hit
            // plays no contact sound.
            if(runner.NumberOfLives > 0)
                AudioManager.PlayInBackground(runner.CurrentSkin.SkinSounds.ObstacleContactSounds.Random);
        }
        
        private void OnSkinChange(Skin newSkin)
        {
            // The equip sound comes from the skin passed in, not from runner.CurrentSkin.
            AudioManager.PlayInBackground(newSkin.SkinSounds.EquipSounds.Random);
        }

        private void OnSwipe()
        {
            AudioManager.PlayInBackground(swipeSound);
        }

        public void OnJump()
        {
            AudioManager.PlayInBackground(runner.CurrentSkin.SkinSounds.JumpSounds.Random);
        }

        private void OnStep()
        {
            // The integer Random.Range excludes its upper bound, so with 4 step clips the index is
            // 0 to 3.
            AudioManager.PlayInBackground(stepSounds[Random.Range(0, stepSounds.Length)]);
        }
        
        private void OnDeath()
        {
            AudioManager.PlayInBackground(runner.CurrentSkin.SkinSounds.DeathSounds.Random);
        }

        private void OnShotMade()
        {
            AudioManager.PlayInBackground(shotSounds.Element());
        }
    }
}
