// The start: does the Unity player's part for the boot scene, and no more. It makes the boot
// scene's objects, runs frames until the menu scene has loaded, then quits (which saves).
using System;
using Synovik;
using Synovik.Meta;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    public static class Program
    {
        private const string MenuScene = "ProdGame";

        public static int Main()
        {
            var initializator = Boot();
            var slider = Object.FindObjectOfType<Slider>();
            for (int frame = 0; frame < 600 && slider.value < 1; frame++)
                EngineHost.RunFrame();
            bool booted = initializator.IsInitialized && SceneManager.GetActiveScene().name == MenuScene;
            Debug.Log(booted ? $"Scene {MenuScene} loaded" : $"Boot did not finish (initialized: {initializator.IsInitialized})");
            EngineHost.Quit();
            return booted ? 0 : 1;
        }

        // The boot scene as it holds its objects, on one root that Initializator keeps across scene
        // loads: the fields are set before the object wakes.
        public static Initializator Boot()
        {
            var boot = new GameObject("Initializator");
            boot.SetActive(false);
            var entityManager = boot.AddComponent<MetaEntityManager>();
            foreach (var list in new[] { "achievements", "dayTasks", "equipments", "boosters" })
                SetField(entityManager, list, Activator.CreateInstance(typeof(MetaEntityManager).GetField(list, Flags).FieldType));
            SetField(boot.AddComponent<Initializator>(), "entityManager", entityManager);

            var slider = new GameObject("Slider").AddComponent<Slider>();
            slider.transform.SetParent(boot.transform);
            slider.onValueChanged.AddListener(value => Debug.Log($"Loading: {value:0.00}"));
            var loadingScreen = new GameObject("LoadingScreen");
            loadingScreen.transform.SetParent(boot.transform);
            var controller = boot.AddComponent<SceneController>();
            SetField(controller, "_slider", slider);
            SetField(controller, "loadingScreen", loadingScreen);

            boot.SetActive(true);
            return boot.GetComponent<Initializator>();
        }

        private const System.Reflection.BindingFlags Flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;

        private static void SetField(object target, string field, object value) => target.GetType().GetField(field, Flags).SetValue(target, value);
    }
}
