/*
 * Boots the game twice through the host program, standing for two runs of the player with a save
 * between them. The first boot runs for one frame and then one second. It checks that the services
 * and data start, that a missing save is logged, that the loading slider ends at 1 and that
 * ProdGame becomes the active scene. Gold is then set and the player quits. After EngineHost.Reset
 * and NewProcess, the second boot must log a successful load that brings the gold back.
 */
using System.Collections.Generic;
using System.Reflection;
using Synovik;
using Synovik.Meta;
using Synovik.Meta.Data;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Issue 6: the start, the boot scene that host/ makes, driven through the game's classes.
    public class BootTests : EngineTest
    {
        /// <summary>
        /// Every message logged during the test, gathered over both boots; the asserts search it
        /// for the save system's load messages.
        /// </summary>
        private readonly List<string> log = new List<string>();

        public BootTests()
        {
            // Runs before subscribing, so the test starts from the statics a fresh process would
            // have, whatever ran earlier in this one.
            NewProcess();
            Application.logMessageReceived += Record;
        }

        public override void Dispose()
        {
            // The event is reached through the type and the handler holds this instance's list, so
            // it is removed before later tests run.
            Application.logMessageReceived -= Record;
            NewProcess();
            base.Dispose();
        }

        [Fact]
        public void BootInitializesTheGameLoadsTheMenuAndTheNextStartLoadsTheSave()
        {
            var initializator = Host.Program.Boot();
            var slider = Object.FindObjectOfType<Slider>();
            var sliderValues = new List<float>();
            slider.onValueChanged.AddListener(sliderValues.Add);

            EngineHost.RunFrame();
            Assert.True(initializator.IsInitialized);
            Assert.True(Advertisements.Instance.UserConsent && Advertisements.Instance.IsInitialized);
            Assert.True(CodelessIAPStoreListener.IsInitialized);
            Assert.NotNull(MetaEntityManager.Instance.EquipmentData);
            // Nothing has been saved yet in this run, so the first boot must report the missing
            // load file.
            Assert.Contains(log, line => line.Contains("Load file not found"));
            Assert.True(StatisticsDataManager.Instance.LastUpdateTime > 0);
            // Slider.Set raises onValueChanged only when the clamped value changes, so entry 0 is
            // the first change from the slider's starting value, which must be 0.1 after one
            // frame.
            Assert.Equal(0.1f, sliderValues[0]);

            EngineHost.RunFor(1f);
            Assert.Equal("ProdGame", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Equal(1f, sliderValues[^1]);
            // SceneManager.Load destroys root objects of every replaced scene except the
            // DontDestroyOnLoad one, so this checks the boot object outlived the load into
            // ProdGame.
            Assert.True(initializator != null, "the boot object survives the scene load");

            PlayerDataManager.Instance.Gold = 321;
            EngineHost.Quit();

            // The gold can only come back through the save that the second boot loads, since
            // EngineHost.Reset and NewProcess stand for closing and reopening the player.
            EngineHost.Reset();
            NewProcess();
            Host.Program.Boot();
            EngineHost.RunFrame();
            Assert.Contains(log, line => line.Contains("Load successful"));
            Assert.Equal(321, PlayerDataManager.Instance.Gold);
        }

        private void Record(string message, string stack, LogType type) => log.Add(message);

        // What a new process starts without: the boot objects' statics and the loaded data.
        private static void NewProcess()
        {
            // Private statics keep their values across tests in one process, so without this a
            // second Boot would find the previous run's instances.
            SetStatic(typeof(Initializator), "_instance", null);
            SetStatic(typeof(Initializator), "applicationIsQuitting", false);
            SetStatic(typeof(SceneController), "instance", null);
            SceneKit.DropManagers();
        }

        /// <summary>
        /// GetField gives null for a field that is missing or not a private static, and the call
        /// then throws NullReferenceException while the test is being set up.
        /// </summary>
        private static void SetStatic(System.Type type, string field, object value) =>
            type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
    }
}
