using System;
using UnityEngine;

namespace Synovik.Core.World
{
	/// <summary>
	/// A booster place of a chunk: which booster, when it spawns, its lane (-1, 0, 1), place
	/// along the chunk (0 at the start, 1 at the end) and the difficulty range it spawns in.
	/// </summary>
	[Serializable]
	public class BoosterEntry
	{
		public enum BoosterSpawnLogic
		{
			/// <summary> Every time the chunk spawns. </summary>
			Always,
			/// <summary> Only when one of PresentedChunks can follow the chunk. </summary>
			ByPresentedChunks,
			/// <summary> When the run has passed the next booster distance. </summary>
			ByRange,
		}

		public enum BoosterType
		{
			Magnet,
			Weapon,
			Other,
		}

		[SerializeField] private BoosterSpawnLogic spawnLogic = default;
		[SerializeField] private BoosterType boosterClass = default;
		[SerializeField] private SpawnableChunks presentedChunks = new SpawnableChunks();
		public int track;
		[Range(0, 1)] public float relativePosition;
		[Range(0, 1)] public float minDifficultyToSpawn;
		[Range(0, 1)] public float maxDifficultyToSpawn = 1;

		public BoosterSpawnLogic SpawnLogic => spawnLogic;
		public BoosterType BoosterClass => boosterClass;
		public SpawnableChunks PresentedChunks => presentedChunks;

		public Vector3 LocalSpawnPosition(float chunkLength, float trackWidth)
		{
			return new Vector3(track * trackWidth, 0, relativePosition * chunkLength);
		}
	}
}
