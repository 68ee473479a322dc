using System;
using Synovik.Core.Props.Enemies;
using UnityEngine;

namespace Synovik.Core.World
{
	/// <summary>
	/// An enemy of a chunk: its prefab or hash name, lane (-1, 0, 1), place along the chunk (0 at
	/// the start, 1 at the end) and the difficulty range it spawns in.
	/// </summary>
	[Serializable]
	public class EnemyEntry
	{
		public string enemyName;
		public Enemy enemy;
		public int track;
		[Range(0, 1)] public float relativePosition;
		[Range(0, 1)] public float minDifficultyToSpawn;
		[Range(0, 1)] public float maxDifficultyToSpawn = 1;

		public Vector3 LocalSpawnPosition(float chunkLength, float trackWidth)
		{
			return new Vector3(track * trackWidth, 0, relativePosition * chunkLength);
		}
	}
}
