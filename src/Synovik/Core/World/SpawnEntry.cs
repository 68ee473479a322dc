using UnityEngine;

namespace Synovik.Core.World
{
	/// <summary>
	/// A successor queued at an exit of a spawned chunk. The chunk to spawn is picked once, when
	/// the entry is made, so every later read names the same chunk.
	/// </summary>
	public class SpawnEntry
	{
		public Chunk ParentChunk { get; }
		public Vector3 Position { get; }
		public SpawnDirection SpawnDirection { get; }
		public Chunk ChunkToSpawn { get; }
		public string ChunkNameToSpawn { get; }

		public int SpawnDirectionValue => (int)SpawnDirection;

		public SpawnEntry(Chunk parentChunk, Vector3 position, SpawnDirection spawnDirection)
		{
			ParentChunk = parentChunk;
			Position = position;
			SpawnDirection = spawnDirection;

			NextChunks nextChunks = spawnDirection == SpawnDirection.Left ? parentChunk.LeftNextChunks
				: spawnDirection == SpawnDirection.Right ? parentChunk.RightNextChunks
				: parentChunk.FrontNextChunks;
			ChunkToSpawn = nextChunks.NextRandomChunk;
			ChunkNameToSpawn = nextChunks.NextRandomChunkName;
		}
	}
}
