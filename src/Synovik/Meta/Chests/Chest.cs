using System;
using UnityEngine;

namespace Synovik.Meta.Chests
{
	/// <summary>
	/// A chest's price: what PotentialReward charges to open it and bases its reroll cost on.
	/// </summary>
	[Serializable]
	public class Chest
	{
		public enum CostType
		{
			Gold,
			Diamonds
		}

		[SerializeField] private int cost;
		[SerializeField] private CostType costCurrency;

		public int Cost => cost;
		public CostType CostCurrency => costCurrency;
	}
}
