/*
 * Generates chest rewards: PotentialReward holds a chest's weighted reward table and Reward holds
 * one concrete result. GetReward charges the chest price in its currency, stores the chest and
 * resets the reroll multiplier; rerolls then charge a rising price and roll again. Each roll first
 * picks a reward type by weight, counting skins and weapons only when the catalogue has them. It
 * then rolls an inclusive gold or diamond amount, or picks equipment by weighted rarity.
 * Reward.Recieve credits the result to the player data, turning already owned equipment into gold.
 */
using System;
using System.Linq;
using Synovik.Core.Character.Boosters;
using Synovik.Meta.Data;
using Synovik.Meta.Equipment;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Synovik.Meta.Chests
{
	[Serializable]
	public class PotentialReward
	{
		[SerializeField] private RangeProbabilityPair gold;
		[SerializeField] private RangeProbabilityPair diamonds;
		[SerializeField] private System.Collections.Generic.List<ValueProbabilityPair> items;
		[SerializeField] private float skinProbability;
		[SerializeField] private float weaponProbability;


		/// <summary>
		/// Reset to 1 by GetReward and doubled after each reroll.
		/// </summary>
		private int rerollsMultiplier = 1;
		private Chest parentChest;
		/// <summary>
		/// Integer division: a chest costing 90 gives rerolls of 30, 60, 120; a cost of 10 gives 3
		/// first. This needs GetReward to have set parentChest.
		/// </summary>
		public int RerollCost => parentChest.Cost * rerollsMultiplier / 3;

		public bool CanReroll
		{
			get
			{
				// Without a player data manager, rerolls are refused, although GetReward still
				// works for free.
				if (!ManagerSingleton<PlayerDataManager>.IsInstantiated)
				{
					return false;
				}

				var currentValue = parentChest.CostCurrency == Chest.CostType.Diamonds
					? ManagerSingleton<PlayerDataManager>.Instance.Diamonds
					: ManagerSingleton<PlayerDataManager>.Instance.Gold;
				return currentValue >= RerollCost;
			}
		}

		public Reward GetReward(Chest chest)
		{
			// Stored for CanReroll, RerollCost and RerollReward, which charge in the same currency
			// as the chest.
			parentChest = chest;
			if (ManagerSingleton<PlayerDataManager>.IsInstantiated)
			{
				if (chest.CostCurrency == Chest.CostType.Diamonds)
				{
					ManagerSingleton<PlayerDataManager>.Instance.Diamonds -= chest.Cost;
				}
				else
				{
					ManagerSingleton<PlayerDataManager>.Instance.Gold -= chest.Cost;
				}
			}

			rerollsMultiplier = 1;
			return GenerateReward();
		}


		public Reward GenerateReward()
		{
			var hasAvailableSkins =
				MetaEntityManager.Instance.EquipmentData.Any(pair => pair.Value.EquipmentClass == EquipmentInfo.EquipmentType.Skin);

			var hasAvailableWeapons =
				MetaEntityManager.Instance.EquipmentData.Any(pair => pair.Value.EquipmentClass == EquipmentInfo.EquipmentType.MeleeWeapon ||
					pair.Value.EquipmentClass == EquipmentInfo.EquipmentType.RangeWeapon);


			var rewardType = CalculateRewardType(hasAvailableSkins, hasAvailableWeapons);
			var gold = 0;
			var diamonds = 0;
			EquipmentInfo equipment = null;
			switch (rewardType)
			{
			case Reward.RewardType.Gold:
				// The integer Random.Range excludes its upper bound, so the +1 makes MaxValue
				// reachable; a range of 10 to 20 yields 10 through 20.
				gold = Random.Range(this.gold.MinValue, this.gold.MaxValue + 1);
				break;

			case Reward.RewardType.Diamonds:
				diamonds = Random.Range(this.diamonds.MinValue, this.diamonds.MaxValue + 1);
				break;

			case Reward.RewardType.Skin:
			case Reward.RewardType.Weapon:
				equipment = GetAvailableEquipment(rewardType);
				break;

			default:
				throw new ArgumentOutOfRangeException();
			}

			return new Reward(this, gold, diamonds, equipment, rewardType);
		}

		public Reward RerollReward()
		{
			// Returns null when the player cannot pay; callers must handle that before using the
			// result.
			if (!CanReroll)
			{
				return null;
			}

			if (ManagerSingleton<PlayerDataManager>.IsInstantiated)
			{
				if (parentChest.CostCurrency == Chest.CostType.Diamonds)
				{
					ManagerSingleton<PlayerDataManager>.Instance.Diamonds -= RerollCost;
				}
				else
				{
					ManagerSingleton<PlayerDataManager>.Instance.Gold -= RerollCost;
				}
			}

			// The doubling comes after the charge, so each reroll pays the old price.
			rerollsMultiplier *= 2;
			return GenerateReward();
		}


		private Reward.RewardType CalculateRewardType(bool hasAvailableSkins, bool hasAvailableWeapons)
		{
			var probabilityTotal = gold.Probability + diamonds.Probability;
			if (hasAvailableSkins)
			{
				probabilityTotal += skinProbability;
			}

			if (hasAvailableWeapons)
			{
				probabilityTotal += weaponProbability;
			}

			// Skin and weapon weights count, in the total and in the running sum below, only when
			// that equipment exists.
			var chance = Random.Range(0f, probabilityTotal);

			// Example: gold 50, diamonds 10, skins 20 present, no weapons gives a total of 80; a
			// roll of 65 passes 50 and 60 and is below 80, so the result is Skin.
			var currentChance = gold.Probability;
			if (currentChance > chance)
			{
				return Reward.RewardType.Gold;
			}

			currentChance += diamonds.Probability;
			if (currentChance > chance)
			{
				return Reward.RewardType.Diamonds;
			}

			currentChance += hasAvailableSkins ? skinProbability : 0f;
			if (currentChance > chance)
			{
				return Reward.RewardType.Skin;
			}

			currentChance += hasAvailableWeapons ? weaponProbability : 0f;
			if (currentChance > chance)
			{
				return Reward.RewardType.Weapon;
			}

			// Reached only if the roll is not below the running total, as when it lands exactly on
			// the total; Gold is returned with an error logged.
			UnityEngine.Debug.LogError($"Failed to calculate reward correctly. Returned Gold. CalculatedProbability: {chance}. Current: {currentChance}");
			return Reward.RewardType.Gold;
		}

		/// <summary>
		/// Picks a rarity from the weighted items list, then a random catalogue entry of that
		/// rarity and type. A Weapon reward looks up MeleeWeapon and RangeWeapon entries.
		/// </summary>
		private EquipmentInfo GetAvailableEquipment(Reward.RewardType rewardType)
		{
			var expectedEquipmentType = rewardType == Reward.RewardType.Skin
				? EquipmentInfo.EquipmentType.Skin
				: EquipmentInfo.EquipmentType.MeleeWeapon;

			// The last rarity is the default when the loop ends without a break.
			var expectedRarity = items.Count > 0 ? items[items.Count - 1].Value : 0;

			var sum = 0f;
			foreach (var item in items)
			{
				sum += item.Probability;
			}

			var chance = Random.Range(0f, sum);

			// Needs at least one entry in items. Example: weights 60, 30, 10 for rarities 1, 2, 3
			// and a roll of 75 fail at 60, then 90 exceeds 75, so rarity 2 is chosen.
			var currentChance = items[0].Probability;
			for (var i = 1; i < items.Count; i++)
			{
				if (currentChance > chance)
				{
					expectedRarity = items[i - 1].Value;
					break;
				}
				currentChance += items[i].Probability;
			}


			// The catalogue must contain an entry of the rolled rarity and type, or indexing the
			// empty key array fails.
			var availableEquipment = MetaEntityManager.Instance.EquipmentData.Where(
					pair => pair.Value.Rarity == expectedRarity && (pair.Value.EquipmentClass == expectedEquipmentType ||
						rewardType == Reward.RewardType.Weapon && pair.Value.EquipmentClass == EquipmentInfo.EquipmentType.RangeWeapon))
				.Select(pair => pair.Key)
				.ToArray();
			var index = Random.Range(0, availableEquipment.Length);
			return MetaEntityManager.Instance.EquipmentData[availableEquipment[index]];
		}
	}


	/// <summary>
	/// MinValue and MaxValue bound an inclusive amount; Probability is a relative weight,
	/// normalised by the sum of all weights in play.
	/// </summary>
	[Serializable]
	public class RangeProbabilityPair
	{
		[SerializeField] private int minValue;
		[SerializeField] private int maxValue;
		[SerializeField] private float probability;

		public int MinValue => minValue;
		public int MaxValue => maxValue;
		public float Probability => probability;
	}

	/// <summary>
	/// Value is used as an equipment rarity; Probability is a relative weight among the entries of
	/// the items list.
	/// </summary>
	[Serializable]
	public class ValueProbabilityPair
	{
		[SerializeField] private int value;
		[SerializeField] private float probability;

		public int Value => value;
		public float Probability => probability;
	}

	[Serializable]
	public class Reward
	{
		[SerializeField] private int _gold;
		[SerializeField] private int _diamonds;
		[SerializeField] private EquipmentInfo _equipment;
		[SerializeField] private Booster _booster;
		[SerializeField] private RewardType _rewardClass;
		[SerializeField] private int _id;
		public PotentialReward PotentialReward { get; }
		public int Id => _id;
		public int Gold => _gold;
		public int Diamonds => _diamonds;
		public EquipmentInfo Equipment => _equipment;
		public RewardType RewardClass => _rewardClass;
		public Booster Booster => _booster;

		public Reward(PotentialReward potentialReward, int gold, int diamonds, EquipmentInfo equipment, RewardType rewardType)
		{
			PotentialReward = potentialReward;
			_gold = gold;
			_diamonds = diamonds;
			_equipment = equipment;
			_rewardClass = rewardType;
		}

		/// <summary>
		/// Does nothing without a player data manager; gold and diamonds are both added even when
		/// zero.
		/// </summary>
		public void Recieve()
		{
			if (ManagerSingleton<PlayerDataManager>.IsInstantiated)
			{
				ManagerSingleton<PlayerDataManager>.Instance.Gold += Gold;
				ManagerSingleton<PlayerDataManager>.Instance.Diamonds += Diamonds;
				if (Equipment != null)
				{
					if (!Equipment.HasBeenBought)
					{
						ManagerSingleton<PlayerDataManager>.Instance.EquipmentData.AddEquipment(Equipment);
					}
					else
					{
						// Equipment the player already owns is replaced by gold equal to its cost.
						ManagerSingleton<PlayerDataManager>.Instance.Gold += Equipment.Cost;
					}
				}

				if (_booster != null)
				{
					ManagerSingleton<PlayerDataManager>.Instance.BoosterData.AddBooster(_booster, 1);
				}
			}
		}

		/// <summary>
		/// GenerateReward produces only Gold, Diamonds, Skin and Weapon, and throws for any other
		/// value.
		/// </summary>
		public enum RewardType : int
		{
			Gold,
			Diamonds,
			Skin,
			Weapon,
			Booster,
			Multiple
		}
	}
}
