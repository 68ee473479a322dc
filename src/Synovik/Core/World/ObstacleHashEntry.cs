using System;
using Synovik.Core.Props.Obstacles;

namespace Synovik.Core.World
{
	/// <summary>
	/// A name the chunks may give in place of a prefab, with the prefab it stands for.
	/// </summary>
	[Serializable]
	public class ObstacleHashEntry
	{
		public string ObstacleName;
		public Obstacle ObstaclePrefab;
	}
}
