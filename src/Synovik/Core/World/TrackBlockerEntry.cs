using System;
using UnityEngine;

namespace Synovik.Core.World
{
	/// <summary>
	/// A track blocker of a chunk: its place along the chunk (0 at the start, 1 at the end) and
	/// what it blocks.
	/// </summary>
	[Serializable]
	public class TrackBlockerEntry
	{
		[Range(0, 1)] public float relativePosition;
		public bool blockLeft;
		public bool blockMid;
		public bool blockRight;
		public bool blockJump;
		public bool blockSlide;
	}
}
