/*
 * Builds a runner scene in code on EngineHost, which steps frames and feeds touches, and drives
 * whole runs through GameManager. The constructor clears the game's static state that outlives a
 * scene and installs fresh player and statistics managers, so tests share nothing. BuildScene
 * creates chunk, coin, rotator and runner prefabs and scene components, fills their serialized
 * fields by name, activates them with GameManager last, and runs one frame so the starting chunk
 * is spawned. The helpers Run, Swipe, Tap and Die advance simulated time and input. Tests then
 * assert positions, lives, counters and events, with times and distances derived from a
 * 10-unit-per-second runner on 20-unit chunks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GALMEZA.CameraCast;
using GALMEZA.ObjectPooling;
using Synovik.Core;
using Synovik.Core.Camera;
using Synovik.Core.Character;
using Synovik.Core.Character.Boosters;
using Synovik.Core.Character.Weapons;
using Synovik.Core.Props;
using Synovik.Core.Props.Enemies;
using Synovik.Core.Props.Obstacles;
using Synovik.Core.World;
using Synovik.Meta.Data;
using Synovik.Meta.Equipment;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Game.Tests
{
    // The run (issue 4): a game scene built in code. Chunks are 20 long along +z, one ground box each
    // on the ground layer; the runner starts at z = 1 on the middle lane and runs at 10 a second.
    public class RunTests : EngineTest
    {
        /// <summary>
        /// Chunk ground colliders, the world's levelLayer and the runner's groundLayerMask all use
        /// this layer, so the three must stay equal for the runner to find ground.
        /// </summary>
        private const int GroundLayer = 8;
        private const float Length = 20f;

        private GameManager manager;
        private WorldGenerator world;
        private RunnerCharacter runner;
        private PixelSword sword;
        /// <summary>
        /// Tutorial already passed, so a scene starts on the starting chunk; tutorial tests clear
        /// this flag before building.
        /// </summary>
        private readonly PlayerDataManager player = new PlayerDataManager { TutorialPassed = true };
        private readonly StatisticsDataManager statistics = new StatisticsDataManager();

        public RunTests()
        {
            // Static state of the game that outlives a scene: pools, static events and flags, managers.
            ObjectPool.DestroyAllPools();
            // Every non-public static delegate field on these types is nulled, which drops
            // handlers that objects from earlier tests left on static events.
            foreach (Type type in new[] { typeof(GameManager), typeof(TouchDetector), typeof(TutorialElement), typeof(TutorialManager) })
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic)
                             .Where(field => typeof(Delegate).IsAssignableFrom(field.FieldType)))
                {
                    field.SetValue(null, null);
                }
            }
            foreach (string flag in new[] { "IsInGame", "IsPaused" })
            {
                // Both flags are static properties of GameManager, reset through reflection to
                // false.
                typeof(GameManager).GetProperty(flag).SetValue(null, false);
            }
            GameManager.LastDamagingObstacle = null;
            // These instances replace whatever singletons exist, so the tests can read and set the
            // same objects the game uses.
            ManagerSingleton<PlayerDataManager>.Instance = player;
            ManagerSingleton<StatisticsDataManager>.Instance = statistics;
        }

        // ---------------------------------------------------------------- jobs

        [Fact]
        public void StartGameRunsTheRunnerAlongSpawnedChunksAndPoolsPassedOnes()
        {
            Chunk straight = MakeChunk("Straight");
            BuildScene(straight);
            // Kept so the test can later check whether this chunk was pooled or reused.
            Chunk first = GameManager.GeneratedChunks[0];

            GameManager.StartGame();
            EngineHost.RunFor(0.05f);
            // Still in the 0.1-second run delay.
            Assert.False(runner.IsRunning); // runDelay 0.1
            EngineHost.RunFor(7f);

            Assert.True(runner.IsRunning);
            // From z 1 at 10 a second for about 7 seconds, allowing for the start delay.
            Assert.InRange(runner.transform.position.z, 65f, 72f);
            Assert.Equal(0.08f, runner.transform.position.y, 3); // the controller's skin width above the ground
            Assert.True(runner.IsGrounded);
            // With removal at 40 behind and generation up to 30 ahead, the chunk at the origin
            // must have been replaced.
            Assert.True(GameManager.GeneratedChunks[0].StartGlobalPosition.z > 0); // the first chunk is gone
            Assert.True(GameManager.GeneratedChunks.Last().StartGlobalPosition.z > runner.transform.position.z);
            Assert.True(!first.gameObject.activeSelf || first.StartGlobalPosition.z > 60); // back in its pool, or reused ahead
            Assert.Same(runner.CurrentChunk, GameManager.GeneratedChunks.First(chunk =>
                chunk.StartGlobalPosition.z <= runner.transform.position.z && chunk.EndGlobalPosition.z > runner.transform.position.z));
        }

        [Fact]
        public void SwipesChangeLaneJumpAndSlide()
        {
            BuildScene(MakeChunk("Straight"));
            Run(0.3f);

            // Mid-swipe processing drops a short move, as a release does.
            UnityEngine.Object.FindObjectOfType<TouchDetector>().Set("processMidSwipe", true);
            foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended })
            {
                // The Moved touch is 20 px from the start, below the 50 px minimum, so no lane
                // change results.
                EngineHost.SetTouches(new Touch { fingerId = 0, phase = phase, position = new Vector2(phase == TouchPhase.Began ? 500 : 520, 505) });
                EngineHost.RunFrame();
            }
            EngineHost.SetTouches();
            Assert.Equal(0, runner.CurrentTrack);

            // A 300 px rightward swipe moves to track 1, which sits at x = 2.5 on the default lane
            // width.
            Swipe(new Vector2(300, 0));
            EngineHost.RunFor(0.5f);
            Assert.Equal(1, runner.CurrentTrack);
            Assert.Equal(2.5f, runner.transform.position.x, 2);

            runner.Set("jumpHeight", 1.6f); // rises off the controller's skin width, 0.08, as on a device
            Swipe(new Vector2(0, 300));
            float top = 0;
            // The height is sampled for 60 frames to find the top of the jump: 1.6 plus the 0.08
            // skin width, within 1.5–1.8.
            for (int i = 0; i < 60; i++)
            {
                EngineHost.RunFrame();
                top = Math.Max(top, runner.transform.position.y);
            }
            Assert.InRange(top, 1.5f, 1.8f);
            EngineHost.RunFor(1f);
            Assert.False(runner.IsJumping);
            Assert.True(runner.IsGrounded); // within groundDistance 0.1 of the ground
            Assert.InRange(runner.transform.position.y, 0f, 0.1f);

            Swipe(new Vector2(0, -300));
            Assert.True(runner.IsSliding);
            EngineHost.RunFor(1.1f); // slidingDuration 1
            Assert.False(runner.IsSliding);

            // SlidingStopped must fire once, when the jump ends the slide, and not again when the
            // 1-second slide time runs out.
            int stops = 0;
            runner.SlidingStopped += () => stops++;
            Swipe(new Vector2(0, -300));
            Swipe(new Vector2(0, 300)); // a jump ends the slide
            EngineHost.RunFor(1.1f);
            Assert.Equal(1, stops);
        }

        [Fact]
        public void ARunnerUnloadedWithItsSceneHearsNoMoreSwipesNorStops()
        {
            BuildScene(MakeChunk("Straight"));
            Run(0.3f);
            RunnerCharacter old = runner;
            // The old runner's animator parameter store is kept so any later write to it would
            // show.
            var parameters = old.GetComponent<Animator>().Get<Dictionary<int, object>>("parameters");
            UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
            EngineHost.RunFrame();
            BuildScene(MakeChunk("Straight"));
            // Cleared after the new scene is built, so anything in it at the end was written by
            // the old runner.
            parameters.Clear();

            Run(0.3f);
            Swipe(new Vector2(0, 300));
            GameManager.StopGame();
            Assert.False(old.IsJumping);
            Assert.Empty(parameters);
        }

        [Fact]
        public void RunningThroughCoinsCollectsThemAndACoinBoosterMultipliesTheIncome()
        {
            BuildScene(MakeChunk("Coins", coins: TrackSpawnOptions.Middle));
            Run(1f);
            GameStatistics run = GameManager.GameStatistics;
            // In 1 second along the middle lane, with coins 2.5 apart, at least 3 are picked; each
            // scores 10.
            Assert.True(run.CoinsPicked >= 3);
            Assert.Equal(run.CoinsPicked * 10, run.Score); // coin price 10, distance price 0

            int coinsBefore = run.CoinsPicked, events = 0;
            run.CoinCollectedEvent += () => events++;
            // CoinsBoost with coef 2 for 10 seconds; each coin collected after activation must add
            // 2 to CoinsPicked.
            Booster boost = MakeBooster<CoinsBoost>(Booster.DurationType.Temporal, 10f).Set("coef", 2f);
            boost.Activate(runner);
            EngineHost.RunFor(1f);

            Assert.True(events >= 3);
            Assert.Equal(coinsBefore + 2 * events, run.CoinsPicked);
            // The next spawn of the coin prefab must show the shine turned off.
            var collected = (Currency)world.Get<Currency>("coinPrefab").Spawn(); // back from its pool
            Assert.False(collected.Get<GameObject>("shineObject").activeSelf);
        }

        [Fact]
        public void ObstaclesCostLivesThenTheLastOneKillsAndTheDeathScreenPausesAfterTheDelay()
        {
            Chunk chunk = MakeChunk("Obstacles");
            // At 0.3 and 0.8 of a 20-long chunk the obstacles stand at z 6 and 16 on the middle
            // lane, and the repeated chunk adds more at 26.
            chunk.obstacleArray = new[] { new ObstacleEntry { obstacle = MakeObstacle(), relativePosition = 0.3f },
                                          new ObstacleEntry { obstacle = MakeObstacle(), relativePosition = 0.8f } };
            BuildScene(chunk);
            bool died = false, deathScreen = false, diedWhilePaused = true;
            runner.Died += () => { died = true; diedWhilePaused = GameManager.IsPaused; };
            GameManager.PlayerDied += () => deathScreen = true;
            // A hit shakes the camera about its rest position, within the magnitude.
            Transform camera = UnityEngine.Object.FindObjectOfType<CameraController>().Set("shakeMagnitute", new Vector3(0.1f, 0.3f, 0.1f)).transform;
            // Rest position of the camera: the shake is measured as the offset from y 0.5.
            camera.localPosition = new Vector3(0, 0.5f, 0);
            float farthest = 0;

            GameManager.StartGame();
            // 50 frames at a 60-frame second; the hit at z 6 costs one of 3 lives and starts the
            // 0.4-second invincibility.
            for (int i = 0; i < 50; i++) // 0.83 s
            {
                EngineHost.RunFrame();
                farthest = Math.Max(farthest, Math.Abs(camera.localPosition.y - 0.5f));
            }
            Assert.InRange(farthest, 0.001f, 0.3f);
            Assert.Equal(0.5f, camera.localPosition.y); // back at rest
            Assert.Equal(2, runner.NumberOfLives);
            Assert.True(runner.IsInvincible);
            Assert.False(died);

            EngineHost.RunFor(2f); // two more hits, at z 16 and 26
            Assert.True(died);
            // Died fires before the game is paused; the death screen follows deathScreenDelay 0.5
            // later.
            Assert.False(diedWhilePaused);
            Assert.False(runner.IsRunning);
            Assert.False(deathScreen);
            EngineHost.RunFor(0.6f);
            Assert.True(deathScreen);
            Assert.True(GameManager.IsPaused);
            Assert.Equal(0f, Time.timeScale);
        }

        [Fact]
        public void AVolumetricObstacleLetsTheRunnerThroughTheEnvironmentOnlyWhileInside()
        {
            BuildScene(MakeChunk("Straight"));
            // The trigger box spans z 5 to 7 at the middle of the first chunk.
            var obstacle = Add<VolumetricObstacle>("Tunnel");
            BoxCollider box = obstacle.gameObject.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.center = new Vector3(0, 1, 6);
            box.size = new Vector3(2, 2, 2);
            Component<VolumetricObstaclePart>(obstacle.gameObject).Set("attachedCollider", box).Set("parentObstacle", obstacle);
            obstacle.gameObject.SetActive(true);
            // EngineHost's set of ignored layer pairs; (0, 9) pairs the runner's layer with the
            // runner's environment layer 9.
            var ignored = (HashSet<(int, int)>)typeof(Physics).GetField("IgnoredLayers", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

            Run(0.5f); // z 6
            Assert.Contains((0, 9), ignored);
            // At z 9 the runner has left the box, so the pair is restored.
            EngineHost.RunFor(0.3f); // z 9, out
            Assert.DoesNotContain((0, 9), ignored);
        }

        [Fact]
        public void ReviveTakesTheCostInDiamondsWhichDoublesAndTheAdReviveWorksOnce()
        {
            BuildScene(MakeChunk("Straight"));
            // Revive costs start at 5 diamonds and double; 12 diamonds pay for one diamond revive.
            player.Diamonds = 12;
            Run(0.5f);

            Die();
            // The first ad revive unpauses and restores 3 lives.
            GameManager.RestartRun(true);
            Assert.False(GameManager.IsPaused);
            EngineHost.RunFor(0.5f);
            Assert.True(runner.IsRunning);
            Assert.Equal(3, runner.NumberOfLives);

            Die();
            GameManager.RestartRun(true);
            // A second ad revive is refused, so the game stays paused; the diamond revive then
            // costs 5, leaving 7.
            Assert.True(GameManager.IsPaused);
            GameManager.RestartRun();
            Assert.False(GameManager.IsPaused);
            Assert.Equal(7, player.Diamonds);

            Die();
            GameManager.RestartRun(); // now 10
            Assert.True(GameManager.IsPaused);
            // 7 diamonds cannot pay the doubled cost of 10, so the game stays paused and nothing
            // is taken.
            Assert.Equal(7, player.Diamonds);
        }

        [Fact]
        public void AnEnemyMetInTheStateItsLogicAllowsDiesAndOtherwiseHurtsTheRunner()
        {
            Chunk chunk = MakeChunk("Enemies");
            // One sliding-only enemy at z 10 of each chunk; the first chunk and its successor give
            // two.
            chunk.enemyArray = new[] { new EnemyEntry { enemy = MakeEnemy(DestructionLogic.Sliding), relativePosition = 0.5f } };
            BuildScene(chunk);
            int kills = 0;
            GameManager.GameStatistics.ZombieKilledEvent += () => kills++;

            Run(0.4f);
            Enemy first = Enemies().OrderBy(enemy => enemy.transform.position.z).First();
            // Sliding before reaching the enemy at z 10 kills it, removes it from its chunk and
            // costs no life.
            runner.Slide();
            EngineHost.RunFor(0.8f);
            Assert.DoesNotContain(first, GameManager.GeneratedChunks[0].ParentedEnemies);
            Assert.Equal(1, kills);
            Assert.Equal(3, runner.NumberOfLives);

            EngineHost.RunFor(2f);
            // The next enemy, at z 30, is met running upright and costs a life.
            Assert.Equal(2, runner.NumberOfLives);
        }

        [Fact]
        public void AFrozenEnemyKickedToDeathComesBackFromItsPoolUndissolved()
        {
            Chunk chunk = MakeChunk("Enemies");
            // A death kick of 0.1 s with the dissolve property "_Dissolve", whose value is checked
            // after the respawn.
            Enemy prefab = MakeEnemy(DestructionLogic.Common).Set("hasDeathKick", true).Set("deathKickDuration", 0.1f).Set("dissolveName", "_Dissolve");
            chunk.enemyArray = new[] { new EnemyEntry { enemy = prefab, relativePosition = 0.5f } };
            BuildScene(chunk);
            Enemy enemy = Enemies().Single();
            enemy.Freeze();
            enemy.Kill();
            EngineHost.RunFor(0.5f);
            Assert.False(enemy.gameObject.activeSelf);

            // The kicked enemy went back to its pool, so the next spawn returns the same object.
            Assert.Same(enemy, prefab.Spawn());
            enemy.Freeze();
            Assert.Equal(0f, enemy.Get<Material>("frozenMaterialInstance").Get<Dictionary<int, object>>("properties")[Shader.PropertyToID("_Dissolve")]);
        }

        [Fact]
        public void PickingUpEachKindOfBoosterActivatesItAndATimedOneEndsAfterItsDuration()
        {
            Chunk chunk = MakeChunk("Boosters");
            // At 0.3, 0.5 and 0.7 of the chunk the magnet, health and weapon pick-ups lie at z 6,
            // 10 and 14.
            chunk.boostersArray = new[] { BoosterAt(BoosterEntry.BoosterType.Magnet, 0.3f),
                                          BoosterAt(BoosterEntry.BoosterType.Other, 0.5f),
                                          BoosterAt(BoosterEntry.BoosterType.Weapon, 0.7f) };
            BuildScene(chunk, setup: world => world
                .Set("magnetBooster", MakePickUp(MakeBooster<CoinMagnet>(Booster.DurationType.Temporal, 1f)))
                .Set("otherBoosters", new List<PickUpBooster> { MakePickUp(MakeBooster<HealthBoost>(Booster.DurationType.OneTime, 0).Set("amount", 1)) })
                .Set("weaponBooster", MakePickUp(MakeBooster<WeaponBooster>(Booster.DurationType.OneTime, 0))));

            Run(0.5f); // z about 6: past the magnet at 6
            Assert.True(runner.CoinMagnet.IsMagnet);
            EngineHost.RunFor(0.4f); // past the health at 10
            // The one-time health boost adds its amount of 1 to the 3 default lives.
            Assert.Equal(4, runner.NumberOfLives);
            EngineHost.RunFor(0.4f); // past the weapon at 14
            Assert.True(runner.WeaponAimer.ActiveState);
            Assert.True(runner.CoinMagnet.IsMagnet);
            EngineHost.RunFor(0.3f);
            Assert.False(runner.CoinMagnet.IsMagnet); // ended after its 1 s
        }

        [Fact]
        public void TheAimerKillsTheNearestEnemyAheadOnATapAndTheMeleeAbilityFiresOnATapWithoutIt()
        {
            Chunk chunk = MakeChunk("Enemies");
            chunk.enemyArray = new[] { new EnemyEntry { enemy = MakeEnemy(DestructionLogic.Common), relativePosition = 0.5f } };
            // The sword is the melee weapon, activatable with zero zombies needed, so a tap can
            // fire it.
            BuildScene(chunk, withSword: true);
            Run(0.2f);
            Enemy[] enemies = Enemies().OrderBy(enemy => enemy.transform.position.z).ToArray();
            Assert.Equal(2, enemies.Length);
            Assert.Same(sword, runner.CurrentMeleeWeapon);

            runner.WeaponAimer.SetActiveState(true);
            // With the aimer on, a tap kills the nearest enemy ahead, at z 10, within
            // maxHitDistance 15.
            Tap();
            Assert.False(enemies[0].gameObject.activeSelf);
            Assert.True(enemies[1].gameObject.activeSelf); // the sword waits while the range weapon is out

            runner.WeaponAimer.SetActiveState(false);
            // With the aimer off the same tap fires the sword's ability, which leaves no enemy
            // active.
            Tap();
            Assert.DoesNotContain(enemies, enemy => enemy.gameObject.activeSelf);
        }

        [Fact]
        public void StopGameHandsTheRunToThePlayerKeepsTheBestScoreAndResetsTheTrack()
        {
            BuildScene(MakeChunk("Coins", coins: TrackSpawnOptions.Middle));
            // Starting balances, so the assertions below show what StopGame adds.
            player.Gold = 5;
            statistics.CoinsCollected = 1;
            Run(2f);
            GameManager.GameStatistics.DiamondCollected();
            int coins = GameManager.GameStatistics.CoinsPicked, score = GameManager.GameStatistics.Score;

            GameManager.StopGame();

            Assert.Equal(5 + coins, player.Gold);
            Assert.Equal(1, player.Diamonds);
            Assert.Equal(score, player.Rating);
            Assert.Equal(1 + coins, statistics.CoinsCollected);
            // About 1.9 seconds of running at 10 a second.
            Assert.InRange(statistics.DistancePassed, 15, 20);
            Assert.Equal(0, GameManager.GameStatistics.CoinsPicked);
            // The track is reset to a single starting chunk at the origin, with the runner back at
            // z 1.
            Assert.Single(GameManager.GeneratedChunks);
            Assert.Equal(Vector3.zero, GameManager.GeneratedChunks[0].StartGlobalPosition);
            Assert.Equal(1f, runner.transform.position.z, 3);

            Run(0.5f);
            GameManager.StopGame();
            Assert.Equal(score, player.Rating); // a lower score keeps the record
            // Both stops count as runs.
            Assert.Equal(2, statistics.TotalRunCount);
        }

        [Fact]
        public void TheTutorialChunkComesFirstUntilTheTutorialIsCompleted()
        {
            player.TutorialPassed = false;
            Chunk tutorial = MakeChunk("Tutorial");
            // A finishing element at z 10 marks the tutorial passed when the runner crosses it.
            TutorialStep(tutorial, "Finish", 10).Set("finishingElement", true);
            BuildScene(MakeChunk("Straight"), tutorial);
            // With the tutorial not passed, the world starts on the tutorial chunk instead of the
            // starting one.
            Assert.StartsWith("Tutorial", GameManager.GeneratedChunks[0].name);

            Run(1.5f);
            Assert.True(player.TutorialPassed);
            GameManager.StopGame();
            // Once passed, the next track starts on the starting chunk again.
            Assert.StartsWith("Straight", GameManager.GeneratedChunks[0].name);
        }

        [Fact]
        public void AMiddleTutorialStepThatWaitsForNoActionCompletesOnExitWithoutFailing()
        {
            player.TutorialPassed = false;
            Chunk tutorial = MakeChunk("Tutorial");
            // A step at z 5 that fails the tutorial and waits for an Up input, with timeSlow 1 so
            // time does not slow.
            TutorialStep(tutorial, "Step", 5).Set("failsTutorial", true).Set("timeSlow", 1f)
                .Set("inputDirection", CharacterPlayerController.InputDirection.Up);
            BuildScene(MakeChunk("Straight"), tutorial);
            int respawns = 0;
            TutorialManager.PlayerRespawned += () => respawns++;

            Run(1f);
            // Passing the step without the input completes it on exit: no respawn, and the runner
            // carries on past z 10.
            Assert.Equal(0, respawns);
            Assert.True(runner.transform.position.z > 10);
        }

        // A tutorial element across the track at z, with its trigger.
        private static TutorialElement TutorialStep(Chunk tutorial, string name, float z)
        {
            // The trigger is 9 wide, matching the ground box, so it spans every lane; it is 1 deep
            // and centred 1 up.
            var step = Component<TutorialElement>(EngineHost.CreateAsset(name));
            step.transform.SetParent(tutorial.transform, false);
            step.transform.localPosition = new Vector3(0, 1, z);
            BoxCollider trigger = step.gameObject.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            trigger.size = new Vector3(9, 2, 1);
            return step.Set("attachedCollider", trigger);
        }

        // ---------------------------------------------------------------- rules

        [Fact]
        public void RatingMultipliersOfBoostersStackAndAWeaponsOneClearsInOneStep()
        {
            BuildScene(MakeChunk("Straight"));
            GameStatistics run = GameManager.GameStatistics;
            // Multipliers of 2 and 3 stack to 6: a normal zombie at 100 scores 600, and a shield
            // zombie at 300 scores 1,800 more.
            run.SetRatingIncomeMultiplier(2, false, false);
            run.SetRatingIncomeMultiplier(3, true, true);
            run.NormalZombieKilled();
            Assert.Equal(6 * 100, run.Score);
            run.ShieldZombieKilled();
            Assert.Equal(6 * 100 + 6 * 300, run.Score);

            run.SetRatingIncomeMultiplier(1, true, false); // weapon unequipped mid-boost
            run.SetRatingIncomeMultiplier(0.5f, false, false); // booster ends
            // After both calls the rate is back to 1 rather than 0.5 or 3.
            Assert.Equal(1f, run.RatingIncomeRate);
        }

        [Fact]
        public void CoinsOfRandomWithNoObstaclesChunksTakeAFreeLaneOfTheChunksOwnWidth()
        {
            Chunk chunk = MakeChunk("Blocked", coins: TrackSpawnOptions.RandomWithNoObstacles);
            // The chunk's own lane width is 3, so lane 1 sits at x = 3.
            chunk.Set("trackWidth", 3f);
            // Obstacles on lanes -1 and 0 at z 18 leave lane 1 as the only free one.
            chunk.obstacleArray = new[] { new ObstacleEntry { obstacle = MakeObstacle(), track = -1, relativePosition = 0.9f },
                                          new ObstacleEntry { obstacle = MakeObstacle(), track = 0, relativePosition = 0.9f } };
            BuildScene(chunk);

            Chunk spawned = GameManager.GeneratedChunks[0];
            Assert.Equal(3f, GameManager.CurrentTrackWidth);
            // 20 / 2.5 gives 8 coins along the chunk.
            Assert.Equal(8, spawned.ParentedCoins.Count);
            Assert.All(spawned.ParentedCoins, coin => Assert.Equal(3f, coin.transform.position.x, 3));
        }

        [Fact]
        public void ALeftTurnSpawnsTheLeftSuccessorTurnedAndClearsTheLaneBlockersAfterwards()
        {
            Chunk turn = MakeChunk("Turn");
            var exit = EngineHost.CreateAsset("Left exit");
            exit.transform.SetParent(turn.transform, false);
            // The left exit lies at local (-4, 0, 16) with radius 2; the turn has no front
            // successors, only the After chunk on the left.
            exit.transform.localPosition = new Vector3(-4, 0, 16);
            Chunk after = MakeChunk("After");
            turn.Set("hasLeftChunk", true).Set("leftChunkPosition", exit.transform).Set("leftChunkRadius", 2f);
            turn.FrontNextChunks.Set("nextChunks", new Chunk[0]);
            turn.LeftNextChunks.Set("nextChunks", new[] { after });
            BuildScene(turn);

            Run(0.3f);
            Chunk left = GameManager.GeneratedChunks[1];
            Assert.StartsWith("After", left.name);
            // The left chunk is turned 270° about y and starts exactly at the exit.
            Assert.Equal(270f, left.Rotation.eulerAngles.y, 1);
            Assert.True(Vector3.Distance(new Vector3(-4, 0, 16), left.StartGlobalPosition) < 0.01f);

            EngineHost.RunFor(1.8f);
            Assert.Equal(270f, runner.transform.rotation.eulerAngles.y, 0);
            // The turn leaves the runner on lane -1; two moves to the right then reach lane 1, so
            // the lanes are no longer blocked.
            Assert.Equal(-1, runner.CurrentTrack); // moved off the blocked lanes for the turn
            runner.MoveToSide(RunnerCharacter.SideDirection.Right);
            runner.MoveToSide(RunnerCharacter.SideDirection.Right);
            Assert.Equal(1, runner.CurrentTrack);
        }

        [Fact]
        public void ATutorialDeathOrFailureBringsTheRunnerBackToTheLastCheckpoint()
        {
            player.TutorialPassed = false;
            BuildScene(MakeChunk("Straight"));
            bool deathScreen = false;
            int respawns = 0;
            GameManager.PlayerDied += () => deathScreen = true;
            TutorialManager.PlayerRespawned += () => respawns++;
            // A checkpoint on lane 1 at z 5.
            var checkpoint = Component<TutorialCheckpoint>(new GameObject("Checkpoint")).Set("track", 1);
            checkpoint.transform.position = new Vector3(2.5f, 0, 5);
            Run(0.2f);

            TutorialManager.TutorialStarted();
            TutorialManager.TutorialCheckpointReached(checkpoint);
            EngineHost.RunFor(0.5f);
            // In the tutorial, deadly damage respawns the runner at the checkpoint with full lives
            // instead of ending the run.
            runner.TakeDamage(RunnerCharacter.DamageType.Deadly, true);
            Assert.Equal(1, respawns);
            Assert.Equal(5f, runner.transform.position.z, 3);
            Assert.Equal(1, runner.CurrentTrack);
            Assert.Equal(3, runner.NumberOfLives);

            // A failed tutorial also respawns, and the run resumes with no death screen.
            TutorialManager.TutorialFailed();
            Assert.Equal(2, respawns);
            EngineHost.RunFor(0.5f);
            Assert.True(runner.IsRunning);
            Assert.False(deathScreen);
        }

        [Fact]
        public void QuittingMidRunKeepsWhatTheRunCollected()
        {
            BuildScene(MakeChunk("Coins", coins: TrackSpawnOptions.Middle));
            Run(1f);
            int coins = GameManager.GameStatistics.CoinsPicked;
            Assert.True(coins > 0);

            // Quitting mid-run adds the picked coins to the player's gold.
            EngineHost.Quit();
            Assert.Equal(coins, player.Gold);
        }

        // ---------------------------------------------------------------- scene

        private void BuildScene(Chunk startingChunk, Chunk tutorialChunk = null, bool withSword = false, Action<WorldGenerator> setup = null)
        {
            // The sword is made before MakeRunner, which adds it to the runner's weapons only when
            // it exists.
            if (withSword)
            {
                sword = Component<PixelSword>(new GameObject("Sword")).Set("equipmentData", Equipment(2, EquipmentInfo.EquipmentType.MeleeWeapon))
                    .Set("isActivatable", true).Set("zombieCountToActivate", 0);
            }
            var coinPrefab = MakeCoin();
            // One prefab serves as both coin and diamond; generation reaches 30 ahead, and removal
            // comes at 40 behind.
            world = Add<WorldGenerator>("World")
                .Set("startingChunk", startingChunk).Set("tutorialChunk", tutorialChunk)
                .Set("levelLayer", (LayerMask)(1 << GroundLayer)).Set("coinPrefab", coinPrefab).Set("diamondPrefab", coinPrefab)
                .Set("coinDistance", 2.5f).Set("coinRotateSpeed", 90f).Set("maxGenerationDistance", 30).Set("maxRemovalDistance", 40)
                .Set("chunkRotatorPrefab", MakeRotator());
            setup?.Invoke(world);
            // Run delay 0.1, death screen after 0.5, revive 5 diamonds doubling each time.
            manager = Add<GameManager>("Game")
                .Set("runDelay", 0.1f).Set("deathScreenDelay", 0.5f).Set("restartGameBaseCost", 5).Set("restartGameCostMultiplier", 2)
                .Set("adRestartCounter", 3).Set("accelerationDuration", 100f);
            // Prices used by the rating tests: zombie 100, armoured zombie 300, obstacle 50, coin
            // 10.
            manager.Get<RatingCoefficients>("ratingCoefficients")
                .Set("zombiePrice", 100).Set("armorZombiePrice", 300).Set("obstaclePrice", 50).Set("coinPrice", 10);
            var cast = Add<CastCameraController>("Cast").Set("cameraTransitions", SceneKit.Fill(ScriptableObject.CreateInstance<TransitionGroup>()));
            var doors = Add<DoorsOpening>("Doors");
            doors.Set("doorsAnimator", doors.gameObject.AddComponent<Animator>());
            var camera = Add<CameraController>("Camera").Set("shakeDuration", 0.2f).Set("shakeCount", 2);
            var touches = Add<TouchDetector>("Touch").Set("minDetectionDistance", 50f).Set("minRelativeSideValueCoefficient", 0.3f);
            MakeRunner();

            // GameManager's Awake finds the others, so it comes last.
            foreach (Component component in new Component[] { world, cast, doors, camera, touches, runner, manager })
            {
                component.gameObject.SetActive(true);
            }
            // One frame lets the components start, so GeneratedChunks holds the starting chunk as
            // soon as BuildScene returns.
            EngineHost.RunFrame();
        }

        private void MakeRunner()
        {
            runner = Add<RunnerCharacter>("Runner");
            GameObject go = runner.gameObject;
            // Start position z = 1, one unit into the first chunk.
            go.transform.position = new Vector3(0, 0, 1);
            var controller = go.AddComponent<CharacterController>();
            controller.center = Vector3.up;
            // The controller alone meets the triggers: a second collider would enter each trigger in
            // the same step, and a chunk rotator destroyed by the first entry would turn the world twice.
            var capsule = go.AddComponent<CapsuleCollider>();
            capsule.enabled = false;
            var animator = go.AddComponent<Animator>();

            // Added to the player's equipment and equipped, so this skin is the current one.
            var skinInfo = Equipment(1, EquipmentInfo.EquipmentType.Skin);
            var skin = Component<Skin>(new GameObject("Skin")).Set("skinData", skinInfo).Set("skinAnimator", animator)
                .Set("skinMaterial", new Material((Shader)null)).Set("handBone", new GameObject("Hand").transform)
                .Set("backBone", new GameObject("Back").transform);
            skin.Set("skinRenderer", skin.gameObject.AddComponent<MeshRenderer>());
            skin.transform.SetParent(go.transform, false);
            var weapons = new List<Weapon>();
            if (sword != null)
            {
                sword.transform.SetParent(go.transform, false);
                weapons.Add(sword);
            }

            // Running 10 a second with 3 lives, 1-second slides, 0.4-second invincibility,
            // environment layers 9 and 10, and ground on GroundLayer.
            runner.Set("characterController", controller).Set("attachedCollider", capsule)
                .Set("characterPlayerController", Component<CharacterPlayerController>(go).Set("character", runner))
                .Set("runnerAnimationController", Component<RunnerAnimationController>(go).Set("runner", runner).Set("animator", animator))
                .Set("weaponAimer", Component<WeaponAimer>(go).Set("baseRunner", runner).Set("maxHitDistance", 15f))
                .Set("coinMagnet", Component<RunnerCoinMagnet>(go).Set("baseCharacter", runner).Set("magnetEffect", new GameObject("Magnet")))
                .Set("runnerEffects", Component<RunnerEffects>(go).Set("baseCharacter", runner).Set("shieldEffect", new GameObject("Shield"))
                    .Set("dustEffect", Particles()).Set("longDustEffect", Particles()).Set("coinEffect", Particles())
                    .Set("hitEffect", Particles()).Set("randomEffect", Particles()).Set("hitEffectMaterial", new Material((Shader)null)))
                .Set("skins", new List<Skin> { skin }).Set("weapons", weapons)
                .Set("defaultNumberOfLives", 3).Set("runningSpeed", 10f).Set("horizontalSpeed", 10f)
                .Set("slidingDuration", 1f).Set("slidingSpeedCoef", 1f).Set("slideDuringJumpAdditionSpeed", -10f)
                .Set("jumpHeight", 2f).Set("jumpDuration", 0.6f).Set("jumpDownDuration", 0.6f)
                .Set("jumpUpCurve", new AnimationCurve(new Keyframe(0, 1))).Set("jumpDownCurve", new AnimationCurve(new Keyframe(0, 1)))
                .Set("invicibilityDuration", 0.4f).Set("blinkPropertyName", "_Blink").Set("blinkingDuration", 0.1f).Set("blinkingTimeout", 0.1f)
                .Set("enviormentLayer", (LayerMask)(1 << 9)).Set("enviormentTriggerLayer", (LayerMask)(1 << 10))
                .Set("groundLayerMask", (LayerMask)(1 << GroundLayer));
        }

        private Chunk MakeChunk(string name, TrackSpawnOptions coins = TrackSpawnOptions.NoSpawn)
        {
            GameObject asset = EngineHost.CreateAsset(name);
            // Ground layer, so the runner's ground check and the world's levelLayer see this
            // chunk.
            asset.layer = GroundLayer;
            BoxCollider ground = asset.AddComponent<BoxCollider>();
            // A 9-by-1 box whose top is at y 0, covering z 0 to 20.
            ground.center = new Vector3(0, -0.5f, Length / 2);
            ground.size = new Vector3(9, 1, Length);
            var chunk = Component<Chunk>(asset).Set("endLocalPosition", new Vector3(0, 0, Length)).Set("spawnOptions", coins);
            // The chunk's only front successor is itself, so the track repeats it.
            chunk.FrontNextChunks.Set("nextChunks", new[] { chunk });
            return chunk;
        }

        private Currency MakeCoin()
        {
            GameObject asset = EngineHost.CreateAsset("Coin");
            SphereCollider sphere = asset.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            // A single empty clip in collectSounds.
            return Component<Currency>(asset).Set("attachedCollider", sphere).Set("collectSounds", new AudioClip[1]);
        }

        private ChunkRotator MakeRotator()
        {
            GameObject asset = EngineHost.CreateAsset("Rotator");
            BoxCollider box = asset.AddComponent<BoxCollider>();
            box.isTrigger = true;
            // A thin trigger wall, 9 wide, across the whole track.
            box.size = new Vector3(9, 4, 0.5f);
            return Component<ChunkRotator>(asset);
        }

        private Obstacle MakeObstacle()
        {
            GameObject asset = EngineHost.CreateAsset("Obstacle");
            BoxCollider box = asset.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.center = Vector3.up;
            // A 2-wide, 2-high trigger on the lane at its position, narrower than the 2.5 lane
            // spacing.
            box.size = new Vector3(2, 2, 0.5f);
            var obstacle = Component<Obstacle>(asset);
            Component<ObstaclePart>(asset).Set("parentObstacle", obstacle);
            return obstacle;
        }

        private Enemy MakeEnemy(DestructionLogic logic)
        {
            GameObject asset = EngineHost.CreateAsset("Zombie " + logic);
            BoxCollider box = asset.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.center = Vector3.up;
            box.size = new Vector3(1, 2, 1);
            // The enemy's obstacle holds the single destruction logic that decides which states of
            // the runner kill it.
            var obstacle = Component<Obstacle>(asset).Set("destructionType", new List<DestructionLogic> { logic });
            Component<ObstaclePart>(asset).Set("parentObstacle", obstacle);
            var enemy = Component<UnifiedEnemy>(asset).Set("attachedObstacle", obstacle)
                .Set("characterController", asset.AddComponent<CharacterController>()).Set("animator", asset.AddComponent<Animator>())
                .Set("freezeParticles", asset.AddComponent<ParticleSystem>()).Set("freezeMaterial", new Material((Shader)null))
                .Set("idleAnimations", new[] { "idle" });
            // With obstacleOnly off and the enemy linked, a hit on this obstacle is handled as an
            // enemy encounter.
            obstacle.obstacleOnly = false;
            obstacle.enemy = enemy;
            return enemy;
        }

        private T MakeBooster<T>(Booster.DurationType durationType, float duration) where T : Booster
        {
            return SceneKit.Fill(ScriptableObject.CreateInstance<T>()).Set("durationType", durationType).Set("duration", duration);
        }

        private PickUpBooster MakePickUp(Booster booster)
        {
            GameObject asset = EngineHost.CreateAsset(booster.GetType().Name);
            SphereCollider sphere = asset.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            return Component<PickUpBooster>(asset).Set("attachedCollider", sphere).Set("booster", booster).Set("rotationObject", asset.transform);
        }

        private static BoosterEntry BoosterAt(BoosterEntry.BoosterType type, float relativePosition)
        {
            // relativePosition is a public field, while the booster class is set by its serialized
            // name.
            return new BoosterEntry { relativePosition = relativePosition }.Set("boosterClass", type);
        }

        private EquipmentInfo Equipment(int id, EquipmentInfo.EquipmentType type)
        {
            var info = ScriptableObject.CreateInstance<EquipmentInfo>().Set("ID", id).Set("equipmentType", type);
            player.EquipmentData.AddEquipment(info);
            // Equipped as soon as it is added, so the runner starts with it in use.
            info.Equipment.Equip(true);
            return info;
        }

        private static ParticleSystem Particles() => new GameObject("Particles").AddComponent<ParticleSystem>();

        /// <summary>
        /// Materialized with ToList, so kills that change ParentedEnemies later do not alter the
        /// returned set.
        /// </summary>
        private IEnumerable<Enemy> Enemies() => GameManager.GeneratedChunks.SelectMany(chunk => chunk.ParentedEnemies).ToList();

        // ---------------------------------------------------------------- driving

        private void Run(float seconds)
        {
            GameManager.StartGame();
            // The extra 0.1 covers runDelay, so seconds counts running time only.
            EngineHost.RunFor(0.1f + seconds);
        }

        private void Die()
        {
            EngineHost.RunFor(0.2f);
            runner.TakeDamage(RunnerCharacter.DamageType.Deadly, true);
            // 0.6 exceeds deathScreenDelay 0.5, so the game must be paused by now.
            EngineHost.RunFor(0.6f);
            Assert.True(GameManager.IsPaused);
        }

        private static void Swipe(Vector2 move)
        {
            // Began and Ended fall on separate frames, and the touches are cleared afterwards so
            // no touch lingers.
            var start = new Vector2(500, 500);
            EngineHost.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began, position = start });
            EngineHost.RunFrame();
            EngineHost.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Ended, position = new Vector2(start.x + move.x, start.y + move.y) });
            EngineHost.RunFrame();
            EngineHost.SetTouches();
        }

        /// <summary>
        /// A zero-length move is below minDetectionDistance 50, so it is taken as a tap.
        /// </summary>
        private static void Tap() => Swipe(new Vector2(0, 0));

        // ---------------------------------------------------------------- deserializing

        private static T Add<T>(string name) where T : Component => SceneKit.Fill(SceneKit.Add<T>(name));

        /// <summary>
        /// The new component goes through SceneKit.Fill before its fields are set.
        /// </summary>
        private static T Component<T>(GameObject go) where T : Component => SceneKit.Fill(go.AddComponent<T>());
    }
}
