using System.Collections.Generic;
using System.Linq;
using Synovik.Core.Props;
using Synovik.Core.Props.Enemies;
using Synovik.Core.Props.Obstacles;
using GALMEZA.ObjectPooling;
using GALMEZA.StandardExtensions;
using UnityEngine;

namespace Synovik.Core.World
{
	/// <summary>
	/// A pooled piece of track. Its origin is its start; its end, turn exits and props are set
	/// relative to it and turned with it.
	/// </summary>
	[AddComponentMenu("Synovik/World/Chunk")]
	public class Chunk : PoolableObject
	{
		[SerializeField] private Location location = default;
		[SerializeField] private Vector3 endLocalPosition = default;
		[SerializeField] private float trackWidth = 2.5f;

		[Header("Next chunks")]
		[SerializeField] private NextChunks frontNextChunks = new NextChunks();
		[SerializeField] private bool hasLeftChunk = default;
		[SerializeField] private NextChunks leftNextChunks = new NextChunks();
		[SerializeField] private Transform leftChunkPosition = default;
		[SerializeField] private float leftChunkRadius = default;
		[SerializeField] private bool spawnCoinsOnLeftChunk = default;
		[SerializeField] private Vector3[] leftRotationCoinPositions = new Vector3[0];
		[SerializeField] private bool hasRightChunk = default;
		[SerializeField] private NextChunks rightNextChunks = new NextChunks();
		[SerializeField] private Transform rightChunkPosition = default;
		[SerializeField] private float rightChunkRadius = default;
		[SerializeField] private bool spawnCoinsOnRightChunk = default;
		[SerializeField] private Vector3[] rightRotationCoinPositions = new Vector3[0];

		[Header("Props")]
		[SerializeField] private TrackSpawnOptions spawnOptions = default;
		[SerializeField] private CoinPositionEntry[] coinPositionEntries = new CoinPositionEntry[0];
		[SerializeField] private OptionalPlatformEntry[] optionalPlatformEntries = new OptionalPlatformEntry[0];
		public ObstacleEntry[] obstacleArray = new ObstacleEntry[0];
		public EnemyEntry[] enemyArray = new EnemyEntry[0];
		public TrackBlockerEntry[] trackBlockerArray = new TrackBlockerEntry[0];
		public BoosterEntry[] boostersArray = new BoosterEntry[0];
		[SerializeField] private DailyPrizePositionEntry[] dailyPrizePositionEntries = new DailyPrizePositionEntry[0];
		[SerializeField] private DynamicObstacleEntry[] dynamicObstacles = new DynamicObstacleEntry[0];

		private readonly List<Currency> parentedCoins = new List<Currency>();
		private readonly List<Obstacle> parentedObstacles = new List<Obstacle>();
		private readonly List<Enemy> parentedEnemies = new List<Enemy>();
		private readonly List<TrackBlocker> parentedTrackBlockers = new List<TrackBlocker>();
		private readonly List<PickUpBooster> parentedPickUpBoosters = new List<PickUpBooster>();
		private readonly List<DailyPrize> parentedDailyPrizes = new List<DailyPrize>();
		private readonly List<DynamicObstacle> parentedDynamicObstacles = new List<DynamicObstacle>();

		public Location Location => location;
		public float TrackWidth => trackWidth;

		/// <summary>
		/// Path length from the first chunk of the track to this one's start; set by the world
		/// generator when the chunk is spawned.
		/// </summary>
		public float SpawnDistance { get; set; }

		public Quaternion Rotation => transform.rotation;
		public Vector3 StartGlobalPosition => transform.position;
		public Vector3 EndLocalPosition => endLocalPosition;
		public Vector3 EndGlobalPosition => GetGlobalSpawnPosition(endLocalPosition);

		/// <summary>
		/// From start to end; its magnitude is the chunk length.
		/// </summary>
		public Vector3 ForwardDirection => EndGlobalPosition - StartGlobalPosition;
		public Vector3 ForwardDirectionNormalized => ForwardDirection.normalized;

		/// <summary>
		/// Lane axis: lane k sits k * TrackWidth along it from the centre line.
		/// </summary>
		public Vector3 RightDirectionNormalized => Rotation * Vector3.right;

		public NextChunks FrontNextChunks => frontNextChunks;
		public NextChunks LeftNextChunks => leftNextChunks;
		public NextChunks RightNextChunks => rightNextChunks;

