namespace Synovik.Core.World
{
	/// <summary>
	/// The exit of a chunk a successor is spawned at; the value is the number of quarter turns
	/// to the right.
	/// </summary>
	public enum SpawnDirection
	{
		Left = -1,
		Front = 0,
		Right = 1,
	}
}
