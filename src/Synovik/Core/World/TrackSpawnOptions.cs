namespace Synovik.Core.World
{
	/// <summary>
	/// Where a chunk's coins go: nowhere, at its own coin positions, along a random lane (one
	/// free of obstacles for RandomWithNoObstacles) or along a given lane.
	/// </summary>
	public enum TrackSpawnOptions
	{
		NoSpawn,
		Custom,
		Random,
		RandomWithNoObstacles,
		Left,
		Middle,
		Right,
	}
}
