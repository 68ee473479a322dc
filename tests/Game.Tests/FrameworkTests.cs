/*
 * Drives the GALMEZA and UIC frameworks through the engine stubs. The tests cover screen
 * navigation on UICore with a back stack, group elements and a second core, IpadFitter layout,
 * pooling with reuse and delayed return, language switching, the file logger with the main-thread
 * dispatcher, and camera-cast moves between operators. Each test builds objects with SceneKit or
 * EngineHost, fills fields by name with Set, activates what needs it once wired, then advances
 * frames with RunFrame or RunFor. Pools and language listeners are static, so the constructor
 * clears them first.
 */
using System.IO;
using System.Threading;
using GALMEZA.CameraCast;
using GALMEZA.LanguageSystem;
using GALMEZA.Logger;
using GALMEZA.ObjectPooling;
using GALMEZA.Support;
using TMPro;
using UIC;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Issue 2: the GALMEZA and UIC frameworks (screens, pooling, language, camera cast).
    public class FrameworkTests : EngineTest
    {
        public FrameworkTests()
        {
            // Both are reached through their types, so without clearing, earlier tests' pools
            // would hand out old clones and their labels would still follow language changes.
            ObjectPool.DestroyAllPools();
            LanguageManager.OnLanguageChange.RemoveAllListeners();
        }

        /// <summary>
        /// Every screen starts with an empty extension list; tests that need extensions set
        /// _extensions again, as home and settings do below.
        /// </summary>
        private static T Screen<T>(string name, Transform core) where T : UIScreen =>
            SceneKit.Add<T>(name, core).Set("_extensions", new ScreenLogicExtension[0]);

        [Fact]
        public void UicNavigatesScreensWithTransitionBackResetAndGroups()
        {
            var core = SceneKit.Add<UICore>("Core");
            var home = Screen<UIScreen>("Home", core.transform);
            var shop = Screen<UIScreen>("Shop", core.transform);
            var settings = Screen<UIScreen>("Settings", core.transform);
            // ShopPanel depends on shop, so the asserts expect it active only while shop is the
            // main core's current screen.
            var shopPanel = Screen<ScreenGroupElement>("ShopPanel", core.transform).Set("_dependentElements", new[] { shop });
            var button = SceneKit.Add<Button>("ToShop", home.transform);
            // The entry ties the ToShop button to its destination, so clicking that button must
            // move the core to shop.
            var transition = button.gameObject.AddComponent<UITransition>()
                .Set("_transition", new UITransitionEntry(button).Set("_destination", shop));
            home.Set("_extensions", new ScreenLogicExtension[] { transition });
            // On settings, a sub-core transition of type Back opens the offer on the pop-up core.
            var popups = SceneKit.Add<UICore>("Popups");
            var none = Screen<UIScreen>("None", popups.transform);
            var offer = Screen<UIScreen>("Offer", popups.transform);
            // None comes first in the screen list as well as being the default, which the final
            // assert relies on once the default is removed.
            popups.Set("_screens", new[] { none, offer }).Set("_defaultScreen", none).Set("_groupElements", new ScreenGroupElement[0]);
            var offerButton = SceneKit.Add<Button>("ToOffer", settings.transform);
            settings.Set("_extensions", new ScreenLogicExtension[] { offerButton.gameObject.AddComponent<UISubCoreTransition>()
                .Set("_transitionType", UISubCoreTransition.TransitionType.Back).Set("_subCore", popups)
                .Set("_transition", new UITransitionEntry(offerButton).Set("_destination", offer)) });
            popups.gameObject.SetActive(true);
            core.Set("_screens", new[] { home, shop, settings }).Set("_defaultScreen", home)
                .Set("_groupElements", new[] { shopPanel });
            // The core is activated only after its screens, default screen and group elements are
            // set.
            core.gameObject.SetActive(true);
            EngineHost.RunFrame();

            Assert.Same(home, core.CurrentScreen);
            Assert.True(home.gameObject.activeSelf);
            Assert.False(shop.gameObject.activeSelf || settings.gameObject.activeSelf || shopPanel.gameObject.activeSelf);

            // Invoking onClick directly skips Button.Press, so the click counts without the active
            // and interactable check.
            button.onClick.Invoke();
            Assert.Same(shop, core.CurrentScreen);
            Assert.False(home.gameObject.activeSelf);
            Assert.True(shop.gameObject.activeSelf && shopPanel.gameObject.activeSelf);

            core.ShowScreen(settings);
            Assert.False(shopPanel.gameObject.activeSelf);
            // The stack is home, shop, settings here; Back pops settings, so shop returns and its
            // group element comes back on with it.
            core.Back();
            Assert.Same(shop, core.CurrentScreen);
            Assert.True(shopPanel.gameObject.activeSelf);
            Assert.False(settings.gameObject.activeSelf);

            core.ShowScreen(settings);
            // ResetStack leaves home as the only entry, so the Back after it has nothing to pop
            // and stays on home.
            core.ResetStack();
            Assert.Same(home, core.CurrentScreen);
            Assert.True(home.gameObject.activeSelf);
            Assert.False(shop.gameObject.activeSelf || settings.gameObject.activeSelf || shopPanel.gameObject.activeSelf);
            core.Back();
            Assert.Same(home, core.CurrentScreen);

            core.ShowScreen(shop);
            core.ShowScreen(settings);
            // The stack is home, shop, settings: the Back-type sub-core transition pops settings
            // on the main core, leaving shop, while the pop-up core shows offer.
            offerButton.onClick.Invoke();
            Assert.Same(offer, popups.CurrentScreen);
            Assert.Same(shop, core.CurrentScreen);

            popups.Set("_defaultScreen", null).ResetStack(); // with no default screen, the first one
            Assert.Same(none, popups.CurrentScreen);
        }

        [Fact]
        public void IpadFitterScalesAndPlacesItsScreenOnAMatchingAspectRatio()
        {
            var core = SceneKit.Add<UICore>("Core");
            var size = new Rect();
            size.Set(0, 0, 1536, 2048);
            // The core's rect is 1536 by 2048, a 3:4 portrait size; rect has only an internal
            // setter, so it is set through reflection.
            typeof(RectTransform).GetProperty("rect").SetValue(core.gameObject.AddComponent<RectTransform>(), size);
            var screen = Screen<UIScreen>("Tablet", core.transform);
            // ContentFitEntry is a non-public nested type, so Activator builds it with nonPublic
            // true; the entry halves the x scale and asks for a custom rect at (10, 20) sized 300
            // by 400.
            var entry = System.Activator.CreateInstance(typeof(IpadFitter).GetNestedType("ContentFitEntry", System.Reflection.BindingFlags.NonPublic), true)
                .Set("_xMultiplier", 0.5f).Set("_customRect", true).Set("_rectX", 10f).Set("_rectY", 20f).Set("_rectWidth", 300f).Set("_rectHeight", 400f);
            // The element type is only known at run time here, so Array.CreateInstance makes an
            // array typed as the nested type itself.
            var entries = System.Array.CreateInstance(entry.GetType(), 1);
            entries.SetValue(entry, 0);
            screen.Set("_extensions", new ScreenLogicExtension[] { screen.gameObject.AddComponent<IpadFitter>().Set("_entrys", entries) });
            var rect = screen.gameObject.AddComponent<RectTransform>();
            core.Set("_screens", new[] { screen }).Set("_defaultScreen", screen).Set("_groupElements", new ScreenGroupElement[0]);
            core.gameObject.SetActive(true);

            // No frame is run: the fitter has applied its entry by the time SetActive returns.
            Assert.Equal(new Vector3(0.5f, 1, 1), rect.localScale);
            Assert.Equal((new Vector2(10, 20), new Vector2(300, 400)), (rect.anchoredPosition, rect.sizeDelta));
        }

        [Fact]
        public void PoolSpawnsOneCloneAndReusesItAfterDestroy()
        {
            // The last assert finds a single PoolableObject, so the asset made here is never
            // counted among the found objects, only the clone.
            var prefab = EngineHost.CreateAsset("Coin").AddComponent<PoolableObject>();

            var first = prefab.Spawn(new Vector3(1, 0, 0));
            Assert.NotSame(prefab, first);
            // Spawn clones the prefab with the (Clone) suffix and places it at the given point,
            // checked to three decimals.
            Assert.Equal("Coin(Clone)", first.name);
            Assert.True(first.gameObject.activeInHierarchy);
            Assert.Equal(1f, first.transform.position.x, 3);

            // Destroy on a pooled clone only deactivates it and keeps it, so the next Spawn
            // returns the same instance moved to (0, 0, 5).
            first.Destroy();
            Assert.False(first.gameObject.activeSelf);
            var second = prefab.Spawn(new Vector3(0, 0, 5));
            Assert.Same(first, second);
            Assert.True(second.gameObject.activeInHierarchy);
            Assert.Equal(new[] { 0f, 0f, 5f }, new[] { second.transform.position.x, second.transform.position.y, second.transform.position.z });
            Assert.Single(Object.FindObjectsOfType<PoolableObject>());
        }

        [Fact]
        public void DestroyingAllPoolsDestroysTheirObjectsAndTheNextSpawnMakesANewPool()
        {
            var prefab = EngineHost.CreateAsset("Coin").AddComponent<PoolableObject>();
            var idle = prefab.Spawn();
            // idle goes back to its pool below, while held stays in use, parented to Chunk.
            var held = prefab.Spawn(Vector3.zero, new GameObject("Chunk").transform);
            idle.Destroy();

            ObjectPool.DestroyAllPools();
            // idle compares equal to null after DestroyAllPools, so the next Spawn cannot reuse it
            // and makes a new clone.
            Assert.True(idle == null);
            var again = prefab.Spawn(); // the pool scene is made once
            Assert.NotSame(idle, again);
            held.Destroy(); // through its destroyed pool
            // The held clone outlives its pool and is only deactivated by Destroy.
            Assert.False(held.gameObject.activeSelf);

            var parent = new GameObject("Run");
            // Init gives later pools a parent: the pool made for Bullet becomes a child of Run.
            ObjectPool.Init(parent);
            var bullet = EngineHost.CreateAsset("Bullet").AddComponent<PoolableObject>().Spawn();
            Assert.Same(parent.transform, bullet.ObjectPool.transform.parent);
        }

        [Fact]
        public void PoolableObjectReturnsToItsPoolAfterTheDelayOnScaledTime()
        {
            var spawned = EngineHost.CreateAsset("Bullet").AddComponent<PoolableObject>().Spawn(Vector3.zero);
            // The 1 s delay counts scaled time: 2 s at time scale 0 add nothing, then 1.1 s at
            // scale 1 passes it and the clone goes back to its pool.
            spawned.Destroy(1f);
            Time.timeScale = 0f;
            EngineHost.RunFor(2f);
            Assert.True(spawned.gameObject.activeSelf);

            Time.timeScale = 1f;
            EngineHost.RunFor(1.1f);
            Assert.False(spawned.gameObject.activeSelf);
            Assert.Equal(1, spawned.ObjectPool.Size);
        }

        [Fact]
        public void LanguageSwitchChangesTextOfActiveLabelsOnly()
        {
            var label = SceneKit.Add<TextMeshProUGUI>("Label");
            var data = new LanguageData().Set("RussianText", "Играть").Set("EnglishText", "Play");
            // English is current when the label is enabled, so the label shows the English text as
            // soon as it is activated.
            label.gameObject.AddComponent<LanguageComponentTMP>().Set("Translations", data);
            LanguageManager.CurrentLanguage = LanguageEnum.English;
            label.gameObject.SetActive(true);
            Assert.Equal("Play", label.text);

            // While the label is active, a language change rewrites its text at once.
            LanguageManager.CurrentLanguage = LanguageEnum.Russian;
            Assert.Equal("Играть", label.text);

            label.gameObject.SetActive(false);
            // The label is inactive, so it no longer follows changes and keeps the Russian text.
            LanguageManager.CurrentLanguage = LanguageEnum.English;
            Assert.Equal("Играть", label.text);
        }

        [Fact]
        public void LogWritesErrorsAndWarningsToItsFile_AndTheDispatcherRunsAnotherThreadsActionInTheNextUpdate()
        {
            // Log.Write writes its text directly; Debug warnings and errors are copied into the
            // same file with the prefixes checked below, and plain Debug.Log messages are not.
            Log.Write("started");
            Debug.LogWarning("careful");
            Debug.LogError("broken");
            Debug.Log("plain");
            // The file is read straight after the calls, so all of those writes must have finished
            // before this line.
            var log = File.ReadAllText(Path.Combine(DataPath, "log.txt"));
            Assert.Contains(": started", log);
            Assert.Contains(": Caught: careful", log);
            Assert.Contains(": CAUGHT ERROR: broken", log);
            Assert.DoesNotContain("plain", log);

            MainThreadDispatcher.Init();
            int? ranOn = null;
            // The action is queued from a second thread; Join makes sure it is queued before the
            // check that it has not run yet.
            var worker = new Thread(() => MainThreadDispatcher.Enqueue(() => ranOn = Thread.CurrentThread.ManagedThreadId));
            worker.Start();
            worker.Join();
            Assert.Null(ranOn);
            // RunFrame runs the dispatcher on the test's own thread, so the queued action must run
            // on that thread.
            EngineHost.RunFrame();
            Assert.Equal(Thread.CurrentThread.ManagedThreadId, ranOn);
        }

        private static (CastCameraController, Transform) CameraRig(float duration)
        {
            // Menu keeps its default pose, and Run sits at z 10 turned 90 degrees about y; the
            // Linear ToRun transition goes from Menu to Run over duration seconds.
            SceneKit.Add<CameraOperator>("Menu").Set("cameraName", "Menu").gameObject.SetActive(true);
            SceneKit.Add<CameraOperator>("Run").Set("cameraName", "Run").Set("position", new Vector3(0, 0, 10))
                .Set("rotation", new Vector3(0, 90, 0)).gameObject.SetActive(true);
            var transition = new CameraTransition().Set("transitionName", "ToRun").Set("baseOperatorName", "Menu")
                .Set("nextOperatorName", "Run").Set("transitionType", CameraTransitionType.Linear).Set("duration", duration);
            var group = ScriptableObject.CreateInstance<TransitionGroup>().Set("cameraTransitions", new[] { transition });
            // A new Transform, so the rig starts at the origin with no rotation.
            var rig = new GameObject("Rig").transform;
            var controller = SceneKit.Add<CastCameraController>("Cast").Set("rigObject", rig).Set("cameraTransitions", group);
            controller.gameObject.SetActive(true);
            return (controller, rig);
        }

        [Fact]
        public void CameraCastMovesTheRigBetweenOperatorsOverTheDuration()
        {
            var (controller, rig) = CameraRig(1f);

            // An unknown transition name leaves the rig where it is.
            controller.PerformTransition("Nowhere");
            EngineHost.RunFor(0.5f);
            Assert.Equal(0f, rig.localPosition.z);

            controller.PerformTransition("ToRun");
            // Halfway through the 1 s linear move, z should be near 5 of 10 and the yaw near 45 of
            // 90; the wide ranges accept any frame near the midpoint.
            EngineHost.RunFor(0.5f);
            Assert.InRange(rig.localPosition.z, 3f, 7f);
            Assert.InRange(rig.localRotation.eulerAngles.y, 30f, 60f);

            // 0.5 + 0.6 = 1.1 s passes the 1 s duration, so the rig ends on Run's pose, checked to
            // three and two decimals.
            EngineHost.RunFor(0.6f);
            Assert.Equal(10f, rig.localPosition.z, 3);
            Assert.Equal(90f, rig.localRotation.eulerAngles.y, 2);
        }
    }
}
