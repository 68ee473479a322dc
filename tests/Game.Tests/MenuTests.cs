/*
 * Runs the menu's UI extensions end to end under an engine host: each test builds screens in code,
 * sets their private fields by reflection, mounts them on a UICore and runs frames. It then clicks
 * by invoking onClick and checks player data, event counts and the core's current screen. The
 * constructor swaps in fresh data-manager singletons and clears pools and static delegates, so
 * every test starts from zero gold and diamonds. Extensions are added to a screen before Core is
 * called, because the core inits its screens on its first frame. RunScene adds a playable
 * one-chunk game for the tests that start, lose or stop a run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GALMEZA.LanguageSystem;
using GALMEZA.CameraCast;
using GALMEZA.ObjectPooling;
using Synovik.Core;
using Synovik.Core.Camera;
using Synovik.Core.Character;
using Synovik.Core.Character.Boosters;
using Synovik.Core.Character.Weapons;
using Synovik.Core.World;
using Synovik.Core.Props;
using Synovik.Meta.Chests;
using Synovik.Meta.Data;
using Synovik.Meta.Economics;
using Synovik.Meta;
using Synovik.Meta.Equipment;
using Synovik.Meta.Tasks;
using Synovik.Meta.Tasks.Achievements;
using Synovik.Meta.Tasks.DayTasks;
using TMPro;
using UIC;
using UILogic;
using UILogic.FreeReward;
using UILogic.Inventory;
using UILogic.UIreward2;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Issue 5: the menu's screens, built in code on a UICore as the scene holds them.
    public class MenuTests : EngineTest
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this reset runs before each one and no
        /// test sees another's gold, handlers or flags.
        /// </summary>
        public MenuTests()
        {
            // Replacing the singletons is what lets tests assume zero currency at the start, as
            // the IAP test does when it expects no diamonds after an unpaid click.
            ManagerSingleton<PlayerDataManager>.Instance = new PlayerDataManager();
            ManagerSingleton<StatisticsDataManager>.Instance = new StatisticsDataManager();
            ManagerSingleton<ShopDataManager>.Instance = new ShopDataManager();
            ManagerSingleton<SettingsManager>.Instance = new SettingsManager();
            // The run's static state outlives a scene.
            ObjectPool.DestroyAllPools();
            // Nulls every non-public static delegate field on these two types, dropping handlers
            // that objects from an earlier test subscribed and that would otherwise still fire
            // here.
            foreach (var type in new[] { typeof(GameManager), typeof(TutorialElement) })
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
                    field.SetValue(null, null);
            // Both flags are reset through reflection so a test that stopped mid-run does not
            // leave the next one in game or paused.
            typeof(GameManager).GetProperty("IsInGame").SetValue(null, false);
            typeof(GameManager).GetProperty("IsPaused").SetValue(null, false);
        }

        /// <summary>
        /// Read on each access, so it always returns the manager the constructor just installed.
        /// </summary>
        private static PlayerDataManager Player => ManagerSingleton<PlayerDataManager>.Instance;

        // ---- builders ------------------------------------------------------------------------

        private static UIScreen Screen(string name = "screen") => SceneKit.Add<UIScreen>(name).Set("_extensions", new ScreenLogicExtension[0]);

        /// <summary>
        /// Adds the extension component to the screen's object and appends it to the screen's
        /// extension list, returning it so callers can chain Set calls.
        /// </summary>
        private static T Ext<T>(UIScreen screen) where T : ScreenLogicExtension
        {
            var ext = SceneKit.Fill(screen.gameObject.AddComponent<T>());
            // Arrays cannot grow, so the list is rebuilt with the new extension last, keeping
            // extensions in the order they were added.
            screen.Set("_extensions", screen.Get<ScreenLogicExtension[]>("_extensions").Append(ext).ToArray());
            return ext;
        }

        // The core inits its screens in Awake and shows screen 0 at Start (the first frame).
        private static UICore Core(params UIScreen[] screens)
        {
            // The first screen passed becomes the default, so calling this with no screens throws
            // IndexOutOfRangeException before the core is activated.
            var core = SceneKit.Add<UICore>("core").Set("_screens", screens).Set("_defaultScreen", screens[0]).Set("_groupElements", new ScreenGroupElement[0]);
            // Activation comes after every field is set, so the core's Awake sees the complete
            // screen list.
            core.gameObject.SetActive(true);
            // One frame runs Start, so the default screen is already shown when the method returns
            // and a test can click straight away.
            EngineHost.RunFrame();
            return core;
        }

        /// <summary>
        /// Returns the same component so activation can sit inside an initializer or a Set chain.
        /// </summary>
        private static T Active<T>(T component) where T : Component
        {
            component.gameObject.SetActive(true);
            return component;
        }

        /// <summary>
        /// The object comes from CreateAsset rather than the scene, so it serves as a template that
        /// the controllers copy; the tests' FindObjectsOfType lookups count only those copies,
        /// never the template.
        /// </summary>
        private static T Prefab<T>(string name) where T : Component => SceneKit.Fill(EngineHost.CreateAsset(name).AddComponent<T>());

        /// <summary>
        /// Tests that skip this call run with no shop in the scene at all.
        /// </summary>
        private static Shop MakeShop() => Active(SceneKit.Add<Shop>("shop"));

        /// <summary>
        /// Empty name and description objects give the UI text sources to read.
        /// </summary>
        private static EquipmentInfo Item(int id, EquipmentInfo.EquipmentType kind, int cost, Currency.CurrencyType currency)
            => ScriptableObject.CreateInstance<EquipmentInfo>().Set("ID", id).Set("equipmentType", kind).Set("cost", cost).Set("type", currency)
                .Set("_name", new LanguageData()).Set("description", new LanguageData());

        // The game scene: a one-chunk track on the ground layer, the game manager, camera and doors, and the runner.
        private static RunnerCharacter RunScene()
        {
            // The asset becomes the one chunk that the world generator repeats.
            var asset = EngineHost.CreateAsset("Straight");
            // Layer 8 is the one selected by the masks 1 << 8 given to the world and the runner
            // below.
            asset.layer = 8;
            var ground = asset.AddComponent<BoxCollider>();
            // With center y = -0.5 and height 1 the box spans y from -1 to 0, so its top is the
            // runner's floor; z 10 ± 10 covers 0 to 20 and x covers -4.5 to 4.5.
            ground.center = new Vector3(0, -0.5f, 10);
            ground.size = new Vector3(9, 1, 20);
            // The end at z = 20 matches the box's far edge, so the next chunk joins flush.
            var chunk = SceneKit.Fill(asset.AddComponent<Chunk>()).Set("endLocalPosition", new Vector3(0, 0, 20));
            // The chunk lists itself as its only successor, so the track continues without end for
            // as long as a test runs.
            chunk.FrontNextChunks.Set("nextChunks", new[] { chunk });
            // 1 << 8 is 256, a mask with only the ground layer set.
            var world = SceneKit.Fill(SceneKit.Add<WorldGenerator>("World")).Set("startingChunk", chunk).Set("levelLayer", (LayerMask)(1 << 8));
            // The 0.1 s delays are why tests run 0.3 s before expecting a running runner and why
            // Die waits 0.2 s; a base cost of 5 doubled by the multiplier makes revives cost 5,
            // then 10.
            var manager = SceneKit.Fill(SceneKit.Add<GameManager>("Game")).Set("runDelay", 0.1f).Set("deathScreenDelay", 0.1f).Set("restartGameBaseCost", 5)
                .Set("restartGameCostMultiplier", 2).Set("adRestartCounter", 3).Set("accelerationDuration", 100f);
            // The pause test's three coins at this price give a run rating of 30, which beats the
            // saved 20 and shows as the record.
            manager.Get<RatingCoefficients>("ratingCoefficients").Set("coinPrice", 10);
            var cast = SceneKit.Fill(SceneKit.Add<CastCameraController>("Cast")).Set("cameraTransitions", SceneKit.Fill(ScriptableObject.CreateInstance<TransitionGroup>()));
            var doors = SceneKit.Add<DoorsOpening>("Doors");
            doors.Set("doorsAnimator", doors.gameObject.AddComponent<Animator>());
            var camera = SceneKit.Fill(SceneKit.Add<CameraController>("Camera"));
            var runner = SceneKit.Fill(SceneKit.Add<RunnerCharacter>("Runner"));
            var go = runner.gameObject;
            // z = 1 places the runner on the chunk's top face just past its start.
            go.transform.position = new Vector3(0, 0, 1);
            var animator = go.AddComponent<Animator>();
            // The skin is added and equipped before the runner is built, so the runner finds an
            // equipped skin among its skins.
            var skinInfo = Item(100, EquipmentInfo.EquipmentType.Skin, 0, Currency.CurrencyType.Coin);
            Player.EquipmentData.AddEquipment(skinInfo);
            skinInfo.Equipment.Equip(true);
            var skin = SceneKit.Fill(SceneKit.Add<Skin>("Skin", go.transform)).Set("skinData", skinInfo).Set("skinAnimator", animator);
            skin.Set("skinRenderer", skin.gameObject.AddComponent<MeshRenderer>());
            // Each part gets a reference back to the runner, and the runner gets all of them,
            // before any of them is activated.
            runner.Set("characterController", go.AddComponent<CharacterController>()).Set("attachedCollider", go.AddComponent<CapsuleCollider>())
                .Set("characterPlayerController", SceneKit.Fill(go.AddComponent<CharacterPlayerController>()).Set("character", runner))
                .Set("runnerAnimationController", SceneKit.Fill(go.AddComponent<RunnerAnimationController>()).Set("runner", runner).Set("animator", animator))
                .Set("weaponAimer", SceneKit.Fill(go.AddComponent<WeaponAimer>()).Set("baseRunner", runner))
                .Set("coinMagnet", SceneKit.Fill(go.AddComponent<RunnerCoinMagnet>()).Set("baseCharacter", runner))
                .Set("runnerEffects", SceneKit.Fill(go.AddComponent<RunnerEffects>()).Set("baseCharacter", runner))
                .Set("skins", new List<Skin> { skin }).Set("defaultNumberOfLives", 3).Set("runningSpeed", 10f).Set("groundLayerMask", (LayerMask)(1 << 8));
            // All objects are switched on together only once every reference is set, so nothing
            // enables with a field still empty.
            foreach (Component component in new Component[] { world, cast, doors, camera, runner, manager })
                component.gameObject.SetActive(true);
            return runner;
        }

        private static void Die(RunnerCharacter runner)
        {
            // Deadly damage ends the run at once, whatever lives are left.
            runner.TakeDamage(RunnerCharacter.DamageType.Deadly, true);
            // 0.2 s covers the 0.1 s deathScreenDelay set in RunScene with a frame to spare.
            EngineHost.RunFor(0.2f); // the death screen's delay
        }

        /// <summary>
        /// The id defaults to 0; the wheel's entry uses 2 to stay apart from the others.
        /// </summary>
        private static Reward Gold(int gold, int id = 0) => new Reward(null, gold, 0, null, Reward.RewardType.Gold).Set("_id", id);

        /// <summary>
        /// One level of a task: the target count and the prize paid on reaching it.
        /// </summary>
        private static TaskLevelData Level(int target, int prize) => new TaskLevelData().Set("target", target).Set("prize", prize);

        // A coin-collecting task of one level, paying gold (achievements pay diamonds).
        private static T Task<T>(int id, int target, int prize) where T : TaskInfo
            => ScriptableObject.CreateInstance<T>().Set("taskID", id).Set("taskType", TaskInfo.TaskType.CoinsCollected).Set("perLevelData", new[] { Level(target, prize) })
                .Set("_name", new LanguageData()).Set("description", new LanguageData());

        /// <summary>
        /// Invoking onClick ignores Button.interactable, so a blocked action shows up only when the
        /// handler itself refuses, as the wheel's second ad click does.
        /// </summary>
        private static void Click(Button button) => button.onClick.Invoke();

        /// <summary>
        /// The closure reads the captured count each time it is called, so it reports every
        /// invocation made after this call.
        /// </summary>
        private static Func<int> Counter(UnityEvent e)
        {
            var count = 0;
            e.AddListener(() => count++);
            return () => count;
        }

        // ---- jobs ----------------------------------------------------------------------------

        [Fact]
        public void Shop_CardsBuyEquipmentAndBoosters_AndDealsTrade()
        {
            // Traced budget: the 200 sword leaves 300 gold; three boosters at 100 leave 0 and the
            // fourth fails; the 20 skin leaves 10 diamonds; the cheap deal takes those 10 for 1000
            // gold; the dear deal then fails.
            Player.Gold = 500;
            Player.Diamonds = 30;
            var sword = Item(1, EquipmentInfo.EquipmentType.MeleeWeapon, 200, Currency.CurrencyType.Coin);
            var skin = Item(2, EquipmentInfo.EquipmentType.Skin, 20, Currency.CurrencyType.Diamond);
            // Booster id 7 is the key that BoosterCount is later read with.
            var booster = ScriptableObject.CreateInstance<CoinsBoost>().Set("ID", 7).Set("price", 100).Set("_name", new LanguageData()).Set("_description", new LanguageData());
            // Per the asserts, a deal takes its diamonds and pays its gold: 10 for 1000 here, 50
            // for 9000 for the dear one.
            var cheap = new DiamondsForGold().Set("diamonds", 10).Set("gold", 1000);
            var dear = new DiamondsForGold().Set("diamonds", 50).Set("gold", 9000);
            // This core is built before MakeShop, so its booster controller starts while no shop
            // exists.
            var noShop = Screen("noShop");
            Ext<UIShopBoostersController>(noShop);
            Core(Screen(), noShop);
            noShop.ShowSelf(); // with no shop in the scene it lists no boosters
            var shop = MakeShop();
            shop.AllInGameWeapons.Add(sword);
            shop.AllInGameSkins.Add(skin);
            shop.Get<List<Booster>>("boosters").Add(booster);
            shop.DiamondsForGoldDeals.AddRange(new[] { cheap, dear });

            // A second core for the real shop screen, built only after the shop holds its items so
            // the controllers list them on init.
            var screen = Screen();
            var filler = Ext<UIShopContentFiller>(screen).Set("_container", Prefab<ShopContainer>("card"));
            var boosters = Ext<UIShopBoostersController>(screen).Set("_container", Prefab<UIShopBoostersContainer>("boosterCard"));
            var deals = Ext<UIShopCurrencyController>(screen).Set("_containers", new[] { SceneKit.Fill(Active(SceneKit.Add<UIShopCurrencyContainer>("deal1"))), SceneKit.Fill(Active(SceneKit.Add<UIShopCurrencyContainer>("deal2"))) });
            Core(screen);

            // Single holds only if the weapons tab shows first and lists just the sword.
            var weaponCard = UnityEngine.Object.FindObjectsOfType<ShopContainer>().Single();
            Click(weaponCard.Get<Button>("_buy"));
            Assert.True(sword.HasBeenBought);
            Assert.Equal(300, Player.Gold);
            Assert.False(weaponCard.gameObject.activeSelf); // bought: no longer on sale

            // After the tab switch the only card left on show is the skin's.
            Click(filler.Get<Button>("_skinsNav"));
            Click(UnityEngine.Object.FindObjectsOfType<ShopContainer>().Single().Get<Button>("_buy"));
            Assert.True(skin.HasBeenBought);
            Assert.Equal(10, Player.Diamonds);

            var boosterBuy = UnityEngine.Object.FindObjectOfType<UIShopBoostersContainer>().Get<Button>("_buy");
            var boosterFailed = Counter(boosters.OnBoosterPurchaseFailed);
            for (int i = 0; i < 4; i++) Click(boosterBuy); // the fourth finds no gold left
            // Three boosters at 100 each use up the 300 gold left after the sword, so the fourth
            // click is the one failure.
            Assert.Equal((3, 0, 1), (Player.BoosterData.BoosterCount(7), Player.Gold, boosterFailed()));

            var containers = deals.Get<UIShopCurrencyContainer[]>("_containers");
            // Only the dear deal's container is counted, since only it should fail.
            var cantBuy = Counter(containers[1].Get<UnityEvent>("_onCantBuy"));
            Click(containers[0].Get<Button>("_button"));
            // 10 diamonds minus the deal's 10 leaves 0; 0 gold plus 1000 gives 1000.
            Assert.Equal((0, 1000), (Player.Diamonds, Player.Gold));
            Click(containers[1].Get<Button>("_button"));
            Assert.Equal(1, cantBuy());
            // The refused deal moves neither currency.
            Assert.Equal((0, 1000), (Player.Diamonds, Player.Gold));
        }
            [Fact]
        public void Inventory_SelectingPreviews_ButtonBuysAndEquips_OrFiresFailedEvent()
        {
            // The axe at 100 gold leaves 50, which the panel shows; the hammer at 50 diamonds
            // fails against 10.
            Player.Gold = 150;
            Player.Diamonds = 10;
            var preview = Active(SceneKit.Add<PreviewManager>("preview").Set("previewCamera", new GameObject("camera").AddComponent<Camera>()));
            var axePreview = Prefab<EquipmentPreview>("axePreview");
            // The template's rotating part is turned 30 degrees, so the check on the shown copy
            // proves the authored rotation survives.
            axePreview.Get<Transform>("rotationalObject").rotation = Quaternion.Euler(0, 30, 0);
            // Only the axe gets a preview object, so selecting the hammer leaves no preview in the
            // scene.
            var axe = Item(1, EquipmentInfo.EquipmentType.MeleeWeapon, 100, Currency.CurrencyType.Coin).Set("previewObject", axePreview);
            var hammer = Item(2, EquipmentInfo.EquipmentType.MeleeWeapon, 50, Currency.CurrencyType.Diamond);
            MakeShop().AllInGameWeapons.AddRange(new[] { axe, hammer });
            var screen = Screen();
            var panel = Ext<UICurrencyPanel>(screen);
            var inventory = Ext<UIInventoryController>(screen).Set("_containerPrefab", Prefab<UIInventoryContainer>("tile"));
            var goldFailed = Counter(inventory.Get<UnityEvent>("_onGoldPurchaseFailed"));
            var diamondsFailed = Counter(inventory.Get<UnityEvent>("_onDiamonsPurchaseFailed"));
            Core(screen);

            // Single also confirms the template itself is not counted among found previews.
            var shown = Assert.Single(UnityEngine.Object.FindObjectsOfType<EquipmentPreview>()); // the axe, selected first
            Assert.Equal(30f, shown.Get<Transform>("rotationalObject").rotation.eulerAngles.y, 3); // as authored
            // The gold icon marks the axe's coin price.
            Assert.True(inventory.Get<GameObject>("_goldIcon").activeSelf);
            Click(inventory.Get<Button>("_button"));
            Assert.True(axe.Equipment.IsEquipped);
            Assert.Equal("50", panel.Get<TextMeshProUGUI>("Coins").text);

            // Page 1 is the second item, the hammer.
            inventory.Get<UnityEngine.UI.Extensions.HorizontalScrollSnap>("_scrollController").ChangePage(1);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<EquipmentPreview>()); // the hammer has none
            Click(inventory.Get<Button>("_button"));
            Assert.False(hammer.HasBeenBought);
            // Only the diamonds event fires, matching the hammer's currency.
            Assert.Equal((0, 1), (goldFailed(), diamondsFailed()));
        }

        [Fact]
        public void IapPack_UnpaidPurchaseChangesNothing_CompletedOneAddsDiamondsAndShowsPopup()
        {
            var popupScreen = Screen("popup");
            var popup = Ext<UIRewardPopUp>(popupScreen);
            var core = Core(Screen("main"), popupScreen);
            // The IAP button sits on the same object as the Button that the click below goes
            // through.
            var pack = SceneKit.Add<Button>("smallPack").gameObject.AddComponent<UnityEngine.Purchasing.IAPButton>();
            Active(pack);
            Active(SceneKit.Add<IAPButtonsController>("iap").Set("SmallPack", pack));
            // One frame lets the just-activated controller finish its setup before anything is
            // clicked.
            EngineHost.RunFrame();

            // A click only starts a purchase; nothing is paid until it completes.
            Click(pack.GetComponent<Button>());
            Assert.Equal(0, Player.Diamonds);
            // The main screen, id 0, is still current.
            Assert.Equal(0, core.CurrentScreen.Id);

            // A currency payout of 100 under the name Diamonds.
            var payout = new UnityEngine.Purchasing.PayoutDefinition(UnityEngine.Purchasing.PayoutType.Currency, "Diamonds", 100);
            pack.CompletePurchaseForTest(new UnityEngine.Purchasing.Product(new UnityEngine.Purchasing.ProductDefinition("small", payout)));
            Assert.Equal(100, Player.Diamonds);
            // Completing the purchase moves the core onto the popup screen.
            Assert.Same(popupScreen, core.CurrentScreen);
            Assert.Equal("x 100", popup.Get<TextMeshProUGUI>("_diamondsText").text);

            // The Christmas bundle pays the Santa skin and hides the winter-event tile, for good.
            ManagerSingleton<UIDataManager>.Instance = new UIDataManager();
            var tiles = Screen("tiles");
            // This extension keeps a random parent; the second one below has none, which is the
            // case the tile's move checks.
            var winter = Ext<UIWinterEvent>(tiles).Set("_randomParent", new GameObject("hidden").transform);
            Transform menu = new GameObject("menu").transform, tile = new GameObject("tile").transform;
            // Builds menu > list > row > tile, so three levels up from the tile is the menu.
            tile.SetParent(new GameObject("row").transform);
            tile.parent.SetParent(new GameObject("list").transform);
            tile.parent.parent.SetParent(menu);
            Ext<UIWinterEvent>(tiles).Set("_winterEvent", tile.gameObject).Set("_randomParent", null);
            Core(tiles);
            var santa = Item(9, EquipmentInfo.EquipmentType.Skin, 500, Currency.CurrencyType.Coin);
            Player.EquipmentData.AddEquipment(santa);
            var bundle = Active(SceneKit.Add<Button>("xmas")).gameObject.AddComponent<UnityEngine.Purchasing.IAPButton>();
            // The controller gets the bundle's button and the Santa item it pays.
            Active(SceneKit.Add<IAPButtonsController>("xmasIap").Set("ChristmassHuge2018", bundle).Set("Santa", santa));
            bundle.CompletePurchaseForTest(new UnityEngine.Purchasing.Product(new UnityEngine.Purchasing.ProductDefinition("xmas",
                new UnityEngine.Purchasing.PayoutDefinition(UnityEngine.Purchasing.PayoutType.Item, "", 1, "Santa"))));
            Assert.True(santa.HasBeenBought);
            Assert.Equal(Vector3.zero, winter.Get<GameObject>("_winterEvent").transform.localScale);
            Assert.Same(menu, tile.parent); // with no random parent, the tile moves three levels up
            // Only the tile moves; the tiles screen stays at the root.
            Assert.Null(tiles.transform.parent);
            Assert.True(ManagerSingleton<UIDataManager>.Instance.WinterEventBought); // UIDataManager saves it
        }

        [Fact]
        public void FortuneWheel_AdSpinPays_DiamondSpinTakesPrice_AdWaitsForTimer()
        {
            // 100 diamonds: the diamond spin at 30 leaves 70, and its roll adds 50 gold to the ad
            // spin's 50.
            Player.Diamonds = 100;
            var shop = MakeShop();
            // A single entry with probability 1, so every roll pays exactly 50 gold.
            var entries = new List<Synovik.Meta.RewardEntry> { new Synovik.Meta.RewardEntry().Set("reward", Gold(50, 2)).Set("probability", 1f) };
            shop.Lottery.Set("rewards", new List<Synovik.Meta.RangeRewardEntry> { new Synovik.Meta.RangeRewardEntry().Set("rewardEntries", entries).Set("maxSpin", 100) })
                .Set("cleanRewardCounTypes", new List<Reward.RewardType>()).Set("diamondRollPrice", 30);
            var screen = Screen();
            // Spin-up and slow-down take 0.2 s together, so each 0.5 s wait lets a spin finish;
            // the wheel gets six highlighters.
            var wheel = Ext<FortuneWheel>(screen).Set("_accelerationTime", 0.1f).Set("_decelerationTime", 0.1f)
                .Set("_highlighters", Enumerable.Range(0, 6).Select(i => new GameObject("highlight")).ToArray()).Set("_tryUrLuck", new LanguageData());
            var adButton = SceneKit.Add<Button>("adSpin");
            Active(adButton.gameObject.AddComponent<LotteryAdverb>().Set("_wheel", wheel));
            // The ad button is also the wheel's spin button, so the wheel's own state, such as
            // interactable, applies to it.
            wheel.Set("_spinButton", adButton);
            Core(screen);

            Click(adButton);
            EngineHost.RunFor(0.5f);
            Assert.Equal(50, Player.Gold);
            Assert.Equal(1, ManagerSingleton<StatisticsDataManager>.Instance.AdsWatched);
            Assert.False(adButton.interactable);
            // After an ad spin the header shows an hh:mm:ss countdown whose hours read 03 or 04.
            Assert.Matches(@"^0[34]:\d\d:\d\d$", wheel.Get<TextMeshProUGUI>("_header").text); // the countdown

            Click(adButton); // the timer runs: no roll
            EngineHost.RunFor(0.5f);
            // The ad handler itself refuses while the timer runs, as the gold stays at 50.
            Assert.Equal(50, Player.Gold);

            Click(wheel.Get<Button>("_crystalsSpin"));
            EngineHost.RunFor(0.5f);
            Assert.Equal((70, 100), (Player.Diamonds, Player.Gold));
        }

        [Fact]
        public void FreeRewards_AdOnCurrentBoxPaysIt_AndMovesToTheNext()
        {
            var shop = MakeShop();
            // Three box rewards of 10, 20 and 30 gold, taken in order as the level advances.
            shop.AdReward.Set("rewards", new[] { Gold(10), Gold(20), Gold(30) });
            var popupScreen = Screen("popup");
            var popup = Ext<UIRewardPopUp>(popupScreen);
            var screen = Screen();
            // Each box sits on its own Button, clicked through that Button's onClick.
            var boxes = Enumerable.Range(0, 3).Select(i => SceneKit.Fill(SceneKit.Add<Button>("box").gameObject.AddComponent<UIFreeRewardBox>())).ToArray();
            foreach (var box in boxes) Active(box);
            Ext<UILogic.FreeReward.UIFreeRewardController>(screen).Set("_boxes", boxes).Set("_translations", new LanguageData());
            var core = Core(screen, popupScreen);

            Click(boxes[0].GetComponent<Button>());
            Assert.Equal(10, Player.Gold);
            Assert.Equal(1, shop.AdReward.CurrentRewardLevel);
            Assert.Same(popupScreen, core.CurrentScreen);
            Assert.Equal("x 10", popup.Get<TextMeshProUGUI>("_goldText").text);
            // The fade marks the first box as received; the next box stays clear.
            Assert.True(boxes[0].Get<GameObject>("_fade").activeSelf);
            Assert.False(boxes[1].Get<GameObject>("_fade").activeSelf);

            Click(boxes[0].GetComponent<Button>()); // already received
            // Clicking a received box pays nothing again.
            Assert.Equal(10, Player.Gold);
            Click(boxes[1].GetComponent<Button>());
            // The second box adds 20 to the 10 already paid.
            Assert.Equal(30, Player.Gold);
        }

        [Fact]
        public void DailyReward_PaysTodaysRewardOnce_OnlyWithTheDaysPiecesCollected()
        {
            var shop = MakeShop();
            // Rewards of 100 and 200 gold; two prize pieces are needed per day.
            shop.DailyRewards.Set("dailyRewards", new List<Reward> { Gold(100), Gold(200) }).Set("dailyPrizeAmount", 2);
            var screen = Screen();
            var days = Enumerable.Range(0, 2).Select(i => Active(SceneKit.Fill(SceneKit.Add<DefaultNamespace.DailyReward.DayliRewardContainer>("day")))).ToArray();
            var daily = Ext<DefaultNamespace.DailyReward.DailyRewardController>(screen).Set("_containers", days);
            Core(screen);

            Click(days[0].Get<Button>("_collect"));
            // Zero pieces are below the two required, so nothing is paid.
            Assert.Equal(0, Player.Gold); // no pieces yet
            shop.DailyRewards.RegisterDailyPrize();
            // The second registration reaches dailyPrizeAmount of 2.
            shop.DailyRewards.RegisterDailyPrize();
            // Day index 1 is not today, so it pays nothing even with the pieces collected.
            Click(days[1].Get<Button>("_collect")); // not today
            Click(days[0].Get<Button>("_collect"));
            Click(days[0].Get<Button>("_collect"));
            // Two clicks on today's box pay its 100 gold once.
            Assert.Equal(100, Player.Gold);
        }

        [Fact]
        public void StartButton_OpensPlayModeAndStartsTheRun_OrTheTutorialBeforeItIsPassed()
        {
            // With the tutorial passed, the start button opens play mode rather than the tutorial.
            Player.TutorialPassed = true;
            var runner = RunScene();
            UIScreen main = Screen("main"), playmode = Screen("playmode"), tutorial = Screen("tutorial");
            var starter = Ext<UIGameStarter>(main).Set("_playmode", playmode).Set("_tutorial", tutorial);
            var core = Core(main, playmode, tutorial);

            Click(starter.Get<Button>("_startButton"));
            Assert.Same(playmode, core.CurrentScreen);
            // 0.3 s is past the 0.1 s runDelay, so the runner is moving.
            EngineHost.RunFor(0.3f);
            Assert.True(runner.IsRunning);

            GameManager.StopGame();
            // Clears the core's screen history, so the next click starts again from the main
            // screen.
            core.ResetStack();
            Player.TutorialPassed = false;
            Click(starter.Get<Button>("_startButton"));
            Assert.Same(tutorial, core.CurrentScreen);
            // The tutorial route still puts the game in play.
            Assert.True(GameManager.IsInGame);
        }

        [Fact]
        public void PauseStopsTime_DefeatOffersRevives_ItsCountdownEndsInResultsWithRecordAndDoubleUp()
        {
            // A saved rating of 20 is what the run's 30 beats to become a record.
            Player.TutorialPassed = true;
            Player.Rating = 20;
            // 5 diamonds pay exactly one revive at the base cost of 5; the second would need 10.
            Player.Diamonds = 5; // one revive
            var runner = RunScene();
            var main = Screen("main");
            Core(main);
            // The results sit on a core of their own, beside the main menu's and the play mode's.
            UIScreen empty = Screen("empty"), results = Screen("results"), record = Screen("record");
            var indicator = Ext<UILogic.Rewards.RewardIdicator>(results);
            var high = Ext<UILogic.Rewards.HighScoreIndicator>(record).Set("_idicator", indicator);
            // Indicator and record screen reference each other, and the double-up button below
            // points at the indicator.
            indicator.Set("_hs", high);
            indicator.Get<Button>("_doubleUp").gameObject.AddComponent<UILogic.Rewards.UIRewardDoubleUpBtn>().Set("_controller", indicator);
            var resultsCore = Core(empty, results, record);
            // The defeat screen is active and has a canvas before its core starts.
            UIScreen game = Screen("game"), pause = Screen("pause"), defeat = Active(Screen("defeat").Set("_screenCanvas", new GameObject("canvas").AddComponent<Canvas>()));
            var caller = Ext<Synovik.UI.UILogic.UIPMRewardCaller>(game).Set("_indicator", indicator);
            var pauseButton = Ext<Synovik.UI.UILogic.UIPlayModePauseButton>(game).Set("_defeatScreen", defeat)
                .Set("_transition", new UITransitionEntry(Active(SceneKit.Add<Button>("pause"))).Set("_destination", pause));
            Ext<UIPlayModePauseNav>(pause).Set("_mainScreen", main).Set("_rewardCaller", caller);
            // A countdown of about a second: per the asserts, it has not ended 0.7 s after the
            // third death but has by 1.5 s.
            var box = Ext<Synovik.UI.UILogic.UIDefeatBoxController>(defeat).Set("_time", 1f).Set("_steps", 4).Set("_main", main).Set("_rewardCaller", caller);
            box.Get<Button>("_adRestart").gameObject.AddComponent<Synovik.UI.UILogic.UIRebornForAdButton>().Set("_controller", box);
            var playCore = Core(game, pause, defeat);
            GameManager.StartGame();
            EngineHost.RunFor(0.3f);
            // Three coins and one diamond are the run's earnings that the results later show and
            // double.
            for (int i = 0; i < 3; i++) GameManager.GameStatistics.CoinCollected();
            GameManager.GameStatistics.DiamondCollected();

            Click(pauseButton.Get<UITransitionEntry>("_transition").Button);
            Assert.Same(pause, playCore.CurrentScreen);
            // Pausing sets the time scale to 0, and going back restores it to 1.
            Assert.Equal(0f, Time.timeScale);
            playCore.Back();
            Assert.Equal(1f, Time.timeScale);

            Die(runner);
            Assert.Same(defeat, playCore.CurrentScreen);
            // 5 diamonds meet the 5 cost, so the paid revive is on offer.
            Assert.True(box.Get<Button>("_restart").interactable);
            // The ad revive costs no diamonds and returns the game screen unpaused.
            Click(box.Get<Button>("_adRestart"));
            Assert.Same(game, playCore.CurrentScreen);
            Assert.False(GameManager.IsPaused);
            EngineHost.RunFor(0.1f); // running again

            Die(runner);
            // The ad revive is used up after one use in a run.
            Assert.False(box.Get<Button>("_adRestart").interactable); // once a run
            Click(box.Get<Button>("_restart"));
            // The paid revive takes all 5 diamonds.
            Assert.Equal(0, Player.Diamonds);
            Assert.Same(game, playCore.CurrentScreen);
            EngineHost.RunFor(0.1f);

            Die(runner);
            Assert.Same(defeat, playCore.CurrentScreen);
            // 0 diamonds are below the doubled cost of 10.
            Assert.False(box.Get<Button>("_restart").interactable); // the next revive costs 10
            EngineHost.RunFor(0.7f);
            // Only the latest countdown is still running, so the two earlier defeats do not end
            // the run early.
            Assert.Same(defeat, playCore.CurrentScreen); // the earlier boxes' countdowns were stopped
            EngineHost.RunFor(0.8f); // this one's second ends
            // The countdown's end brings up the results core, on the record screen because 30
            // beats 20.
            Assert.Same(record, resultsCore.CurrentScreen);
            Assert.Equal("30", high.Get<TextMeshProUGUI>("_amount").text);
            // The run paid 3 coins and 1 diamond, and its rating of 30 replaced 20.
            Assert.Equal((3, 1, 30), (Player.Gold, Player.Diamonds, Player.Rating));
            // Back from the record screen lands on the results screen underneath.
            resultsCore.Back();
            Assert.Equal("x 3", indicator.Get<TextMeshProUGUI>("_goldText").text);
            Assert.Equal("x 1", indicator.Get<UILogic.Rewards.RewardIndicatorEntry>("_diamonds").Text.text);
            Click(indicator.Get<Button>("_doubleUp"));
            // Doubling pays the run's earnings again: 3 + 3 gold and 1 + 1 diamond.
            Assert.Equal((6, 2), (Player.Gold, Player.Diamonds));
            Assert.Equal("x 6", indicator.Get<TextMeshProUGUI>("_goldText").text);
        }

        [Fact]
        public void ScreensAndAudioOfAReplacedScene_LeaveNoHandlersOnEventsThatOutliveIt()
        {
            RunScene();
            // Held now so its instance event can be checked after the scene is replaced.
            var statistics = GameManager.GameStatistics;
            var play = Active(Screen("play"));
            // Every component whose handlers must be gone afterwards, starting with four
            // extensions on the play screen.
            var owners = new List<Component> { Ext<UILogic.Tutorial.UITutorialHelper>(play), Ext<Synovik.UI.UILogic.PMBonusIndicator>(play),
                Ext<Synovik.UI.UILogic.UIDefeatBoxController>(play), Ext<Synovik.UI.UILogic.UIPLNotificationsController>(play) };
            var music = SceneKit.Add<UIBackgroundAudioController>("music");
            var clicks = SceneKit.Fill(SceneKit.Add<Synovik.UI.UIAudioController>("clicks"));
            foreach (var audio in new Component[] { music, clicks })
                owners.Add(Active(audio.Set("_source", audio.gameObject.AddComponent<AudioSource>())));
            Core(Screen(), play);

            // Loading a scene destroys these objects, and the frame after lets that finish.
            UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
            EngineHost.RunFrame();
            // Pairs of owner and field name: a Type for a static event, an object for an instance
            // one.
            var events = new object[] { typeof(GameManager), "PlayerDied", typeof(GameManager), "GameStopPressed", typeof(TutorialElement), "TutorialElementEntered",
                typeof(TutorialElement), "TutorialElementFinished", typeof(TutorialElement), "TutorialEnded", typeof(Achievement), "AchievementCompleted",
                statistics, "RateChanged", ManagerSingleton<SettingsManager>.Instance, "VolumeSettingsChanged" };
            for (int i = 0; i < events.Length; i += 2)
            {
                // A Type stands for itself; any other object is looked up through its runtime
                // type.
                var owner = events[i] as Type ?? events[i].GetType();
                // Both static and instance flags are passed, so one lookup serves both kinds;
                // GetValue gets null for the static ones.
                var handlers = (Delegate)owner.GetField((string)events[i + 1], BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .GetValue(events[i] is Type ? null : events[i]);
                // A null field, meaning no subscribers, becomes an empty list, which passes; a
                // failure means a handler still targets one of the destroyed owners.
                Assert.DoesNotContain(handlers?.GetInvocationList() ?? new Delegate[0], handler => owners.Any(o => ReferenceEquals(o, handler.Target)));
            }
        }

        [Fact]
        public void TasksAchievementsAndEvents_ListTheirEntries_CollectPaysAReachedLevel_AndTheEventPrizeIsShown()
        {
            // Day task targets are 5 coins for 10 gold and 100 coins for 50 gold; the event task
            // pays 20 for 5.
            var coinTask = Task<DayTaskInfo>(1, 5, 10);
            var eventTask = Task<DayTaskInfo>(2, 5, 20).Set("isEventTask", true).Set("eventID", 1);
            // The achievement's levels are 5 coins for 3 diamonds and 50 for 30.
            var achievement = Task<AchievementInfo>(3, 5, 3).Set("perLevelData", new[] { Level(5, 3), Level(50, 30) });
            // The entity manager is initialized before the tasks manager is made, the order these
            // two setup steps run in here.
            Active(SceneKit.Add<MetaEntityManager>("meta").Set("achievements", new List<AchievementInfo> { achievement })
                .Set("dayTasks", new List<DayTaskInfo> { coinTask, Task<DayTaskInfo>(4, 100, 50), eventTask })
                .Set("equipments", new List<EquipmentInfo>()).Set("boosters", new List<Booster>())).Initialize();
            ManagerSingleton<TasksDataManager>.Instance = new TasksDataManager();
            UIScreen tasks = Screen("tasks"), achievements = Screen("achievements"), events = Screen("events"), results = Screen("results");
            var taskList = Ext<UITasksController>(tasks).Set("_container", Prefab<UITaskContainer>("task"));
            var achievementList = Ext<UIAchievementsController>(achievements).Set("_container", Prefab<UIAchievementsContainer>("achievement"));
            var eventList = Ext<UILogic.Events.UIEventsController>(events).Set("_container", Prefab<UILogic.Events.UIEventsContainer>("event"));
            var indicator = Ext<UILogic.Rewards.RewardIdicator>(results);
            var eventPrize = Ext<UILogic.Events.UIEventRewardController>(events).Set("_reward", Gold(300)).Set("_rewardIdicator", indicator);
            var core = Core(tasks, achievements, events, results);
            // 5 coins reach the coin task, the event task and the achievement's first level, but
            // not the 100-coin task.
            ManagerSingleton<StatisticsDataManager>.Instance.CoinsCollected = 5;

            var taskRows = taskList.Get<List<UITaskContainer>>("_containers");
            // Three day tasks but two rows: the event task goes to the events list instead.
            Assert.Equal(2, taskRows.Count);
            Click(taskRows.Single(row => row.Get<DayTask>("_dayTask").DayTaskData == coinTask).Get<Button>("_collectReward"));
            Assert.Equal(10, Player.Gold);

            achievements.ShowSelf();
            var achievementRow = achievementList.Get<List<UIAchievementsContainer>>("_containers").Single();
            Click(achievementRow.Get<Button>("_collectReward"));
            // The second level needs 50 coins, so the second click pays nothing.
            Click(achievementRow.Get<Button>("_collectReward")); // the next level is not reached
            Assert.Equal(3, Player.Diamonds);

            events.ShowSelf();
            Click(eventList.Get<List<UILogic.Events.UIEventsContainer>>("_containers").Single().Get<Button>("_collectReward"));
            // The event task's 20 adds to the 10 already paid.
            Assert.Equal(30, Player.Gold);
            Click(eventPrize.Get<Button>("_collect"));
            Click(eventPrize.Get<Button>("_collect")); // once an event
            // The 300 event prize is paid once: 30 + 300.
            Assert.Equal(330, Player.Gold);
            // Paying the prize moves the core to the results screen, whose indicator shows the
            // amount.
            Assert.Same(results, core.CurrentScreen);
            Assert.Equal("x 300", indicator.Get<TextMeshProUGUI>("_goldText").text);
        }

        [Fact]
        public void Notifications_AchievementPopUpsQueuedWhileHiddenShowInTurn_HintShowsById_WaitingScreenTimesOut()
        {
            // The static handler list is cleared directly, on top of the constructor's reset.
            Achievement.AchievementCompleted = null;
            // The same text in both languages, so the checks hold whichever language is set.
            LanguageData Text(string text) => new LanguageData().Set("RussianText", text).Set("EnglishText", text);
            // Ids 0 to 2 with targets 5, 10 and 15; each description ends in $n, which the message
            // shows filled with the target, as with 10 for Second.
            var achievements = new[] { "First", "Second", "Third" }.Select((name, i) => Task<AchievementInfo>(i, 5 * (i + 1), 1).Set("description", Text(name + " $n"))).ToList();
            Active(SceneKit.Add<MetaEntityManager>("meta").Set("achievements", achievements).Set("dayTasks", new List<DayTaskInfo>())
                .Set("equipments", new List<EquipmentInfo>()).Set("boosters", new List<Booster>())).Initialize();
            ManagerSingleton<TasksDataManager>.Instance = new TasksDataManager();
            var statistics = ManagerSingleton<StatisticsDataManager>.Instance;
            UIScreen main = Screen("main"), play = Screen("playmode"), hintScreen = Screen("hint"), waitScreen = Screen("wait");
            // Each popup stays up for 1 s.
            var prefab = Prefab<Synovik.UI.UILogic.UIPLNotificationContainer>("popup").Set("_duration", 1f);
            prefab.Set("_anim", prefab.gameObject.AddComponent<Animator>());
            var notifications = Ext<Synovik.UI.UILogic.UIPLNotificationsController>(play).Set("_container", prefab);
            // Entry 0 is blank; entry 1 is the one that Show(1) opens.
            var entries = new[] { new UILogic.HintPopUps.UIHintEntry(), new UILogic.HintPopUps.UIHintEntry().Set("_header", Text("Shop")).Set("_message", Text("Buy a sword"))
                .Set("_isHasButton", true).Set("_buttonText", Text("Go")).Set("_onButtonClick", new UnityEvent()) };
            // The single-instance flag is what lets the test reach this controller through its
            // static Instance.
            var hint = Ext<UILogic.HintPopUps.UIHintPopUpController>(hintScreen).Set("_entries", entries).Set("_isSingleTone", true);
            // The waiting screen times out after 2 s.
            var waiting = Ext<UILogic.WaitPlease.UIWaitingScreen>(waitScreen).Set("_defaultTimeOut", 2f);
            var core = Core(main, play, hintScreen, waitScreen);

            // 10 coins reach both First at 5 and Second at 10 while their popup screen is hidden,
            // so both are queued.
            statistics.CoinsCollected = 10; // two reached while the play mode is hidden
            play.ShowSelf();
            var popup = notifications.Get<Synovik.UI.UILogic.UIPLNotificationContainer>("_containerGO");
            Assert.Equal("Second <color=#fff663>10</color>", popup.Get<TextMeshProUGUI>("_message").text); // the newest first
            // 2.1 s covers 1 s shown plus 1 s hiding, after which the next queued popup takes the
            // container.
            EngineHost.RunFor(2.1f); // shown 1 s, freed 1 s after it starts hiding
            Assert.StartsWith("First", popup.Get<TextMeshProUGUI>("_message").text);
            main.ShowSelf();
            // 15 coins reach Third while the main screen is showing, and the popup waits for play
            // mode.
            statistics.CoinsCollected = 15;
            play.ShowSelf();
            Assert.True(popup.gameObject.activeSelf);
            Assert.StartsWith("Third", popup.Get<TextMeshProUGUI>("_message").text);

            UILogic.HintPopUps.UIHintPopUpController.Instance.Show(1);
            Assert.Same(hintScreen, core.CurrentScreen);
            Assert.Equal(("Shop", "Buy a sword", "Go"), (hint.Get<TextMeshProUGUI>("_header").text, hint.Get<TextMeshProUGUI>("_message").text, hint.Get<TextMeshProUGUI>("_buttonText").text));
            var clicks = Counter(entries[1].OnButtonClick);
            Click(hint.Get<Button>("_button"));
            // The hint's button invokes the entry's own event once.
            Assert.Equal(1, clicks());

            var timeOuts = Counter(waiting.Get<UnityEvent>("OnTimeOut"));
            waiting.ShowDefault();
            // With the time scale at 0, a time-out that still fires shows it counts real time.
            Time.timeScale = 0f; // the time-out runs on real time
            EngineHost.RunFor(1.9f);
            Assert.Same(waitScreen, core.CurrentScreen);
            EngineHost.RunFor(0.2f);
            // At 2.1 s the 2 s time-out has passed and the core returns to the main screen.
            Assert.Same(main, core.CurrentScreen);
            Assert.Equal(1, timeOuts());
            waiting.ShowDefault();
            EngineHost.RunFor(1f);
            waiting.ShowDefault(); // shown again: the time-out counts from here
            // 2.5 s after the first show but only 1.5 s after the second, so no new time-out yet.
            EngineHost.RunFor(1.5f);
            Assert.Same(waitScreen, core.CurrentScreen);
            Assert.Equal(1, timeOuts());
        }

        [Fact]
        public void Results_WithNothingEarnedAndNoRecord_GoBackToTheDefaultScreen()
        {
            UIScreen empty = Screen("empty"), results = Screen("results");
            var indicator = Ext<UILogic.Rewards.RewardIdicator>(results);
            var core = Core(empty, results);

            // Zero gold and zero diamonds leave nothing to show, and no record is set.
            indicator.RegisterReward(0, 0);
            results.ShowSelf();
            Assert.Same(empty, core.CurrentScreen);
        }

        [Fact]
        public void Audio_EffectsAndRunMusicPlayOnTheirMixerGroups_AndTheVolumeSettingsReachTheMixer()
        {
            var settings = ManagerSingleton<SettingsManager>.Instance;
            // Set before the audio manager exists, so the manager applies it when it starts.
            settings.SoundVolume = 0.5f;
            var mixer = new UnityEngine.Audio.AudioMixer();
            UnityEngine.Audio.AudioMixerGroup musicGroup = new UnityEngine.Audio.AudioMixerGroup(), effectsGroup = new UnityEngine.Audio.AudioMixerGroup();
            var prefab = Prefab<Synovik.Audio.AudioObject>("sound");
            prefab.Set("audioSource", prefab.gameObject.AddComponent<AudioSource>());
            Active(SceneKit.Add<Synovik.Audio.AudioManager>("audio").Set("audioObjectPrefab", prefab).Set("masterMixer", mixer).Set("musicGroup", musicGroup)
                .Set("soundsGroup", effectsGroup).Set("musicVolumeName", "Music").Set("soundVolumeName", "Sounds"));
            // The mixer's parameter table is read by reflection to see the volumes it was given.
            var volumes = mixer.Get<Dictionary<string, float>>("parameters");
            // -6.02 equals 20 · log10(0.5) in decibels; the music, left at its default, reads 0.
            Assert.Equal((-6.02f, 0f), ((float)Math.Round(volumes["Sounds"], 2), volumes["Music"]));
            settings.MusicVolume = 0.04f; // under 0.05: silent
            Assert.Equal(-80f, volumes["Music"]);

            // The clip lasts 0.5 s, so 0.6 s later it has ended.
            Active(SceneKit.Add<UISoundLinker>("linker")).PlaySound(new AudioClip("click", 0.5f));
            var effect = UnityEngine.Object.FindObjectOfType<Synovik.Audio.AudioObject>();
            Assert.Same(effectsGroup, effect.AudioSource.outputAudioMixerGroup);
            Assert.True(effect.AudioSource.isPlaying);
            EngineHost.RunFor(0.6f);
            // Per this check, the effect's object is switched off once its clip ends.
            Assert.False(effect.gameObject.activeSelf); // back in its pool when the clip ends

            Player.TutorialPassed = true;
            RunScene();
            Active(SceneKit.Add<Synovik.Audio.MusicController>("music").Set("runMusic", new AudioClip("run", 1f)));
            // One frame lets the music controller set up before the game starts.
            EngineHost.RunFrame();
            GameManager.StartGame();
            var music = UnityEngine.Object.FindObjectOfType<Synovik.Audio.AudioObject>();
            Assert.Equal(("run", true), (music.AudioSource.clip.name, music.AudioSource.loop));
            Assert.Same(musicGroup, music.AudioSource.outputAudioMixerGroup);
            // 1.5 s is longer than the 1 s clip, so the loop flag keeps it playing.
            EngineHost.RunFor(1.5f);
            Assert.True(music.AudioSource.isPlaying); // it loops until the game stops
            GameManager.StopGame();
            Assert.False(music.AudioSource.isPlaying);

            // A destroyed controller plays no more.
            UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<Synovik.Audio.MusicController>().gameObject);
            // Destroy takes effect at the end of the frame, so the frame must run before the game
            // restarts.
            EngineHost.RunFrame();
            GameManager.StartGame();
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Synovik.Audio.AudioObject>(), sound => sound.AudioSource.isPlaying);
        }

        [Fact]
        public void Settings_SlidersSetSavedVolumes_LanguageButtonsSwitchTexts_QualitySliderSetsLevel()
        {
            var settings = ManagerSingleton<SettingsManager>.Instance;
            // 0.7 is the saved effects volume that opening the settings must keep.
            settings.SoundVolume = 0.7f;
            var screen = Screen();
            var volume = Ext<UIVolumeControl>(screen);
            var language = Ext<UILanguageSetup>(screen);
            var quality = SceneKit.Fill(SceneKit.Add<UIQualitySettings>("quality"));
            // The slider's maximum is set before activation, so the quality control starts with it
            // in place.
            quality.Get<Slider>("_slider").maxValue = 5;
            Active(quality);
            var label = SceneKit.Add<TextMeshProUGUI>("label");
            // Russian and English texts for one label, so each language button shows a different
            // result.
            Active(label.gameObject.AddComponent<LanguageComponentTMP>().Set("Translations", new LanguageData().Set("RussianText", "Привет").Set("EnglishText", "Hello")));
            Core(screen);

            Assert.Equal(0.7f, settings.SoundVolume); // opening settings keeps the saved effects volume
            volume.Get<Slider>("_fxSoundSlider").value = 0.3f;
            volume.Get<Slider>("_musicSlider").value = 0.2f;
            // Each slider writes its own volume straight to the settings.
            Assert.Equal((0.2f, 0.3f), (settings.MusicVolume, settings.SoundVolume));

            Click(language.Get<Button>("_english"));
            Assert.Equal("Hello", label.text);
            Click(language.Get<Button>("_russian"));
            Assert.Equal("Привет", label.text);
            // The Russian indicator turns on with the Russian text.
            Assert.True(language.Get<GameObject>("_russianIndicator").activeSelf);

            quality.Get<Slider>("_slider").value = 3;
            // The slider value is used directly as the quality level index.
            Assert.Equal(3, QualitySettings.GetQualityLevel());
        }
    }
}
