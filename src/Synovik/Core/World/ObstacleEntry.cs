using System;
using Synovik.Core.Props.Obstacles;
using UnityEngine;

namespace Synovik.Core.World
{
	/// <summary>
	/// An obstacle of a chunk: its prefab or hash name, lane (-1, 0, 1), place along the chunk
	/// (0 at the start, 1 at the end), the difficulty range it spawns in and the respawn
	/// correction it hands to the obstacle.
	/// </summary>
	[Serializable]
	public class ObstacleEntry
	{
		public string obstacleName;
		public Obstacle obstacle;
		public int track;
		[Range(0, 1)] public float relativePosition;
		[Range(0, 1)] public float minDifficultyToSpawn;
		[Range(0, 1)] public float maxDifficultyToSpawn = 1;

		[Header("Respawn correction")]
		public bool correctsRespawn;
		public int spawnTrack;
		public float spawnDistance;
		public bool damagesInvincibility;

		public Vector3 LocalSpawnPosition(float chunkLength, float trackWidth)
		{
			return new Vector3(track * trackWidth, 0, relativePosition * chunkLength);
		}
	}
}
