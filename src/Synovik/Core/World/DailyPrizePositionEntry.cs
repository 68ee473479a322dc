using System;
using UnityEngine;

namespace Synovik.Core.World
{
	/// <summary>
	/// A place of a chunk where a daily prize may spawn, from the chunk start.
	/// </summary>
	[Serializable]
	public class DailyPrizePositionEntry
	{
		[SerializeField] private Vector3 prizePosition = default;

		public Vector3 PrizePosition => prizePosition;
	}
}
