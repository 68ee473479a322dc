using System;
using System.Collections;
using Synovik.Audio;
using Synovik.Core.Character;
using Synovik.Core.World;
using GALMEZA.ObjectPooling;
using UnityEngine;

namespace Synovik.Core.Props
{
    /// <summary>
    /// Collectible coin or diamond. All instances share one spin angle so that every coin along the
    /// track faces the same way.
    /// </summary>
    [AddComponentMenu("Synovik/Props/Coin")]
    [RequireComponent(typeof(SphereCollider))]
    public class Currency : PoolableObject
    {
        public enum CurrencyType
        {
            Coin,
            Diamond
        }
        // -----------------------------------------------------------------------------
        // Inspector
        // -----------------------------------------------------------------------------
        [SerializeField] private SphereCollider attachedCollider;

        [SerializeField] private CurrencyType currencyType;

        [SerializeField] private AudioClip[] collectSounds;

        [SerializeField] private GameObject shineObject;

        private AudioSource coinAudioSource;

        public Chunk ParentChunk;

        /// <summary>
        /// Angle to rotate the coin with.
        /// 
        /// All coins are rotate with the same angle to have nice rotation along the track.
        /// </summary>
        public static float RotateAngle = 0;

        // -----------------------------------------------------------------------------
        // Unity Callbacks
        // -----------------------------------------------------------------------------
        private void Start()
        {
            // This may stay null if no AudioSource is attached. Pickup sounds go through
            // AudioManager instead.
            coinAudioSource = GetComponent<AudioSource>();
        }

        /// <summary>
        /// Overwrites the whole rotation every frame, so any rotation set on the transform
        /// elsewhere is lost.
        /// </summary>
        private void Update()
        {
            // Set the rotation to the one of the static coins (all rotate at the same time and have the same value).
            transform.rotation = Quaternion.Euler(0.0f, RotateAngle, 0.0f);
        }

        private void OnDisable()
        {
            // Going back to the pool stops CoinPickupEffect before it turns the shine off.
            if (shineObject != null) shineObject.SetActive(false);
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.GetComponent<RunnerCharacter>() != null)
            {
                switch (currencyType)
                {
                    case CurrencyType.Coin:
                        GameManager.GameStatistics.CoinCollected();
                        break;
                    case CurrencyType.Diamond:
                        GameManager.GameStatistics.DiamondCollected();
                        break;
                    default:
                        // Guards against a new CurrencyType value that was added without a
                        // matching statistics call.
                        throw new ArgumentOutOfRangeException();
                }

                // Random.Range with ints excludes the upper bound, so any index in the array can
                // be picked. The array must not be empty, or indexing throws.
                AudioManager.PlayInBackground(collectSounds[UnityEngine.Random.Range(0, collectSounds.Length)]);
                // The coroutine runs on this object, so it stops if the object is deactivated when
                // it goes back to the pool.
                StartCoroutine(CoinPickupEffect());

                if (ParentChunk != null)
                {
                    // Unlinking from the chunk stops it from returning an already collected coin
                    // when it cleans up.
                    ParentChunk.ParentedCoins.Remove(this);
                }

                Destroy();
            }
        }

        private IEnumerator CoinPickupEffect()
        {
            if (shineObject != null)
            {
                shineObject.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 360));
                shineObject.SetActive(true);
                // The shine stays on for 25 ms of scaled time, so a slowed timeScale lengthens it.
                yield return new WaitForSeconds(0.025f);
                shineObject.SetActive(false);
            }
        }
    }
}
