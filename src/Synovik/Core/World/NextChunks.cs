using System;
using GALMEZA.StandardExtensions;
using UnityEngine;

namespace Synovik.Core.World
{
	/// <summary>
	/// The chunks that may follow a chunk at one of its exits, as prefabs or as names of the
	/// world generator's chunk hashes.
	/// </summary>
	[Serializable]
	public class NextChunks
	{
		[SerializeField] private Chunk[] nextChunks = new Chunk[0];
		[SerializeField] private string[] nextChunkNames = new string[0];

		/// <summary>
		/// A random one of the prefabs, null when there are none.
		/// </summary>
		public Chunk NextRandomChunk => RandomExtentions.Element(nextChunks);

		/// <summary>
		/// A random one of the names, "" when there are none.
		/// </summary>
		public string NextRandomChunkName => RandomExtentions.Element(nextChunkNames);
	}
}
