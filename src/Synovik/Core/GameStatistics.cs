using System;
using Synovik.Meta.Data;

namespace Synovik.Core
{
	/// <summary>
	/// The counters of one run. Score is priced by GameManager.RatingCoefficients and scaled by
	/// the rating income rate; coins are scaled by the coin income rate. At the end of a run they
	/// go to the player's wallet and lifetime statistics.
	/// </summary>
	public class GameStatistics
	{
		private float coinsPicked;
		private int diamondsPicked;
		private float score;
		private float distancePassed;

		private int zombiesKilled;
		private int normalZombiesKilled;
		private int patrollingZombiesKilled;
		private int shieldZombiesKilled;
		private int zombiesKilledBySwipe;
		private int zombiesKilledBySlide;
		private int zombiesKilledByJump;
		private int obstaclesDestroyed;
		private int boostersFound;
		private int boostersActivated;

		private float boosterRatingRate = 1f;
		private float weaponRatingRate = 1f;

		public event Action CoinCollectedEvent;
		public event Action DiamondCollectedEvent;
		public event Action ZombieKilledEvent;
		public event Action RateChanged;

		public int CoinsPicked => (int)coinsPicked;
		public int DiamondsPicked => diamondsPicked;
		public int Score => (int)score;

		public float CoinIncomeRate { get; private set; } = 1f;
		public float RatingIncomeRate => boosterRatingRate * weaponRatingRate;

		public void CoinCollected()
		{
			coinsPicked += CoinIncomeRate;
			AddScore(GameManager.RatingCoefficients.CoinPrice);
			CoinCollectedEvent?.Invoke();
		}

		public void DiamondCollected()
		{
			diamondsPicked++;
			DiamondCollectedEvent?.Invoke();
		}

		public void DistancePassed(float distance)
		{
			distancePassed += distance;
			AddScore(GameManager.RatingCoefficients.DistancePrice * distance);
		}

		public void ObstacleDestroyed()
		{
			obstaclesDestroyed++;
			AddScore(GameManager.RatingCoefficients.ObstaclePrice);
		}

		public void BoosterFound()
		{
			boostersFound++;
		}

		public void BoosterActivated()
		{
			boostersActivated++;
		}

		public void NormalZombieKilled()
		{
			normalZombiesKilled++;
			ZombieKilled(GameManager.RatingCoefficients.ZombiePrice);
		}

		public void PatrollingZombieKilled()
		{
			patrollingZombiesKilled++;
			ZombieKilled(GameManager.RatingCoefficients.ZombiePrice);
		}

		public void ShieldZombieKilled()
		{
			shieldZombiesKilled++;
			ZombieKilled(GameManager.RatingCoefficients.ArmorZombiePrice);
		}

		/// <summary>
		/// The way-of-kill counters come on top of the kind-of-enemy ones for the same kill.
		/// </summary>
		public void ZombiesKilledBySwipe()
		{
			zombiesKilledBySwipe++;
		}

		public void ZombiesKilledBySlide()
		{
			zombiesKilledBySlide++;
		}

		public void ZombiesKilledByJump()
		{
			zombiesKilledByJump++;
		}

		/// <summary>
		/// Boosters apply a multiplier and later its reciprocal.
		/// </summary>
		public void SetCoinIncomeMultiplier(float multiplier)
		{
			CoinIncomeRate *= multiplier;
			RateChanged?.Invoke();
		}

		/// <summary>
		/// Booster multipliers stack; a weapon's multiplier holds while it is active and is 1
		/// otherwise, so unequipping a weapon mid-boost clears it in one step.
		/// </summary>
		public void SetRatingIncomeMultiplier(float multiplier, bool isWeapon, bool isActive)
		{
			if (isWeapon)
			{
				weaponRatingRate = isActive ? multiplier : 1f;
			}
			else
			{
				boosterRatingRate *= multiplier;
			}

			RateChanged?.Invoke();
		}

		/// <summary>
		/// Hands the run to the player's data: coins and diamonds to the wallet, the best score as
		/// Rating, the counters to the lifetime statistics. Then starts a new run's counters with
		/// both rates back at 1.
		/// </summary>
		public void ApplyAndResetStatistics()
		{
			if (ManagerSingleton<PlayerDataManager>.IsInstantiated)
			{
				PlayerDataManager playerData = ManagerSingleton<PlayerDataManager>.Instance;
				playerData.Gold += CoinsPicked;
				playerData.Diamonds += DiamondsPicked;
				playerData.Rating = Math.Max(playerData.Rating, Score);
			}

			if (ManagerSingleton<StatisticsDataManager>.IsInstantiated)
			{
				StatisticsDataManager statistics = ManagerSingleton<StatisticsDataManager>.Instance;
				statistics.ZombiesKilled += zombiesKilled;
				statistics.NormalZombiesKilled += normalZombiesKilled;
				statistics.PatrollingZombiesKilled += patrollingZombiesKilled;
				statistics.ShieldZombiesKilled += shieldZombiesKilled;
				statistics.ZombiesKilledBySwipe += zombiesKilledBySwipe;
				statistics.ZombiesKilledBySlide += zombiesKilledBySlide;
				statistics.ZombiesKilledByJump += zombiesKilledByJump;
				statistics.ObstaclesDestroyed += obstaclesDestroyed;
				statistics.DistancePassed += (int)distancePassed;
				statistics.CoinsCollected += CoinsPicked;
				statistics.DiamondsCollected += DiamondsPicked;
				statistics.RatingCollected += Score;
				statistics.BoostersFound += boostersFound;
				statistics.BoostersActivated += boostersActivated;
			}

			coinsPicked = 0;
			diamondsPicked = 0;
			score = 0;
			distancePassed = 0;
			zombiesKilled = 0;
			normalZombiesKilled = 0;
			patrollingZombiesKilled = 0;
			shieldZombiesKilled = 0;
			zombiesKilledBySwipe = 0;
			zombiesKilledBySlide = 0;
			zombiesKilledByJump = 0;
			obstaclesDestroyed = 0;
			boostersFound = 0;
			boostersActivated = 0;

			CoinIncomeRate = 1f;
			boosterRatingRate = 1f;
			weaponRatingRate = 1f;
			RateChanged?.Invoke();
		}

		/// <summary>
		/// A run still going when the application quits keeps what it collected.
		/// </summary>
		public void ApplicationQuits()
		{
			if (GameManager.IsInGame)
			{
				ApplyAndResetStatistics();
			}
		}

		private void ZombieKilled(int price)
		{
			zombiesKilled++;
			AddScore(price);
			ZombieKilledEvent?.Invoke();
		}

		private void AddScore(float points)
		{
			score += points * RatingIncomeRate;
		}
	}
}
