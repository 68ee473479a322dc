using UnityEngine;

namespace Synovik.Core.World
{
	/// <summary>
	/// A spawned chunk waiting to be returned to its pool once the player is far from both its
	/// ends.
	/// </summary>
	public class DespawnEntry
	{
		public Chunk SpawnedChunk { get; }
		public Vector3 StartGlobalPosition { get; }
		public Vector3 EndGlobalPosition { get; }

		public DespawnEntry(Chunk spawnedChunk)
		{
			SpawnedChunk = spawnedChunk;
			StartGlobalPosition = spawnedChunk.StartGlobalPosition;
			EndGlobalPosition = spawnedChunk.EndGlobalPosition;
		}
	}
}
