/*
 * Streams an endless track of pooled chunk prefabs around the running player and fills each new
 * chunk with coins, obstacles, enemies, track blockers, boosters, daily prizes, dynamic obstacles
 * and turn rotators. Start builds name-to-prefab tables, can warm the pools, then calls
 * ResetChunks, which spawns the first chunk at the origin. Each spawned chunk adds a DespawnEntry
 * for itself and a SpawnEntry for each front, left or right exit. Update generates queued exits
 * near the player, drops queued exits left far behind and removes chunks whose two ends are both
 * out of range. Every prop is added to its chunk's lists so it can be released with the chunk, and
 * turns run as a coroutine started by RotateWorld.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Synovik.Core.Props.Enemies;
using Synovik.Core.Props.Obstacles;
using Synovik.Meta.Economics;
using Synovik.Meta.Data;
using NaughtyAttributes;
using GALMEZA.ObjectPooling;
using Synovik.Core.Props;
using static GALMEZA.StandardExtensions.MathFunctions;
using UnityEngine;
using static GALMEZA.StandardExtensions.RandomExtentions;

namespace Synovik.Core.World
{
	[AddComponentMenu("Synovik/World/World generator")]
	public class WorldGenerator : MonoBehaviour
	{
		/// <summary>
		/// First chunk of a normal run, used by the parameterless GenerateChunk whenever the
		/// tutorial chunk is not chosen.
		/// </summary>
		[SerializeField] private Chunk startingChunk    = default;
		[SerializeField] private bool ignoreTutorial    = default;
		/// <summary>
		/// Chosen as the first chunk only when PlayerDataManager exists, its TutorialPassed is
		/// false and ignoreTutorial is off.
		/// </summary>
		[SerializeField] private Chunk tutorialChunk    = default;
		/// <summary>
		/// Layers hit by the downward raycast in GetCorrectedSpawnPosition, which snaps props onto
		/// the track surface.
		/// </summary>
		[SerializeField] private LayerMask levelLayer   = default;

		[SerializeField] private Currency coinPrefab          = default;
		[SerializeField] private Currency diamondPrefab          = default;

		/// <summary>
		/// Compared with Random.Range(0f, 1f) once per coin in GetCorrectCurrency, so 0.05 turns
		/// roughly one coin in twenty into a diamond and 0 gives none.
		/// </summary>
		[SerializeField]                private float   diamondProbability       = default;
		[SerializeField]                private TrackBlocker   trackBlockerPrefab       = default;
		[SerializeField]                private ChunkRotator   chunkRotatorPrefab       = default;
		/// <summary>
		/// Spacing of generated coin rows. A 10-unit chunk with spacing 2 runs i from 0 to 4 and
		/// gets five coins; an 11-unit chunk gets six, because the loop tests i &lt; 5.5.
		/// </summary>
		[Range(.1f, 10)] [SerializeField]   private float      coinDistance             = default;
		/// <summary>
		/// Degrees per second added to the shared Currency.RotateAngle in Update, so every coin
		/// turns in step.
		/// </summary>
		[SerializeField]                    private float      coinRotateSpeed          = default;
		[SerializeField]                    private bool      debugNotSpawnedCoins        = default;

		/// <summary>
		/// With the flag set, obstacles, enemies and dynamic obstacles come from the dictionaries
		/// built in Start by entry name; without it they come from each entry's own prefab
		/// reference. The chunk flag does the same for next chunks and also decides which field
		/// marks a front exit.
		/// </summary>
		[Header("Chunk spawn kostils")]
		[SerializeField] private bool                       useHashesOverPrefabs      = default;
		[SerializeField] private ObstacleHashEntry[]        obstacleHashes            = default;
		[SerializeField] private EnemyHashEntry[]           enemyHashes               = default;
		[SerializeField] private DynamicObstacleHashEntry[] dynamicObstacleHashes     = default;
		[SerializeField] private bool                       useChunkHashesOverPrefabs = default;
		[SerializeField] private ChunkHashEntry[]           chunkHashes               = default;
		
		/// <summary>
		/// Queued exits closer than this to the player are generated in Update.
		/// </summary>
		[SerializeField] private int maxGenerationDistance = 50;
		/// <summary>
		/// A chunk is removed once both its ends are farther than this; queued exits are dropped
		/// beyond twice this distance.
		/// </summary>
		[SerializeField] private int maxRemovalDistance = 20;

		/// <summary>
		/// ByRange boosters appear once a chunk's SpawnDistance passes the current threshold, which
		/// starts at startBoosterSpawnDistance and grows by midBoosterSpawnDistance after each one:
		/// 1000, then 3500, then 6000.
		/// </summary>
		[Header("Boosters")]
		[SerializeField] private PickUpBooster magnetBooster       = default;
		[SerializeField] private PickUpBooster weaponBooster       = default;
		[SerializeField] private List<PickUpBooster> otherBoosters = default;
		[SerializeField] private float startBoosterSpawnDistance   = 1000f;
		[SerializeField] private float midBoosterSpawnDistance     = 2500f;

		/// <summary>
		/// The first prize threshold is drawn from the start range in ResetChunks; after each prize
		/// it grows by a draw from the mid range, so 700 might be followed by 700 plus something
		/// between 1000 and 5000.
		/// </summary>
		[Header("Daily prizes")]
		[SerializeField] private DailyPrize dailyPrizePrefab = default;
		[SerializeField] private float startDailyMinSpawnDistance   = 500;
		[SerializeField] private float startDailyMaxSpawnDistance   = 1000;
		[SerializeField] private float midDailyPrizeMinSpawnDistance = 1000;
		[SerializeField] private float midDailyPrizeMaxSpawnDistance = 5000;

		/// <summary>
		/// Instance counts PreloadEntity spawns and releases for every chunk, obstacle and enemy
		/// prefab in the hash arrays.
		/// </summary>
		[Header("Entity preload")]
		[SerializeField] private bool preloadEntitiesBeforeStart = false;
		[SerializeField, ShowIf(nameof(preloadEntitiesBeforeStart))] private int chunkPreloadCount    = 0;
		[SerializeField, ShowIf(nameof(preloadEntitiesBeforeStart))] private int enemyPreloadCount    = 0;
		[SerializeField, ShowIf(nameof(preloadEntitiesBeforeStart))] private int obstaclePreloadCount = 0;

		/// <summary>
		/// Live chunks, oldest first, because chunks are appended as they spawn and RemoveOldChunk
		/// takes index 0.
		/// </summary>
		private List<Chunk>       generatedChunks;
		
		/// <summary>
		/// Exits not yet built. Entries are removed when generated or when far behind.
		/// </summary>
		private List<SpawnEntry>  chunksToSpawn;
		private List<DespawnEntry> chunksToDespawn;
		/// <summary>
		/// Newest chunk. CurrentTrackWidth reads it, and it is set before that chunk's props are
		/// placed.
		/// </summary>
		private Chunk             lastSpawnedChunk;

		/// <summary>
		/// When a chunk from another Location spawns, a planned length is drawn and the running
		/// length goes back to 0.
		/// </summary>
		private Location          currentLocation;
		private int               currentLocationLength;
		private int               plannedLocationLength;

		private float             currentBoosterSpawnDistance;
		private float currentDailyPrizeSpawnDistance;
		private float             currentCoinRotateAngle;

		/// <summary>
		/// Dynamic obstacles spawned but not yet activated. Update activates them one at a time as
		/// the player enters their ActivationRange.
		/// </summary>
		private List<DynamicObstacle>   dynamicObstaclesWaitList;
		/// <summary>
		/// Set in ResetChunks. Chunk streaming in Update runs only while it is true.
		/// </summary>
		private bool                    canUpdateChunks;

		/// <summary>
		/// Looked up once in Start. When it is null, no daily prizes spawn.
		/// </summary>
		private Shop                    shop;

		public List<Chunk> GeneratedChunks => generatedChunks;

		public event System.Action<Chunk> ChunkGenerated;
		
		public float CoinDistance => coinDistance;

		/// <summary>
		/// Falls back to 2.5 before any chunk exists.
		/// </summary>
		public float CurrentTrackWidth => lastSpawnedChunk != null ? lastSpawnedChunk.TrackWidth : 2.5f;

		public bool IgnoreTutorial => ignoreTutorial;

		/// <summary>
		/// Builds a new list on each read by concatenating the enemies of every live chunk in chunk
		/// order, so callers can change it without touching the chunks.
		/// </summary>
		public List<Enemy> CurrentEnemies
		{
			get
			{
				List<Enemy> enemies = new List<Enemy>();
				generatedChunks.ForEach(chunk => enemies.AddRange(chunk.ParentedEnemies));
				return enemies;
			}
		}

		private float currentWorldAngle = 0;
		private Coroutine playerRotationCoroutine;

		/// <summary>
		/// Filled in Start with Add, which throws on a repeated key, so each name may appear only
		/// once in its hash array.
		/// </summary>
		private Dictionary<string, Obstacle>                   obstacleDictionary;
		private Dictionary<string, Enemy>                      enemyDictionary;
		private Dictionary<string, Chunk>                      chunkDictionary;
		private Dictionary<string, DynamicObstacle>            dynamicObstacleDictionary;
		
		private void Start()
		{
			#region Dictionary population

			obstacleDictionary = new Dictionary<string, Obstacle>();
			foreach (ObstacleHashEntry entry in obstacleHashes)
			{
				obstacleDictionary.Add(entry.ObstacleName, entry.ObstaclePrefab);
			}
			
			enemyDictionary = new Dictionary<string, Enemy>();
			foreach (EnemyHashEntry entry in enemyHashes)
			{
				enemyDictionary.Add(entry.EnemyName, entry.EnemyPrefab);
			}
			
			chunkDictionary = new Dictionary<string, Chunk>();
			foreach (ChunkHashEntry entry in chunkHashes)
			{
				chunkDictionary.Add(entry.ChunkName, entry.ChunkPrefab);
			}
			
			dynamicObstacleDictionary = new Dictionary<string, DynamicObstacle>();
			foreach (DynamicObstacleHashEntry entry in dynamicObstacleHashes)
			{
				dynamicObstacleDictionary.Add(entry.DynamicObstacleName, entry.DynamicObstacle);
			}
			#endregion
			
			// Runs before ResetChunks, so the pool instances are spawned and released before the
			// first chunk and its props are generated.
			if (preloadEntitiesBeforeStart)
			{
				PreloadEntities();
			}

			// Searched for once. A shop added to the scene later is never seen.
			shop = FindObjectOfType<Shop>();
			
			// Creates the spawn, despawn and wait lists Update iterates and sets canUpdateChunks,
			// then spawns the first chunk.
			ResetChunks();
			currentCoinRotateAngle = 0;			
		}

		private void Update()
		{
			// Chunks are built and removed only while the player runs. Coin rotation and dynamic
			// obstacle activation below still run every frame.
			if (canUpdateChunks && GameManager.PlayerCharacter.IsRunning)
			{
				// GenerateChunk removes the entry at index i and appends the new chunk's exits, so
				// the list changes inside this loop. Appended exits are tested in the same pass,
				// and the entry that shifts into index i waits for a later frame.
				for (int i = 0; i < chunksToSpawn.Count; i++)
				{
					SpawnEntry spawnEntry = chunksToSpawn[i];
					if (Vector3.Distance(spawnEntry.Position, GameManager.PlayerCharacter.transform.position) < maxGenerationDistance)
					{
						GenerateChunk(spawnEntry);
					}
				}

				// Drops exits the player has moved away from, such as a side branch that was not
				// taken. With maxRemovalDistance 20, entries more than 40 units away are
				// discarded.
				for (int i = 0; i < chunksToSpawn.Count; i++)
				{
					SpawnEntry spawnEntry = chunksToSpawn[i];
					if (Vector3.Distance(spawnEntry.Position, GameManager.PlayerCharacter.transform.position) > maxRemovalDistance * 2)
					{
						chunksToSpawn.Remove(spawnEntry);
					}
				}

				// Both ends must be out of range, so a long chunk whose start is 30 units behind
				// but whose end is 5 ahead is kept.
				for (int i = 0; i < chunksToDespawn.Count; i++)
				{
					DespawnEntry despawnEntry = chunksToDespawn[i];
					if (Vector3.Distance(despawnEntry.StartGlobalPosition, GameManager.PlayerCharacter.transform.position) > maxRemovalDistance && 
						Vector3.Distance(despawnEntry.EndGlobalPosition, GameManager.PlayerCharacter.transform.position) > maxRemovalDistance)
					{
						RemoveChunk(despawnEntry);
					}
				}
			}

			// Mathf.Repeat keeps the angle in [0, 360), so 350 plus 20 becomes 10.
			currentCoinRotateAngle = Mathf.Repeat(currentCoinRotateAngle += Time.deltaTime * coinRotateSpeed, 360);
			Currency.RotateAngle = currentCoinRotateAngle;
			
			// At most one obstacle activates per frame. The break is needed because removing from
			// the list invalidates the foreach enumerator.
			foreach (DynamicObstacle waitingObstacle in dynamicObstaclesWaitList)
			{
				if (Vector3.Distance(waitingObstacle.Position, GameManager.PlayerCharacter.transform.position) <
				    waitingObstacle.ActivationRange)
				{
					waitingObstacle.Activate();
					dynamicObstaclesWaitList.Remove(waitingObstacle);
					break;
				}
			}
		}

		/// <summary>
		/// Sets the player's blockers from the rotator's side, with the middle argument always
		/// true, then starts the turn. The coroutine handle is kept so ResetChunks can stop a turn
		/// in progress.
		/// </summary>
		public void RotateWorld(ChunkRotator rotator)
		{
			GameManager.PlayerCharacter.SetTrackBlockers(!rotator.IsLeft, true, rotator.IsLeft);
			playerRotationCoroutine = StartCoroutine(PlayerRotation(rotator));
		}

		/// <summary>
		/// Asks the chunks oldest first and returns the first non-null answer, so the result is the
		/// closest enemy within the first chunk that reports one. It is null when no chunk does.
		/// </summary>
		public Enemy ClosestEnemy(Transform origin, int track)
		{
			Enemy enemy = null;
			for (int i = 0; enemy == null && i < generatedChunks.Count; i++)
			{
				enemy = generatedChunks[i].ClosestEnemy(origin, track);
			}

			return enemy;
		}

		/// <summary>
		/// Restarts the world by stopping any turn, removing every live chunk, replacing all lists,
		/// redrawing the booster and daily prize thresholds and spawning a fresh first chunk.
		/// </summary>
		public void ResetChunks()
		{
			if (playerRotationCoroutine != null)
			{
				StopCoroutine(playerRotationCoroutine);
			}
			
			lastSpawnedChunk = null;
			
			// On the first call from Start generatedChunks is still null, so the removal loop is
			// skipped.
			if (generatedChunks != null)
			{
				while (generatedChunks.Count > 0)
				{
					RemoveOldChunk();
				}
			}

			generatedChunks = new List<Chunk>();
			chunksToSpawn = new List<SpawnEntry>();
			chunksToDespawn = new List<DespawnEntry>();
			dynamicObstaclesWaitList = new List<DynamicObstacle>();
			canUpdateChunks = true;

			currentBoosterSpawnDistance = startBoosterSpawnDistance;
			currentDailyPrizeSpawnDistance = Random.Range(startDailyMinSpawnDistance, startDailyMaxSpawnDistance);
			
			// Must come last, because GenerateChunk adds to the lists created just above.
			GenerateChunk();
		}

		#region Chunk manipulations
		
		/// <summary>
		/// Places the tutorial or starting chunk at the origin with zero yaw and a SpawnDistance of
		/// 0, which starts the distance count for boosters and prizes.
		/// </summary>
		private void GenerateChunk()
		{
			Chunk spawnChunk = (ManagerSingleton<PlayerDataManager>.IsInstantiated && 
			                   !ManagerSingleton<PlayerDataManager>.Instance.TutorialPassed && 
			                    !ignoreTutorial)
				? tutorialChunk
				: startingChunk;
			GenerateChunk(spawnChunk, Vector3.zero, 0, 0);
		}

		private void GenerateChunk(SpawnEntry spawnEntry)
		{
			// A missing chunk name logs a warning and returns without removing the entry. The
			// entry stays queued and is tried again each frame until Update's distance pruning
			// drops it.
			if (useChunkHashesOverPrefabs && !chunkDictionary.ContainsKey(spawnEntry.ChunkNameToSpawn))
			{
				Debug.LogWarning($"Chunk {spawnEntry.ParentChunk} missing chunk name on direction {spawnEntry.SpawnDirection}, got: {spawnEntry.ChunkNameToSpawn}");
				return;
			}

			// The yaw is the parent's yaw plus 90 degrees per SpawnDirectionValue step, so a value
			// of 1 on a parent at 90 gives 180. The SpawnDistance adds the parent's
			// ForwardDirection length to the parent's own distance, so a 30-unit chunk at 0 gives
			// 30.
			GenerateChunk(useChunkHashesOverPrefabs ? chunkDictionary[spawnEntry.ChunkNameToSpawn] : spawnEntry.ChunkToSpawn,
				spawnEntry.Position,
				spawnEntry.ParentChunk.Rotation.eulerAngles.y + spawnEntry.SpawnDirectionValue * 90,
				spawnEntry.ParentChunk.SpawnDistance + spawnEntry.ParentChunk.ForwardDirection.magnitude);
			
			chunksToSpawn.Remove(spawnEntry);
		}
		
		/// <summary>
		/// Spawns one chunk under this transform, records it for removal, queues its exits and then
		/// fills it with props.
		/// </summary>
		private void GenerateChunk(Chunk chunkToSpawn, Vector3 position, float rotationAngle, float spawnDistance)
		{
			if (chunkToSpawn.Location != currentLocation)
			{
				currentLocation = chunkToSpawn.Location;
				// The integer Random.Range excludes its maximum, so the +1 makes MaxLength
				// reachable: with Min 3 and Max 5 the result is 3, 4 or 5.
				plannedLocationLength = Random.Range(currentLocation.MinLength, currentLocation.MaxLength + 1);
				currentLocationLength = 0;
			}

			Chunk spawnedChunk = chunkToSpawn.Spawn(position, Quaternion.Euler(0, rotationAngle, 0), transform) as Chunk;
			
			spawnedChunk.SpawnDistance = spawnDistance;
			// Set before SpawnPropsOnCurrentChunk, which reads CurrentTrackWidth and the lane
			// filter through lastSpawnedChunk.
			lastSpawnedChunk = spawnedChunk;
			chunksToDespawn.Add(new DespawnEntry(spawnedChunk));

			// && binds tighter than ||, so the front exit is queued when the check for the active
			// mode finds a next chunk: a non-null prefab, or a non-empty name.
			if (!useChunkHashesOverPrefabs && chunkToSpawn.FrontNextChunks.NextRandomChunk != null || 
			    useChunkHashesOverPrefabs && chunkToSpawn.FrontNextChunks.NextRandomChunkName != "")
			{
				chunksToSpawn.Add(new SpawnEntry(spawnedChunk, spawnedChunk.GetGlobalSpawnPosition(spawnedChunk.EndLocalPosition), SpawnDirection.Front));
			}

			// Side exits are queued only when the prefab declares them. Their positions come from
			// the spawned instance's transforms.
			if (chunkToSpawn.HasLeftChunk)
			{
				chunksToSpawn.Add(new SpawnEntry(spawnedChunk, spawnedChunk.GetGlobalSpawnPosition(spawnedChunk.LeftChunkPosition.localPosition), SpawnDirection.Left));
			}
			
			if (chunkToSpawn.HasRightChunk)
			{
				chunksToSpawn.Add(new SpawnEntry(spawnedChunk, spawnedChunk.GetGlobalSpawnPosition(spawnedChunk.RightChunkPosition.localPosition), SpawnDirection.Right));
			}
			
			// The exits are already queued at this point, which SpawnPropsOnCurrentChunk needs
			// when it reads chunksToSpawn to find the next chunks for ByPresentedChunks boosters.
			generatedChunks.Add(spawnedChunk);
			SpawnPropsOnCurrentChunk(spawnedChunk);
			spawnedChunk.ResetDynamicObstacles();
			
			// Listeners receive the chunk after it is in generatedChunks and fully populated.
			ChunkGenerated?.Invoke(spawnedChunk);
		}

		private void RemoveChunk(DespawnEntry despawnEntry)
		{
			// Remove returns false for an entry that is already gone, so a second call for the
			// same entry does nothing.
			if (chunksToDespawn.Remove(despawnEntry))
			{
				generatedChunks.Remove(despawnEntry.SpawnedChunk);
				// Drops the chunk's dynamic obstacles that are still waiting, so Update never
				// activates one whose chunk has been released.
				dynamicObstaclesWaitList.RemoveAll(despawnEntry.SpawnedChunk.ParentedDynamicObstacles.Contains);
				despawnEntry.SpawnedChunk.DestoryParentedProps();
				despawnEntry.SpawnedChunk.Destroy();
			}
		}

		/// <summary>
		/// Throws when no chunk is live, because it reads index 0. It leaves chunksToDespawn alone,
		/// and ResetChunks replaces that list right after its removal loop.
		/// </summary>
		[ContextMenu("Delete first chunk")]
		public void RemoveOldChunk()
		{
			Chunk oldChunk = generatedChunks[0];
			if (generatedChunks.Remove(oldChunk))
			{
				oldChunk.DestoryParentedProps();
				oldChunk.Destroy();
			}
		}
		
		/// <summary>
		/// Uses only the prefabs listed in the hash arrays, whatever the useHashesOverPrefabs flags
		/// are set to.
		/// </summary>
		private void PreloadEntities()
		{
			foreach (ChunkHashEntry chunkHash in chunkHashes)
			{
				PreloadEntity(chunkHash.ChunkPrefab, chunkPreloadCount);
			}
			foreach (ObstacleHashEntry obstacleHash in obstacleHashes)
			{
				PreloadEntity(obstacleHash.ObstaclePrefab, obstaclePreloadCount);
			}
			foreach (EnemyHashEntry enemyHash in enemyHashes)
			{
				PreloadEntity(enemyHash.EnemyPrefab, enemyPreloadCount);
			}
		}

		/// <summary>
		/// Null prefabs are skipped. All count instances are spawned 500 units behind the origin
		/// before any is destroyed, so the loop cannot get the same released instance back twice.
		/// </summary>
		private void PreloadEntity<T>(T entity, int count) where T : PoolableObject
		{
			if (entity == null)
			{
				return;
			}
			
			List<T> entities = new List<T>();
			for (int i = 0; i < count; i++)
			{
				entities.Add(entity.Spawn(-Vector3.forward * 500) as T);
			}

			entities.ForEach(ent => ent.Destroy());
		}
		
		/// <summary>
		/// Every difficulty check below is inclusive at both ends: an entry with range 0.5 to 1
		/// spawns at exactly 0.5 and at exactly 1.
		/// </summary>
		private void SpawnPropsOnCurrentChunk(Chunk chunk)
		{
			Vector3 startPosition = chunk.StartGlobalPosition;
			Vector3 endPosition = chunk.EndGlobalPosition;
			
			Vector3 chunkVector = endPosition - startPosition;
			float chunkLength = chunkVector.magnitude;

			// Optional platforms are toggled on or off rather than spawned, so a platform shown
			// earlier is hidden when the difficulty falls outside its range.
			foreach (OptionalPlatformEntry entry in chunk.OptionalPlatformEntriesEntries)
			{
				if (entry.Platform != null)
				{
					bool state = GameManager.DifficultyCoefficent >= entry.minDifficultyToSpawn &&
					             GameManager.DifficultyCoefficent <= entry.maxDifficultyToSpawn;
					entry.Platform.SetState(state);
				}
			}

			if (chunk.SpawnOptions != TrackSpawnOptions.NoSpawn)
			{
				if (chunk.SpawnOptions == TrackSpawnOptions.Custom)
				{
					foreach (CoinPositionEntry entry in chunk.CoinPositionEntries)
					{
						if (GameManager.DifficultyCoefficent >= entry.MinDifficultyToSpawn &&
						    GameManager.DifficultyCoefficent <= entry.MaxDifficultyToSpawn)
						{
							// Custom positions are chunk-local and are rotated and offset from the
							// chunk start. Only those with a height below 0.1 are snapped to the
							// ground, so a coin at y = 2 keeps its height above the track.
							Vector3 coinPosition = Mathf.Abs(entry.CoinPosition.y) < 0.1f
								? GetCorrectedSpawnPosition(chunk.Rotation * entry.CoinPosition + chunk.StartGlobalPosition)
								: chunk.Rotation * entry.CoinPosition + chunk.StartGlobalPosition;
							
							Currency spawnCoin = GetCorrectCurrency().Spawn(coinPosition) as Currency;
							chunk.ParentedCoins.Add(spawnCoin);
							spawnCoin.ParentChunk = chunk;
						}
					}
				}
				else
				{
					// One lane is drawn for the whole row, and coins then follow the chunk's
					// forward axis from the start, shifted sideways by that lane offset.
					Vector3 center = GetRandomTrackCoordinate(chunk.SpawnOptions);
					for (int i = 0; i < chunkLength / coinDistance; i++)
					{
						Currency spawnedCurrency = GetCorrectCurrency().Spawn(GetCorrectedSpawnPosition(
							startPosition + chunk.Rotation * Vector3.forward * i * coinDistance + center)) as Currency;
						chunk.ParentedCoins.Add(spawnedCurrency);
						spawnedCurrency.ParentChunk = chunk;
						
					}
				}
			}

			// Entries with no usable prefab in the active mode log a warning with the chunk as
			// context and spawn nothing.
			foreach (ObstacleEntry entry in chunk.obstacleArray)
			{
				if (useHashesOverPrefabs && !obstacleDictionary.ContainsKey(entry.obstacleName) ||
				    !useHashesOverPrefabs && entry.obstacle == null)
				{
					Debug.LogWarning("Chunk <color=yellow>" + chunk.name + "</color> settings missing obstacle prefab",
						chunk);
				}
				else
				{
					if (GameManager.DifficultyCoefficent >= entry.minDifficultyToSpawn &&
					    GameManager.DifficultyCoefficent <= entry.maxDifficultyToSpawn)
					{
						// The local position is derived from the chunk length and the current
						// track width. The true argument is the same as for enemies and boosters,
						// but dynamic obstacles pass false.
						Vector3 globalSpawnPosition =
							chunk.GetGlobalSpawnPosition(entry.LocalSpawnPosition(chunkLength, CurrentTrackWidth), true);
						Obstacle obstacle = (useHashesOverPrefabs ? obstacleDictionary[entry.obstacleName] : entry.obstacle)
							.Spawn(globalSpawnPosition, chunk.Rotation)
							as Obstacle;
						chunk.ParentedObstacles.Add(obstacle);
						obstacle.ParentedChunk = chunk;
						
						// Each instance gets its per-entry settings after spawning, because the
						// prefab is shared between entries.
						obstacle.SetObstacleProperties(entry.correctsRespawn, entry.spawnTrack, entry.spawnDistance, entry.damagesInvincibility);
					}
				}
			}

			foreach (EnemyEntry entry in chunk.enemyArray)
			{
				if (useHashesOverPrefabs && !enemyDictionary.ContainsKey(entry.enemyName) ||
				    !useHashesOverPrefabs && entry.enemy == null)
				{
					Debug.LogWarning("Chunk <color=yellow>" + chunk.name + "</color> settings missing enemy prefab",
						chunk);
				}
				else
				{
                    if (GameManager.DifficultyCoefficent >= entry.minDifficultyToSpawn &&
                        GameManager.DifficultyCoefficent <= entry.maxDifficultyToSpawn)
				    {
                    	Vector3 globalSpawnPosition =
                    		chunk.GetGlobalSpawnPosition(entry.LocalSpawnPosition(chunkLength, CurrentTrackWidth), true);
                    	Enemy enemy = (useHashesOverPrefabs ? enemyDictionary[entry.enemyName] : entry.enemy)
                    		.Spawn(globalSpawnPosition, chunk.Rotation)
                    		as Enemy;
                    	// The enemy is given its lane before it is tied to the chunk.
                    	enemy.Initialize(entry.track);
                    	enemy.ParentChunk = chunk;
                    	chunk.ParentedEnemies.Add(enemy);
				    }
				}
			}


			// Track blockers have no difficulty range and spawn on every chunk that lists them.
			// relativePosition is a fraction of the length: 0.5 on a 40-unit chunk puts the
			// blocker 20 units from the start.
			foreach (TrackBlockerEntry entry in chunk.trackBlockerArray)
			{
				TrackBlocker spawnedBlocker =
					trackBlockerPrefab.Spawn(GetCorrectedSpawnPosition(startPosition + entry.relativePosition *
					                                  chunkLength * (chunk.Rotation * Vector3.forward)),
						chunk.Rotation)
						as TrackBlocker;
				spawnedBlocker.blockLeft = entry.blockLeft;
				spawnedBlocker.blockMid = entry.blockMid;
				spawnedBlocker.blockRight = entry.blockRight;
				spawnedBlocker.blockJump = entry.blockJump;
				spawnedBlocker.blockSlide = entry.blockSlide;
                chunk.ParentedTrackBlockers.Add(spawnedBlocker);
			}

            // Always boosters need only the difficulty check. ByPresentedChunks and ByRange
            // boosters are handled further down.
            IEnumerable<BoosterEntry> regularBoosters =
                chunk.boostersArray.Where(entry =>
                    entry.SpawnLogic == BoosterEntry.BoosterSpawnLogic.Always);
            foreach (BoosterEntry boosterEntry in regularBoosters)
            {
	            if (GameManager.DifficultyCoefficent >= boosterEntry.minDifficultyToSpawn &&
	                GameManager.DifficultyCoefficent <= boosterEntry.maxDifficultyToSpawn)
	            {
		            PickUpBooster spawnBoost = GetCorrectBooster(boosterEntry)
			            .Spawn(chunk.GetGlobalSpawnPosition(boosterEntry.LocalSpawnPosition(chunkLength, CurrentTrackWidth), true),
				            chunk.Rotation)
			            as PickUpBooster;
		            spawnBoost.ParentChunk = chunk;
		            chunk.ParentedPickUpBoosters.Add(spawnBoost);
	            }
            }

            // Collects the names and prefabs of the exits this chunk has just queued. Entries of
            // other chunks are filtered out by ParentChunk.
            SpawnableChunks possibleSpawns = new SpawnableChunks
            {
	            PossibleChunkNames = chunksToSpawn.Where(entry => entry.ParentChunk == chunk)
		            .Select(entry => entry.ChunkNameToSpawn)
		            .ToList(),
				PossibleChunks = chunksToSpawn.Where(entry => entry.ParentChunk == chunk)
					.Select(entry => entry.ChunkToSpawn)
					.ToList()
            };
            
            // These boosters spawn only when one of their PresentedChunks matches one of this
            // chunk's exits.
            IEnumerable<BoosterEntry> presetBoosters = chunk.boostersArray.Where(
                	entry => entry.SpawnLogic == BoosterEntry.BoosterSpawnLogic.ByPresentedChunks);
            foreach (BoosterEntry boosterEntry in presetBoosters)
            {
	            if (GameManager.DifficultyCoefficent >= boosterEntry.minDifficultyToSpawn &&
	                GameManager.DifficultyCoefficent <= boosterEntry.maxDifficultyToSpawn &&
	                possibleSpawns.Intersects(boosterEntry.PresentedChunks))
	            {
		            PickUpBooster spawnBoost = GetCorrectBooster(boosterEntry)
			            .Spawn(chunk.GetGlobalSpawnPosition(boosterEntry.LocalSpawnPosition(chunkLength, CurrentTrackWidth), true),
				            chunk.Rotation)
			            as PickUpBooster;
		            spawnBoost.ParentChunk = chunk;
		            chunk.ParentedPickUpBoosters.Add(spawnBoost);
	            }
            }
			
			// Once the travelled distance passes the threshold, one eligible ByRange entry is
			// picked at random. The threshold moves on only after a booster spawns, so later
			// chunks keep trying until one does.
			if (currentBoosterSpawnDistance < chunk.SpawnDistance)
            {
                BoosterEntry[] spawnableBoosters =
                    chunk.boostersArray.Where(
                        entry => entry.SpawnLogic == BoosterEntry.BoosterSpawnLogic.ByRange &&
						         GameManager.DifficultyCoefficent >= entry.minDifficultyToSpawn &&
                                 GameManager.DifficultyCoefficent <= entry.maxDifficultyToSpawn).ToArray();
                // A non-empty otherBoosters is required here even when the picked entry asks for a
                // magnet or weapon.
                if (spawnableBoosters.Length > 0 && otherBoosters.Count > 0)
                {
                    int spawnInd = Random.Range(0, spawnableBoosters.Length);
                    PickUpBooster spawnBoost = GetCorrectBooster(spawnableBoosters[spawnInd])
	                    .Spawn(chunk.GetGlobalSpawnPosition(spawnableBoosters[spawnInd].LocalSpawnPosition(chunkLength, CurrentTrackWidth), true),
		                    chunk.Rotation)
	                    as PickUpBooster;
	                spawnBoost.ParentChunk = chunk;
	                chunk.ParentedPickUpBoosters.Add(spawnBoost);
	                currentBoosterSpawnDistance += midBoosterSpawnDistance;
                }
            }

			// A prize needs a shop, a passed threshold, at least one position on the chunk and the
			// shop's permission. Exactly one random position is used.
			if (shop != null && currentDailyPrizeSpawnDistance < chunk.SpawnDistance &&
                chunk.DailyPrizePositionEntries.Length > 0 &&
                shop.DailyRewards.CanSpawnMoreDailyPrizes)
			{
				DailyPrize spawnDailyPrize = dailyPrizePrefab.Spawn(GetCorrectedSpawnPosition(
					chunk.StartGlobalPosition + chunk.Rotation * chunk.DailyPrizePositionEntries[Random.Range(0, chunk.DailyPrizePositionEntries.Length)].PrizePosition), chunk.Rotation) as DailyPrize;
				chunk.ParentedDailyPrizes.Add(spawnDailyPrize);
				currentDailyPrizeSpawnDistance += Random.Range(midDailyPrizeMinSpawnDistance, midDailyPrizeMaxSpawnDistance);
			}

			// Entries with no usable prefab are skipped silently, unlike obstacles and enemies.
			// The ?? "" keeps a null name out of ContainsKey, which throws on null.
			foreach (DynamicObstacleEntry dynamicObstacleEntry in chunk.DynamicObstacles)
			{
				if (useHashesOverPrefabs && !dynamicObstacleDictionary.ContainsKey(dynamicObstacleEntry.DynamicObstacleName ?? "") ||
				    !useHashesOverPrefabs && dynamicObstacleEntry.DynamicObstacle == null)
				{
					continue;
				}

				if (GameManager.DifficultyCoefficent >= dynamicObstacleEntry.minDifficultyToSpawn &&
				    GameManager.DifficultyCoefficent <= dynamicObstacleEntry.maxDifficultyToSpawn)
				{
				    DynamicObstacle spawnedDynamicObstacle =
                    (useHashesOverPrefabs ? dynamicObstacleDictionary[dynamicObstacleEntry.DynamicObstacleName] : dynamicObstacleEntry.DynamicObstacle)
                        .Spawn(chunk.GetGlobalSpawnPosition(dynamicObstacleEntry.LocalSpawnPosition(chunkLength, CurrentTrackWidth), false), chunk.Rotation)
                        as DynamicObstacle;
				    // The range is copied from the entry before the obstacle joins the wait list
				    // that Update checks against the player's distance.
				    spawnedDynamicObstacle.ActivationRange = dynamicObstacleEntry.ActivationRange;
				    
				    dynamicObstaclesWaitList.Add(spawnedDynamicObstacle);
				    
				    spawnedDynamicObstacle.ParentChunk = chunk;
				    chunk.ParentedDynamicObstacles.Add(spawnedDynamicObstacle);
				}
			}

			// The turn centre is the left exit projected onto the chunk's centre line, then moved
			// back and left by the radius plus the track width. With radius 5 and width 2.5 that
			// is 7.5 back and 7.5 left. The rotator then sits the radius to the right of that
			// centre and 0.9 forward.
			if (chunk.HasLeftChunk)
			{
				float leftRadius = chunk.LeftChunkRadius;
				Vector3 centerPosition = NormalProjectionPointToLine(chunk.LeftChunkPosition.position,
					                         chunk.StartGlobalPosition, chunk.EndGlobalPosition) +
				                         (leftRadius + chunk.TrackWidth) * (-chunk.ForwardDirectionNormalized -
				                                                            chunk.RightDirectionNormalized);
				Vector3 spawnPos = centerPosition
				                   + leftRadius * chunk.RightDirectionNormalized
				                   + 0.9f * chunk.ForwardDirectionNormalized;

				// Rotators use Instantiate with the chunk as parent rather than the pool Spawn
				// used elsewhere. SetState gets the side flag, radius, centre and chunk.
				Instantiate(chunkRotatorPrefab, GetCorrectedSpawnPosition(spawnPos),
					chunk.Rotation, chunk.transform).SetState(true, leftRadius, centerPosition, chunk);
                
                if (chunk.SpawnCoinsOnLeftChunk)
                {
	                foreach (Vector3 rotationCoinPosition in chunk.LeftRotationCoinPositions)
	                {
		                Currency spawnedCurrency = GetCorrectCurrency().Spawn(GetCorrectedSpawnPosition(rotationCoinPosition)) as Currency;
		                chunk.ParentedCoins.Add(spawnedCurrency);
		                spawnedCurrency.ParentChunk = chunk;
	                }
                }
			}

			// Mirrors the left branch: the centre moves right instead of left, the rotator sits
			// the radius to the left of it, and false marks a right turn.
			if (chunk.HasRightChunk)
			{
				float rightRadius = chunk.RightChunkRadius;
				Vector3 centerPosition = NormalProjectionPointToLine(chunk.RightChunkPosition.position,
					                         chunk.StartGlobalPosition, chunk.EndGlobalPosition) +
				                         (rightRadius + chunk.TrackWidth) * (-chunk.ForwardDirectionNormalized +
				                                                             chunk.RightDirectionNormalized);
				Vector3 spawnPos = centerPosition
				                   - rightRadius * chunk.RightDirectionNormalized
				                   + 0.9f * chunk.ForwardDirectionNormalized;

				Instantiate(chunkRotatorPrefab, GetCorrectedSpawnPosition(spawnPos),
					chunk.Rotation, chunk.transform).SetState(false, rightRadius, centerPosition, chunk);
				
                if (chunk.SpawnCoinsOnRightChunk)
                {
	                foreach (Vector3 rotationCoinPosition in chunk.RightRotationCoinPositions)
	                {
		                Currency spawnedCurrency = GetCorrectCurrency().Spawn(GetCorrectedSpawnPosition(rotationCoinPosition)) as Currency;
		                chunk.ParentedCoins.Add(spawnedCurrency);
		                spawnedCurrency.ParentChunk = chunk;
	                }
                }
			}
		}

		#region Chunk kinematics

		/// <summary>
		/// Magnet and weapon use fixed prefabs, and Other takes a prefab from otherBoosters through
		/// the imported Element extension. Any other type throws.
		/// </summary>
		private PickUpBooster GetCorrectBooster(BoosterEntry boosterEntry)
		{
			switch (boosterEntry.BoosterClass)
			{
				case BoosterEntry.BoosterType.Magnet:
                    return magnetBooster;
                case BoosterEntry.BoosterType.Weapon:
                    return weaponBooster;
                case BoosterEntry.BoosterType.Other:
                    return otherBoosters.Element();
                default:
                    throw new System.ArgumentOutOfRangeException();
			}
		}
		
		/// <summary>
		/// Each call rolls again, so coins in one row can mix coins and diamonds.
		/// </summary>
		private Currency GetCorrectCurrency()
		{
			if (Random.Range(0f, 1f) < diamondProbability)
			{
				return diamondPrefab;
			}	
			return coinPrefab;
		}
		
		/// <summary>
		/// Returns a sideways offset of lane times track width, so with width 2.5 the right lane
		/// gives (2.5, 0, 0). The fixed cases replace the list with one lane and jump to Random,
		/// which then always picks index 0.
		/// </summary>
		private Vector3 GetRandomTrackCoordinate(TrackSpawnOptions spawnOptions)
		{
			List<int> tracks = new List<int>{-1, 0, 1};
			switch (spawnOptions)
			{
				case TrackSpawnOptions.RandomWithNoObstacles:
					// Drops the lanes used by obstacles of lastSpawnedChunk. Here that is the
					// chunk being filled, since GenerateChunk sets it before the props. If all
					// three lanes are taken the Random.Range below returns 0 and indexing the
					// empty list throws.
					tracks.RemoveAll(i => lastSpawnedChunk.obstacleArray.Select(entry => entry.track).ToList().Contains(i));
					goto case TrackSpawnOptions.Random;
				case TrackSpawnOptions.Left:
					tracks = new List<int> {-1};
                    goto case TrackSpawnOptions.Random;
				case TrackSpawnOptions.Middle:
                    tracks = new List<int> {0};
                    goto case TrackSpawnOptions.Random;
				case TrackSpawnOptions.Right:
					tracks = new List<int> {1};
                    goto case TrackSpawnOptions.Random;
				default: throw new System.ArgumentOutOfRangeException(nameof(spawnOptions), spawnOptions, null);
				case TrackSpawnOptions.Random:
					int randomTrack = UnityEngine.Random.Range(0, tracks.Count);
					return Vector3.right * tracks[randomTrack] * CurrentTrackWidth;
			}
		}

        /// <summary>
        /// Turns the player 90 degrees around the rotator's centre over the time needed to travel a
        /// quarter circle at the current speed, with movement overridden for the whole turn.
        /// </summary>
        private IEnumerator PlayerRotation(ChunkRotator rotator)
        {
	        GameManager.PlayerCharacter.MovementOverriden = true;
	        
            float rotationSign = rotator.IsLeft ? -1 : 1;
            // Quarter-arc length divided by speed: radius 5 at speed 10 gives 5π/2/10, about 0.785
            // s. The speed is read once, so speed changes during the turn do not change its
            // length.
            float rotationDuration = rotator.Radius * Mathf.PI / 2 /
                GameManager.PlayerCharacter.CurrentSpeed;
            float currentRotationTime = 0;
			float rotationAngleLeft = 90 * rotationSign;
			float expectedPlayerRotation = GameManager.PlayerCharacter.transform.rotation.eulerAngles.y +
			                               rotationAngleLeft;
			
			while (currentRotationTime < rotationDuration)
			{
				currentRotationTime += Time.deltaTime;

				// Each frame turns 90·dt/duration degrees, capped by the angle still left, so the
				// total never passes 90 even when the last frame overshoots the duration.
				float angleToRotate = rotationSign * Mathf.Min(90 * Time.deltaTime / rotationDuration,
					                      Mathf.Abs(rotationAngleLeft));
				rotationAngleLeft -= angleToRotate;
                
                GameManager.PlayerCharacter.transform.RotateAround(rotator.RotationPosition,
					Vector3.up, angleToRotate);

                yield return null;
			}
            // Clears the blockers after the turn, in contrast to RotateWorld, which set the
            // left or right blocker for the duration of the turn.
            GameManager.PlayerCharacter.SetTrackBlockers(false, false, false);
			// Sets the yaw to the exact expected value, which removes drift left by the per-frame
			// steps.
			GameManager.PlayerCharacter.transform.rotation = Quaternion.Euler(GameManager.PlayerCharacter.transform.rotation.eulerAngles.SetY(expectedPlayerRotation));
			GameManager.PlayerCharacter.MovementOverriden = false;
        }

        /// <summary>
        /// Static so props and rotators can be snapped from anywhere, but it reads levelLayer
        /// through GameManager.WorldGenerator, so that reference must already be assigned.
        /// </summary>
        public static Vector3 GetCorrectedSpawnPosition(Vector3 defaultPosition)
		{
			// The ray starts 10 units above and is 20 long, so it finds ground within 10 units
			// above or below the position. Otherwise the position is returned unchanged.
			if (Physics.Raycast(defaultPosition + Vector3.up * 10f, Vector3.down,
				out RaycastHit hit, 20,
				GameManager.WorldGenerator.levelLayer.value))
			{
				return hit.point;
			}

			return defaultPosition;
		}
        #endregion
        #endregion

    }
}
