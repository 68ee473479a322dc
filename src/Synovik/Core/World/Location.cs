using UnityEngine;

namespace Synovik.Core.World
{
	/// <summary>
	/// A set of chunks that belong together, with the range of chunks it lasts.
	/// </summary>
	public class Location : ScriptableObject
	{
		[SerializeField] private int minLength = default;
		[SerializeField] private int maxLength = default;

		public int MinLength => minLength;
		public int MaxLength => maxLength;
	}
}
