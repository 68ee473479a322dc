/*
 * Drives the startup loading screen. The first SceneController to start registers itself and runs
 * a coroutine that waits for Initializator to finish. It then loads the ProdGame scene
 * asynchronously while filling a progress slider. The static helpers go through that registered
 * instance, so one must have started before they are called.
 */
using System.Collections;
using Synovik;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Synovik
{
    public class SceneController : MonoBehaviour
    {
        [SerializeField] private GameObject loadingScreen;
        [SerializeField] private Slider _slider;

        static SceneController instance;

        void Start()
        {
            // Later copies remove only this component, not their GameObject.
            if (instance != null)
            {
                Destroy(this);
                return;
            }
            if(instance == null)
            {
                instance = this;
                LoadGame();
            }
        }

        public static void LoadGame()
        {
            instance.LoadGameAsync();
        }

        public void LoadGameAsync()
        {
            StartCoroutine(LoadMenuAsync());
        }
        public static void LoadGameMode()
        {
            // Adds the Game scene on top of the scenes already loaded.
            SceneManager.LoadScene("Game", LoadSceneMode.Additive);
        }

        public static void LoadMenu()
        {
            SceneManager.LoadScene("ProdGame");
        }

        /// <summary>
        /// The first tenth of the slider covers the wait for Initializator, and scene progress
        /// fills the rest. For example, progress 0.5 shows 0.55, sampled every 0.3 real seconds.
        /// </summary>
        public static IEnumerator LoadMenuAsync()
        {
            instance._slider.value = 0;
            while (!Initializator.Instance.IsInitialized)
            {
                yield return null;
            }
            instance._slider.value = 0.1f;
            AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("ProdGame");
            while (!asyncLoad.isDone)
            {
                instance._slider.value = 0.1f + 0.9f * asyncLoad.progress;
                yield return new WaitForSecondsRealtime(0.3f);
            }
            instance._slider.value = 1;
            if (instance.loadingScreen != null)
            {
                instance.loadingScreen.SetActive(false);
            }
            Resources.UnloadUnusedAssets();
        }
    }
}
