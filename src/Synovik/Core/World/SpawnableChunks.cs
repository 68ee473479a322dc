using System;
using System.Collections.Generic;
using System.Linq;

namespace Synovik.Core.World
{
	/// <summary>
	/// Chunks given as prefabs and as hash names; empty names and missing prefabs stand for
	/// nothing.
	/// </summary>
	[Serializable]
	public class SpawnableChunks
	{
		public List<string> PossibleChunkNames = new List<string>();
		public List<Chunk> PossibleChunks = new List<Chunk>();

		/// <summary>
		/// True when both share a chunk name or a chunk prefab.
		/// </summary>
		public bool Intersects(SpawnableChunks other)
		{
			return PossibleChunkNames.Any(chunkName => !string.IsNullOrEmpty(chunkName) && other.PossibleChunkNames.Contains(chunkName)) ||
			       PossibleChunks.Any(chunk => chunk != null && other.PossibleChunks.Contains(chunk));
		}
	}
}