		public bool HasLeftChunk => hasLeftChunk;
		public bool HasRightChunk => hasRightChunk;
		public Transform LeftChunkPosition => leftChunkPosition;
		public Transform RightChunkPosition => rightChunkPosition;
		public float LeftChunkRadius => leftChunkRadius;
		public float RightChunkRadius => rightChunkRadius;
		public bool SpawnCoinsOnLeftChunk => spawnCoinsOnLeftChunk;
		public bool SpawnCoinsOnRightChunk => spawnCoinsOnRightChunk;

		/// <summary>
		/// World positions of the coins along the left turn.
		/// </summary>
		public IEnumerable<Vector3> LeftRotationCoinPositions =>
			leftRotationCoinPositions.Select(position => GetGlobalSpawnPosition(position));

		/// <summary>
		/// World positions of the coins along the right turn.
		/// </summary>
		public IEnumerable<Vector3> RightRotationCoinPositions =>
			rightRotationCoinPositions.Select(position => GetGlobalSpawnPosition(position));

		public TrackSpawnOptions SpawnOptions => spawnOptions;
		public IEnumerable<CoinPositionEntry> CoinPositionEntries => coinPositionEntries;
		public IEnumerable<OptionalPlatformEntry> OptionalPlatformEntriesEntries => optionalPlatformEntries;
		public DailyPrizePositionEntry[] DailyPrizePositionEntries => dailyPrizePositionEntries;
		public IEnumerable<DynamicObstacleEntry> DynamicObstacles => dynamicObstacles;

		public List<Currency> ParentedCoins => parentedCoins;
		public List<Obstacle> ParentedObstacles => parentedObstacles;
		public List<Enemy> ParentedEnemies => parentedEnemies;
		public List<TrackBlocker> ParentedTrackBlockers => parentedTrackBlockers;
		public List<PickUpBooster> ParentedPickUpBoosters => parentedPickUpBoosters;
		public List<DailyPrize> ParentedDailyPrizes => parentedDailyPrizes;
		public List<DynamicObstacle> ParentedDynamicObstacles => parentedDynamicObstacles;

		/// <summary>
		/// Turns a position local to the chunk start into a world one; snapped positions are put
		/// on the level surface below or above them.
		/// </summary>
		public Vector3 GetGlobalSpawnPosition(Vector3 localPosition, bool snapToGround = false)
		{
			Vector3 globalPosition = StartGlobalPosition + Rotation * localPosition;
			return snapToGround ? WorldGenerator.GetCorrectedSpawnPosition(globalPosition) : globalPosition;
		}

		/// <summary>
		/// The point of the chunk's centre line nearest to the given one.
		/// </summary>
		public Vector3 PointOnChunkLine(Vector3 point)
		{
			return MathFunctions.NormalProjectionPointToLine(point, StartGlobalPosition, EndGlobalPosition);
		}

		/// <summary>
		/// The nearest enemy of this chunk on the given track and in front of the origin, or null.
		/// </summary>
		public Enemy ClosestEnemy(Transform origin, int track)
		{
			return parentedEnemies
				.Where(enemy => Mathf.Abs(enemy.CurrentTrack - track) < 0.1f && origin.IsLookingAt(enemy.transform))
				.OrderBy(enemy => Vector3.Distance(origin.position, enemy.transform.position))
				.FirstOrDefault();
		}

		public void ResetDynamicObstacles()
		{
			foreach (DynamicObstacle dynamicObstacle in parentedDynamicObstacles)
			{
				dynamicObstacle.ResetState();
			}
		}

		/// <summary>
		/// Returns every prop still linked to this chunk to its pool, since the chunk itself is
		/// reused. Props already back in their pool are skipped.
		/// </summary>
		public void DestoryParentedProps()
		{
			DestroyProps(parentedCoins);
			DestroyProps(parentedObstacles);
			DestroyProps(parentedEnemies);
			DestroyProps(parentedTrackBlockers);
			DestroyProps(parentedPickUpBoosters);
			DestroyProps(parentedDailyPrizes);
			DestroyProps(parentedDynamicObstacles);
		}

		private static void DestroyProps<T>(List<T> props) where T : PoolableObject
		{
			foreach (T prop in props.ToArray())
			{
				if (prop != null && prop.gameObject.activeSelf)
				{
					prop.Destroy();
				}
			}

			props.Clear();
		}
	}
}
