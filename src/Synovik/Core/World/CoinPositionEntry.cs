using System;
using UnityEngine;

namespace Synovik.Core.World
{
	/// <summary>
	/// A coin of a chunk with Custom coins: its position from the chunk start and the difficulty
	/// range it spawns in.
	/// </summary>
	[Serializable]
	public class CoinPositionEntry
	{
		[SerializeField] private Vector3 coinPosition = default;
		[SerializeField, Range(0, 1)] private float minDifficultyToSpawn = 0;
		[SerializeField, Range(0, 1)] private float maxDifficultyToSpawn = 1;

		public Vector3 CoinPosition => coinPosition;
		public float MinDifficultyToSpawn => minDifficultyToSpawn;
		public float MaxDifficultyToSpawn => maxDifficultyToSpawn;
	}
}
