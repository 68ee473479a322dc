using System;
using Synovik.Core.Props.Obstacles;
using UnityEngine;

namespace Synovik.Core.World
{
	/// <summary>
	/// A platform of a chunk shown only in a difficulty range.
	/// </summary>
	[Serializable]
	public class OptionalPlatformEntry
	{
		[SerializeField] private OptionalPlatform platform = default;
		[Range(0, 1)] public float minDifficultyToSpawn;
		[Range(0, 1)] public float maxDifficultyToSpawn = 1;

		public OptionalPlatform Platform => platform;
	}
}
