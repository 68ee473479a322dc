/*
 * Tests the meta layer's player data against singleton managers that are created when first read,
 * using a small catalogue built fresh for each test. The catalogue holds two free owned items, a
 * skin costing 30 diamonds, a coins booster priced 50, one gold-paying day task and one kills
 * achievement. SaveManager.Save and Load round-trip the managers through the save file, and
 * SceneKit.DropManagers stands in for a restart between them. Time is simulated by moving
 * StatisticsDataManager.LastUpdateTime, and a new day by UpdateDayPlayed followed by
 * UpdateDailyRewardCounters. Each test then checks prices, rewards, counters and events by exact
 * numbers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GALMEZA.LanguageSystem;
using Synovik.Core;
using Synovik.Core.Character.Boosters;
using Synovik.Meta;
using Synovik.Meta.Chests;
using Synovik.Meta.Data;
using Synovik.Meta.Economics;
using Synovik.Meta.Equipment;
using Synovik.Meta.SaveSystem;
using Synovik.Meta.Tasks;
using Synovik.Meta.Tasks.Achievements;
using Synovik.Meta.Tasks.DayTasks;
using UnityEngine;
using Xunit;
using static Synovik.Core.Props.Currency;

namespace Game.Tests
{
    // Issue 3: the player's data and the save (Synovik.Meta.Data).
    public class PlayerDataTests : EngineTest
    {
        /// <summary>
        /// Fixture assets shared by the tests; xUnit builds a new instance per test, so each test
        /// gets its own copies.
        /// </summary>
        private readonly EquipmentInfo skin, weapon, diamondSkin;
        private readonly CoinsBoost booster;
        private readonly DayTaskInfo coinsTask;
        private readonly AchievementInfo killsAchievement;

        public PlayerDataTests()
        {
            // Dropping the managers and clearing the static completion event keep one test's state
            // and handlers out of the next; Russian is set so that an English language after a
            // load can only come from the save.
            SceneKit.DropManagers();
            Achievement.AchievementCompleted = null;
            LanguageManager.CurrentLanguage = LanguageEnum.Russian;

            // Arguments are id, slot, currency, cost and owned-by-default: the skin and weapon
            // (IDs 1 and 2) are the defaults the no-save test expects, and the diamond skin costs
            // 30 and starts unowned.
            skin = Item(1, EquipmentInfo.EquipmentType.Skin, CurrencyType.Coin, 0, true);
            weapon = Item(2, EquipmentInfo.EquipmentType.MeleeWeapon, CurrencyType.Coin, 0, true);
            diamondSkin = Item(3, EquipmentInfo.EquipmentType.Skin, CurrencyType.Diamond, 30, false);
            // Serialized fields are written by their names; coef 2 is the CoinIncomeRate the
            // booster test expects once it is used.
            booster = ScriptableObject.CreateInstance<CoinsBoost>().Set("ID", 7).Set("price", 50).Set("coef", 2f);
            // Levels as (target, prize) pairs: 10 coins pays 100 gold, then 20 pays 200, then 30
            // pays 300.
            coinsTask = Task<DayTaskInfo>(11, TaskInfo.TaskType.CoinsCollected, (10, 100), (20, 200), (30, 300))
                .Set("prizeCurrency", TaskInfo.PrizeType.Gold);
            // The first achievement level needs 5 kills and pays 3, the second needs 50 and pays
            // 30.
            killsAchievement = Task<AchievementInfo>(21, TaskInfo.TaskType.ZombiesKilled, (5, 3), (50, 30));

            // The lists are set before Initialize so it sees the whole catalogue.
            SceneKit.Add<MetaEntityManager>("Meta")
                .Set("achievements", new List<AchievementInfo> { killsAchievement })
                .Set("dayTasks", new List<DayTaskInfo> { coinsTask })
                .Set("equipments", new List<EquipmentInfo> { skin, weapon, diamondSkin })
                .Set("boosters", new List<Booster> { booster })
                .Initialize();
        }

        /// <summary>
        /// These read the singleton on every access, so after DropManagers they return the newly
        /// created instance instead of a dropped one.
        /// </summary>
        private static PlayerDataManager Player => ManagerSingleton<PlayerDataManager>.Instance;
        private static StatisticsDataManager Stats => ManagerSingleton<StatisticsDataManager>.Instance;
        private static ShopDataManager ShopData => ManagerSingleton<ShopDataManager>.Instance;

        // A new process: no live managers until something asks for them.

        private static EquipmentInfo Item(int id, EquipmentInfo.EquipmentType type, CurrencyType currency, int cost, bool owned)
        {
            return ScriptableObject.CreateInstance<EquipmentInfo>().Set("ID", id).Set("equipmentType", type)
                .Set("type", currency).Set("cost", cost).Set("ownedByDefault", owned);
        }

        private static T Task<T>(int id, TaskInfo.TaskType type, params (int target, int prize)[] levels) where T : TaskInfo
        {
            // One TaskLevelData per tuple, in argument order, so the first tuple is level 0.
            var data = levels.Select(l => new TaskLevelData().Set("target", l.target).Set("prize", l.prize)).ToArray();
            return ScriptableObject.CreateInstance<T>().Set("taskID", id).Set("taskType", type).Set("perLevelData", data);
        }

        // The game clock moves on, as Initializator.UpdateTime moves it.
        private static void PassTime(double seconds)
        {
            // Converts seconds to ticks, 1.5 s becoming 15,000,000; the cast drops anything below
            // one tick.
            Stats.LastUpdateTime += (long)(seconds * TimeSpan.TicksPerSecond);
        }

        // A new launch on the next day, as Initializator.Load runs it.
        private static void NextDay()
        {
            PassTime(24 * 60 * 60);
            // Day played is updated before the reward counters, in the order a launch runs them.
            Stats.UpdateDayPlayed();
            ShopData.UpdateDailyRewardCounters();
        }

        [Fact]
        public void SaveThenLoadInAFreshStateGivesEverythingBack()
        {
            // Trace: 500 gold and 40 diamonds; the 30-diamond skin leaves 10; 12 coins pass the
            // task's first target of 10, so its claim adds 100 gold for 600 and raises it to level
            // 1.
            Player.Gold = 500;
            Player.Diamonds = 40;
            diamondSkin.Buy();
            diamondSkin.Equipment.Equip();
            Player.BoosterData.AddBooster(booster, 3);
            var task = TasksDataManager.Instance.AvailableDayTasks.Single();
            Stats.CoinsCollected += 12;
            task.ReceiveReward();
            SettingsManager.Instance.CurrentLanguage = LanguageEnum.English;

            // The managers are dropped and the language reset between save and load, so every
            // assertion below must come from the file.
            SaveManager.Save();
            SceneKit.DropManagers();
            LanguageManager.CurrentLanguage = LanguageEnum.Russian;
            SaveManager.Load();
            Assert.Equal(600, Player.Gold);
            Assert.Equal(10, Player.Diamonds);
            Assert.True(diamondSkin.HasBeenBought);
            // Equipping the bought skin replaced the default skin, and both facts survive the
            // reload.
            Assert.Same(diamondSkin, Player.EquipmentData.CurrentSkin.Data);
            Assert.False(skin.Equipment.IsEquipped);
            Assert.Equal(3, Player.BoosterData.BoosterCount(booster.InfoID));
            Assert.Equal(12, Stats.CoinsCollected);
            Assert.Equal(1, TasksDataManager.Instance.AvailableDayTasks.Single().CurrentLevel);
            Assert.Equal(LanguageEnum.English, SettingsManager.Instance.CurrentLanguage);
            Assert.Equal(LanguageEnum.English, LanguageManager.CurrentLanguage);
        }

        [Fact]
        public void WithNoSaveFileTheDefaultsHold()
        {
            // No file exists, so every value below is a default.
            SaveManager.Load();

            // Loading alone does not create the save file.
            Assert.False(File.Exists(SaveManager.BinarySavePath));
            Assert.Equal(0, Player.Gold);
            Assert.Equal(new[] { 1, 2 }, Player.EquipmentData.OwnedEquipment.Select(e => e.Data.InfoID));
            Assert.Same(skin, Player.EquipmentData.CurrentSkin.Data);
            Assert.Same(weapon, Player.EquipmentData.CurrentMeleeWeapon.Data);
            Assert.Equal(0, Player.BoosterData.BoosterCount(booster.InfoID));
            // Defaults: the lottery roll count starts at 1, and no daily reward has been received
            // (-1).
            Assert.Equal(1, ShopData.LotteryRollCounts);
            Assert.Equal(-1, ShopData.LastReceivedRewardDay);
            Assert.Equal(1f, SettingsManager.Instance.MusicVolume);
            Assert.Single(TasksDataManager.Instance.ViewableAchievements);
        }

        [Fact]
        public void AchievementsLoadedFromTheSaveStillFollowTheStatistics()
        {
            // One kill short of the first target of 5; the next kill, counted after the reload,
            // must still raise the completion event for the loaded achievement.
            Stats.ZombiesKilled = 4;
            SaveManager.Save();
            SceneKit.DropManagers();
            SaveManager.Load();
            var completed = new List<Achievement>();
            // Subscribed after Load, so only the post-reload completion is recorded.
            Achievement.AchievementCompleted += completed.Add;

            Stats.ZombiesKilled += 1;

            Assert.Same(killsAchievement, completed.Single().AchievementData);
        }

        [Fact]
        public void BuyingEquipmentTakesItsPriceAndEquippingSwapsTheItemOfItsClass()
        {
            // 50 diamonds minus the 30-diamond price leaves the 20 asserted below.
            Player.Diamonds = 50;
            var skinChanged = 0;
            var weaponsChanged = 0;
            // Counters show that equipping a skin raises only SkinChanged, and only once.
            Player.EquipmentData.SkinChanged += () => skinChanged++;
            Player.EquipmentData.WeaponsChanged += () => weaponsChanged++;

            diamondSkin.Buy();
            diamondSkin.Equipment.Equip();

            Assert.Equal(20, Player.Diamonds);
            Assert.True(diamondSkin.HasBeenBought);
            Assert.Same(diamondSkin, Player.EquipmentData.CurrentSkin.Data);
            Assert.False(skin.Equipment.IsEquipped);
            Assert.Same(weapon, Player.EquipmentData.CurrentMeleeWeapon.Data);
            Assert.Equal(1, skinChanged);
            Assert.Equal(0, weaponsChanged);

            // Buying an owned item again charges nothing.
            diamondSkin.Buy();
            Assert.Equal(20, Player.Diamonds);
        }

        [Fact]
        public void ABoosterIsBoughtForGoldAndUsingOneSpendsItAndActivatesIt()
        {
            // An active GameManager supplies the GameStatistics that a used booster writes its
            // coin rate into.
            SceneKit.Add<GameManager>("Game").gameObject.SetActive(true);
            // With a price of 50: 120 → 70 → 20, and the third Buy is refused because 20 < 50.
            Player.Gold = 120;

            booster.Buy();
            booster.Buy();
            booster.Buy();

            Assert.Equal(2, Player.BoosterData.BoosterCount(booster.InfoID));
            Assert.Equal(20, Player.Gold);

            // Using one lowers the count from 2 to 1 and sets the coin rate to the booster's coef
            // of 2.
            Player.BoosterData.UseBooster(booster);

            Assert.Equal(1, Player.BoosterData.BoosterCount(booster.InfoID));
            Assert.Equal(2f, GameManager.GameStatistics.CoinIncomeRate);
        }

        [Fact]
        public void UsingABoosterThePlayerHasNoneOfDoesNothing()
        {
            SceneKit.Add<GameManager>("Game").gameObject.SetActive(true);

            // With a count of 0 the call changes nothing, and the coin rate stays at 1.
            Player.BoosterData.UseBooster(booster);

            Assert.Equal(0, Player.BoosterData.BoosterCount(booster.InfoID));
            Assert.Equal(1f, GameManager.GameStatistics.CoinIncomeRate);
        }

        /// <summary>
        /// A gold reward of the given amount; the other arguments stay null or 0.
        /// </summary>
        private static Reward Gold(int amount) => new Reward(null, amount, 0, null, Reward.RewardType.Gold);

        /// <summary>
        /// Each table range holds one entry with probability 1, so a roll count inside [min, max]
        /// always yields that entry's reward.
        /// </summary>
        private static RangeRewardEntry Range(int min, int max, Reward reward)
        {
            var entry = new RewardEntry().Set("reward", reward).Set("probability", 1f);
            return new RangeRewardEntry().Set("rewardEntries", new List<RewardEntry> { entry }).Set("minSpin", min).Set("maxSpin", max);
        }

        [Fact]
        public void TheLotteryRollsForDiamondsFromTheTableOfTheRollCountAndForAnAdOncePerCooldown()
        {
            // Trace: at 10 diamonds a roll, 25 pays for the first two rolls (counts 1 and 2),
            // leaving 5; the third roll is refused. The ad roll then draws from the 3–9 table.
            Reward first = Gold(1), later = Gold(2), clean = new Reward(null, 0, 5, null, Reward.RewardType.Diamonds);
            var lottery = new Lottery().Set("diamondRollPrice", 10)
                .Set("rewards", new List<RangeRewardEntry> { Range(1, 1, first), Range(2, 2, later), Range(3, 9, clean) })
                .Set("cleanRewardCounTypes", new List<Reward.RewardType> { Reward.RewardType.Diamonds });
            Player.Diamonds = 25;

            Assert.Same(first, lottery.RollForDiamonds());
            Assert.Same(later, lottery.RollForDiamonds());
            // Refused because 5 diamonds are left and a roll costs 10.
            Assert.Null(lottery.RollForDiamonds());
            Assert.Equal(5, Player.Diamonds);

            Assert.Same(clean, lottery.RollForAd());
            // A second ad roll within the cooldown yields nothing.
            Assert.Null(lottery.RollForAd());
            // One second before the wait ends the ad roll is still locked; two more seconds unlock
            // it.
            PassTime(lottery.AdRollWaitTime - 1);
            Assert.False(lottery.CanRollForAd);
            PassTime(2);
            // After the Diamonds reward, whose type is listed in cleanRewardCounTypes, the ad roll
            // draws from the 1..1 table again.
            Assert.Same(first, lottery.RollForAd());
        }

        [Fact]
        public void TheDailyRewardIsClaimedOnceADayAfterItsPrizesAndTheCalendarMovesOnlyWhenClaimed()
        {
            // With dailyPrizeAmount 2, the reward appears only after the second registered prize.
            var daily = new DailyRewards().Set("dailyPrizeAmount", 2);
            Stats.UpdateDayPlayed();
            ShopData.UpdateDailyRewardCounters();

            daily.RegisterDailyPrize();
            Assert.False(daily.HasReward);
            daily.RegisterDailyPrize();
            Assert.True(daily.HasReward);
            daily.RegisterRewardRecieve();
            Assert.False(daily.HasReward);
            // Claimed on day 0.
            Assert.Equal(0, daily.LastRecievedDay);

            NextDay();
            // The claim on day 0 moves the calendar to day 1 and resets the prize counter.
            Assert.Equal(1, daily.CurrentDay);
            Assert.Equal(0, daily.DailyPrizeCurrentCounter);

            NextDay();
            // No claim on day 1, so the next day leaves the calendar on day 1.
            Assert.Equal(1, daily.CurrentDay);
        }

        [Fact]
        public void TheDailyRewardCalendarStartsOverAfterItsSeventhDay()
        {
            // With dailyPrizeAmount 0 a reward is available without registering prizes, so each
            // day can be claimed at once.
            var daily = new DailyRewards().Set("dailyPrizeAmount", 0);
            for (var day = 0; day < 7; day++)
            {
                NextDay();
                Assert.Equal(day, daily.CurrentDay);
                daily.RegisterRewardRecieve();
            }

            // Seven claims cover days 0 to 6; on the eighth day the calendar wraps back to day 0
            // with a reward waiting.
            NextDay();

            Assert.Equal(0, daily.CurrentDay);
            Assert.True(daily.HasReward);
        }

        [Fact]
        public void AdRewardBoxesAreClaimedInOrderAndComeBackWhenTheirTimerRunsOut()
        {
            // The timer is updated once before the loop, as after each claim.
            var adReward = new AdReward().Set("resetDuration", 100f);
            adReward.UpdateTimer();

            for (var box = 0; box < 3; box++)
            {
                Assert.Equal(box, adReward.CurrentRewardLevel);
                adReward.RegisterRewardRecieved();
                adReward.UpdateTimer();
            }
            // Claiming boxes 0, 1 and 2 leaves no current box (-1) and a null reward.
            Assert.Equal(-1, adReward.CurrentRewardLevel);
            Assert.Null(adReward.CurrentReward);

            // Passing the whole remaining time and updating brings back box 0 with a fresh
            // 100-second timer.
            PassTime(adReward.TimeRemain);
            adReward.UpdateTimer();

            Assert.Equal(0, adReward.CurrentRewardLevel);
            Assert.Equal(100f, adReward.TimeRemain);
        }

        [Fact]
        public void DayTasksAndAchievementsFollowTheStatisticsAndPayEachLevelOnce()
        {
            // Set before the task is read, so these 50 coins must not count towards its progress.
            Stats.CoinsCollected = 50;
            var task = TasksDataManager.Instance.AvailableDayTasks.Single();
            var achievement = TasksDataManager.Instance.ViewableAchievements.Single();
            var completed = new List<Achievement>();
            Achievement.AchievementCompleted += completed.Add;

            // Progress 9 of 10: nothing to claim yet; one more coin reaches the target.
            Stats.CoinsCollected += 9;
            Assert.False(task.IsHasReward);
            Stats.CoinsCollected += 1;
            // The first claim pays 100 gold; the second pays nothing because the level has moved
            // to 1.
            task.ReceiveReward();
            task.ReceiveReward();

            Assert.Equal(100, Player.Gold);
            Assert.Equal(1, task.CurrentLevel);
            Assert.Equal(20, task.Target);
            // The 20 coins meet the level-1 target, and the claim pays 200 for a total of 300.
            Stats.CoinsCollected += 20;
            task.ReceiveReward();
            Assert.Equal((300, 0), (Player.Gold, task.TaskProgress)); // counts from the second claim

            // 4 kills is below the first target of 5; 5 completes it and the claim pays 3
            // diamonds.
            Stats.ZombiesKilled = 4;
            Assert.Empty(completed);
            Stats.ZombiesKilled = 5;
            achievement.ReceiveReward();

            Assert.Same(achievement, completed.Single());
            Assert.Equal(3, Player.Diamonds);
            Assert.Equal(1, achievement.CurrentLevel);
        }

        [Fact]
        public void DayTasksAreMadeAgainOnANewDay()
        {
            // Within one day the same task object is returned.
            Stats.UpdateDayPlayed();
            var today = TasksDataManager.Instance.AvailableDayTasks.Single();
            Assert.Same(today, TasksDataManager.Instance.AvailableDayTasks.Single());

            // The coins are collected before the new day, yet the new task starts at zero
            // progress.
            Stats.CoinsCollected = 30;
            NextDay();
            var tomorrow = TasksDataManager.Instance.AvailableDayTasks.Single();

            Assert.NotSame(today, tomorrow);
            Assert.Equal(0, tomorrow.TaskProgress);
        }

        [Fact]
        public void AChestTakesItsPriceAndGivesAReward_EachRerollCostsTwiceThePrevious_WhileTheBalanceCoversIt()
        {
            // Trace: a 100-gold chest leaves 200, and the gold reward of 40–60 is paid only by
            // Recieve.
            Player.Gold = 300;
            var chest = new Chest().Set("cost", 100).Set("costCurrency", Chest.CostType.Gold);
            var prizes = new PotentialReward().Set("gold", new RangeProbabilityPair().Set("minValue", 40).Set("maxValue", 60).Set("probability", 1f))
                .Set("diamonds", new RangeProbabilityPair()).Set("items", new List<ValueProbabilityPair>());

            var reward = prizes.GetReward(chest);
            Assert.Equal(200, Player.Gold);
            Assert.Equal(Reward.RewardType.Gold, reward.RewardClass);
            Assert.InRange(reward.Gold, 40, 60);
            reward.Recieve();
            Assert.Equal(200 + reward.Gold, Player.Gold);

            Player.Gold = 100;
            // With 100 gold the first reroll costs 33; paying it leaves 67 and doubles the next
            // cost to 66.
            Assert.Equal(33, prizes.RerollCost);
            Assert.Equal(Reward.RewardType.Gold, prizes.RerollReward().RewardClass);
            Assert.Equal((67, 66), (Player.Gold, prizes.RerollCost));
            // 65 is below 66, so the reroll is refused and nothing is taken.
            Player.Gold = 65;
            Assert.Null(prizes.RerollReward()); // the balance must cover the cost
            Assert.Equal(65, Player.Gold);
        }

        [Fact]
        public void AChestGivesOnlyEquipmentTheCatalogueHolds()
        {
            // Gold and diamonds ranges are left empty, and skins, weapons and the single item
            // entry all have probability 1.
            var prizes = new PotentialReward().Set("gold", new RangeProbabilityPair()).Set("diamonds", new RangeProbabilityPair())
                .Set("skinProbability", 1f).Set("weaponProbability", 1f).Set("items", new List<ValueProbabilityPair> { new ValueProbabilityPair().Set("probability", 1f) });
            var catalogue = MetaEntityManager.Instance.EquipmentData;
            // The catalogue is keyed by InfoID; it belongs to this test's MetaEntityManager, which
            // the constructor rebuilds.
            catalogue.Remove(skin.InfoID);
            catalogue.Remove(diamondSkin.InfoID);

            Assert.Same(weapon, prizes.GenerateReward().Equipment); // no skins: their weight doesn't count

            // An unowned range weapon replaces the melee one, so it becomes the only equipment a
            // chest can give.
            var bow = Item(4, EquipmentInfo.EquipmentType.RangeWeapon, CurrencyType.Coin, 0, false);
            catalogue.Remove(weapon.InfoID);
            catalogue.Add(bow.InfoID, bow);
            Assert.Same(bow, prizes.GenerateReward().Equipment);
        }
    }
}
