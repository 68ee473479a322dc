using System;

namespace Synovik.Core.World
{
	/// <summary>
	/// A name the chunks may give in place of a prefab, with the prefab it stands for.
	/// </summary>
	[Serializable]
	public class ChunkHashEntry
	{
		public string ChunkName;
		public Chunk ChunkPrefab;
	}
}
