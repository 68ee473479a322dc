using System;
using Synovik.Core.Props.Obstacles;
using UnityEngine;

namespace Synovik.Core.World
{
	/// <summary>
	/// A dynamic obstacle of a chunk: its prefab or hash name, lane (-1, 0, 1), place along the
	/// chunk (0 at the start, 1 at the end), the difficulty range it spawns in and the player
	/// distance that activates it.
	/// </summary>
	[Serializable]
	public class DynamicObstacleEntry
	{
		[SerializeField] private DynamicObstacle dynamicObstacle = default;
		[SerializeField] private string dynamicObstacleName = default;
		[SerializeField] private float activationRange = default;
		public int track;
		[Range(0, 1)] public float relativePosition;
		[Range(0, 1)] public float minDifficultyToSpawn;
		[Range(0, 1)] public float maxDifficultyToSpawn = 1;

		public DynamicObstacle DynamicObstacle => dynamicObstacle;
		public string DynamicObstacleName => dynamicObstacleName;
		public float ActivationRange => activationRange;

		public Vector3 LocalSpawnPosition(float chunkLength, float trackWidth)
		{
			return new Vector3(track * trackWidth, 0, relativePosition * chunkLength);
		}
	}
}
