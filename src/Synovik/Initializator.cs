/*
 * Boots the game and keeps one persistent Initializator. The first copy to start registers itself,
 * survives scene loads, starts ads and codeless purchasing, initializes the entity manager and
 * loads saved data. IsInitialized is set only after all of these steps succeed, and
 * SceneController's loading screen waits on that flag. A one-second coroutine keeps a play-time
 * clock in StatisticsDataManager moving, and the clock is refreshed before each save on pause or
 * quit.
 */
using System;
using Synovik.Meta;
using Synovik.Meta.Data;
using Synovik.Meta.SaveSystem;
using GALMEZA.Logger;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

namespace Synovik
{
    public class Initializator : MonoBehaviour
    {
        [SerializeField] private MetaEntityManager entityManager;

        /// <summary>
        /// Lazy singleton accessor. It returns the cached instance, else one found in the scene,
        /// else a new GameObject with this component named after the type. After OnApplicationQuit
        /// it returns null, so nothing is created during shutdown.
        /// </summary>
        public static Initializator Instance
        {
            get
            {
                if (applicationIsQuitting)
                    return null;

                if (_instance != null)
                    return _instance;

                _instance = FindObjectOfType<Initializator>();
                if (_instance != null)
                    return _instance;


                _instance = new GameObject().AddComponent<Initializator>();
                _instance.gameObject.name = _instance.GetType().Name;

                return _instance;
            }
            set
            {
                if(_instance != null)
                    return;

                _instance = value;
                DontDestroyOnLoad(_instance);
            }
        }

        public bool IsInitialized { get; set; }


        private void OnEnable()
        {
            StartCoroutine(UpdateEachInterval());
        }

        private void Start()
        {
            // Start calls Initialize unless this copy is already initialized while no instance is
            // registered. Initialize then returns early if the registered instance is already
            // initialized, so extra copies do not repeat setup.
            if (!IsInitialized || _instance != null)
                Initialize();
        }

        private void Initialize()
        {
            try
            {
                if(Instance.IsInitialized)
                    return;
                
                _instance = this;
                DontDestroyOnLoad(gameObject);

                Advertisements.Instance.SetUserConsent(true);
                Advertisements.Instance.Initialize();
                CodelessIAPStoreListener.InitializeCodelessPurchasingOnLoad();
              
                // Load runs only after the entity manager is ready. If any step here throws, the
                // exception is logged and IsInitialized stays false.
                entityManager.Initialize();
                Load();
                IsInitialized = true;
            }
            catch (Exception e)
            {
                Log.Write("failed to Initialize", this);
                Log.Write(e, this);
            }
        }

        private void Save()
        {
            try
            {
                UpdateTime();
                SaveManager.Save();
            }
            catch (Exception e)
            {
                Log.Write(e.StackTrace, this);
            }
        }

        private void Load()
        {
            try
            {
                // Saved data is loaded first, so UpdateTime, the day counter and the daily reward
                // counters work on the restored values.
                SaveManager.Load();
                UpdateTime();
                StatisticsDataManager.Instance.UpdateDayPlayed();
                ShopDataManager.Instance.UpdateDailyRewardCounters();
            }
            catch (Exception e)
            {
                Log.Write(e.StackTrace, this);
            }
        }

        /// <summary>
        /// Moves LastUpdateTime forward by elapsed local-clock ticks and stamps StartUpdateTime
        /// with now. In the usual order (last, start, now ascending), with last 100, start 150 and
        /// now 200, the delta is 100 and last becomes 200. Otherwise the absolute gap from start is
        /// used: with last 210, start 200 and now 190, the delta is 10 and last becomes 220.
        /// </summary>
        private void UpdateTime()
        {
            try
            {
                long timeDelta;
                var lastUpdateTime = StatisticsDataManager.Instance.LastUpdateTime;
                var startUpdateTime = StatisticsDataManager.Instance.StartUpdateTime;
                var currentTimeTicks = DateTime.Now.Ticks;

                if (currentTimeTicks >= startUpdateTime && startUpdateTime >= lastUpdateTime)

                    timeDelta = currentTimeTicks - lastUpdateTime;
                else
                    timeDelta = Math.Abs(currentTimeTicks - startUpdateTime);

                StatisticsDataManager.Instance.LastUpdateTime += timeDelta;
                StatisticsDataManager.Instance.StartUpdateTime = DateTime.Now.Ticks;
            }
            catch (Exception e)
            {
                Log.Write(e, this);
            }
        }

        /// <summary>
        /// WaitForSeconds uses scaled time, so this loop stalls while Time.timeScale is zero.
        /// </summary>
        private System.Collections.IEnumerator UpdateEachInterval()
        {
            while (true)
            {
                yield return new WaitForSeconds(1f);
                UpdateTime();
            }
        }
        /// <summary>
        /// Saves first, then sets the quitting flag, so later Instance reads return null.
        /// </summary>
        private void OnApplicationQuit()
        {
            Save();
            _instance = null;
            applicationIsQuitting = true;
        }

        private void OnApplicationPause(bool pause)
        {
            if (pause)
                Save();
        }

        private static Initializator _instance;

        private static bool applicationIsQuitting = false;
    }
}
