/*
 * Runs the game session through one static instance that Awake registers and that the static
 * properties and methods read. Awake caches the world generator, runner character and camera
 * controller. StartGame resets the restart counters, raises GameStartPressed and schedules the run
 * start, the second camera transition and the door opening with delayed Invoke calls. Once the
 * tutorial counts as passed, a character death stops running and, after a delay, pauses the game
 * and raises PlayerDied. RestartRun charges for or records an ad restart, respawns the player near
 * the last damaging obstacle and raises GameRestartPressed, which OnGameReborn handles to resume.
 * StopGame cancels pending invokes, resets the player and the chunks, and returns the camera to
 * the bunker view.
 */
using System;
using Synovik.Core.Character;
using Synovik.Core.Character.Boosters;
using Synovik.Core.Props;
using Synovik.Core.Props.Obstacles;
using Synovik.Core.World;
using Synovik.Meta.Data;
using Synovik.UI;
using GALMEZA.CameraCast;
using UnityEngine;
using Random = UnityEngine.Random;


namespace Synovik.Core
{
	/// <summary>
	/// Singleton class for Core module
	/// </summary>
	[AddComponentMenu("Synovik/Game manager")]
	public class GameManager : MonoBehaviour
	{
		[SerializeField] private float runDelay;
		[SerializeField] private float deathScreenDelay;
		[SerializeField] private bool startGameAutomatically;

		[SerializeField] private int restartGameBaseCost;
		[SerializeField] private int restartGameCostMultiplier;

		[SerializeField] private RatingCoefficients ratingCoefficients;

		[SerializeField] private int adRestartCounter;

		[Header("Difficulty settings")]
		[SerializeField]
		private float accelerationDuration;
		[SerializeField]
		private AnimationCurve speedCurve;


		[Header("Camera settings")]
		[SerializeField] private string firstTransitionName;
		[SerializeField] private float secondTransitionDelay;
		[SerializeField] private string secondTransitionName;
		[SerializeField] private string bunkerTransitionName;
		[SerializeField] private float doorDelay;

		/// <summary>
		/// The null-conditional accessors return null before Awake has run, while RunsCount,
		/// RestartCost and CanRestartForAd dereference this field directly and throw if it is
		/// unset.
		/// </summary>
		private static GameManager instance;

		private GameStatistics gameStatistics;
		private WorldGenerator worldGenerator;
		private RunnerCharacter runnerCharacter;

		/// <summary>
		/// Set to 1 by StartGame and multiplied by restartGameCostMultiplier after each paid
		/// restart, so the restart cost grows geometrically.
		/// </summary>
		private int currentRestartMultiplier;
		private bool restartedForAd;

		private int currentRestartCount;

		private float currentRunDuration;

		private CastCameraController castCameraController;

		public static WorldGenerator WorldGenerator => instance?.worldGenerator;
		public static System.Collections.Generic.List<Chunk> GeneratedChunks => WorldGenerator.GeneratedChunks;
		public static float CurrentTrackWidth => WorldGenerator.CurrentTrackWidth;
		public static RunnerCharacter PlayerCharacter => instance?.runnerCharacter;
		public static GameStatistics GameStatistics => instance?.gameStatistics;
		public static RatingCoefficients RatingCoefficients => instance?.ratingCoefficients;

		public static int RunsCount => instance.currentRestartCount;

		/// <summary>
		/// With a base cost of 10 and a multiplier of 2, the first paid restart costs 10, the
		/// second 20 and the third 40.
		/// </summary>
		public static int RestartCost => instance.currentRestartMultiplier * instance.restartGameBaseCost;

		/// <summary>
		/// Without a player data manager, restarts are free and always allowed.
		/// </summary>
		public static bool CanRestart => !ManagerSingleton<PlayerDataManager>.IsInstantiated ||
		                                 ManagerSingleton<PlayerDataManager>.Instance.Diamonds >= RestartCost;

		/// <summary>
		/// An ad restart is offered only before any paid restart in this run, and only once.
		/// </summary>
		public static bool CanRestartForAd => instance.currentRestartCount == 0 && !instance.restartedForAd;

		public static float CurrentRunDuration => instance != null ? instance.currentRunDuration : 0f;

		public static float DifficultyCoefficent { get; private set; }

		public static bool IsInGame { get; private set; }
		public static bool IsPaused { get; private set; }

		public static Obstacle LastDamagingObstacle { get; set; } = null;

		/// <summary>
		/// With adRestartCounter set to 3, this is true on total runs 3, 6, 9 and so on; StartGame
		/// increments that total.
		/// </summary>
		public static bool ShouldShowAd => ManagerSingleton<StatisticsDataManager>.IsInstantiated &&
		                                  ManagerSingleton<StatisticsDataManager>.Instance
			                                  .TotalRunCount % instance.adRestartCounter == 0;

		/// <summary>
		/// The last clause re-checks IsInstantiated, which the clause before it already guarantees.
		/// </summary>
		public static bool IsTutorialPassed => WorldGenerator.IgnoreTutorial ||
		                                       !ManagerSingleton<PlayerDataManager>.IsInstantiated ||
		                                       (ManagerSingleton<PlayerDataManager>.IsInstantiated &&
		                                        ManagerSingleton<PlayerDataManager>.Instance.TutorialPassed);


		public static event Action GameStartPressed;
		public static event Action GameRestartPressed;
		public static event Action GameStopPressed;
		public static event Action GameRatingChanged;
		public static event Action GamePausedPressed;
		public static event Action GameContinuePressed;
		public static event Action PlayerDied;

		private void Awake()
		{
			if (instance == null)
			{
				instance = this;
			}
			else
			{
				Destroy(this);
			}

			worldGenerator = FindObjectOfType<WorldGenerator>();
			runnerCharacter = FindObjectOfType<RunnerCharacter>();

			gameStatistics = new GameStatistics();

			castCameraController = FindObjectOfType<CastCameraController>();
			FindObjectOfType<PlayModeContoller>()?.Init();
		}

		private void Start()
		{
			if (startGameAutomatically)
			{
				StartGame();
			}

			// Until the tutorial passes, OnPlayerDeath is not attached to the character, so deaths
			// never lead to the delayed pause or PlayerDied.
			if (IsTutorialPassed)
			{
				OnTutorialPassed();
			}
			else
			{
				TutorialElement.TutorialEnded += OnTutorialPassed;
			}

			// Any handler of GameRestartPressed runs after RestartRun has moved the player; this
			// one resumes running and unpauses.
			GameRestartPressed += OnGameReborn;

			castCameraController.PerformTransition(bunkerTransitionName);
		}

		private void FixedUpdate()
		{
			GameRatingChanged?.Invoke();

			if (!IsPaused)
			{
				// The duration advances only while unpaused and feeds the difficulty curve below.
				currentRunDuration += Time.deltaTime;
			}

			// With accelerationDuration 120 and a run of 60 seconds, the curve is sampled at 0.5
			// and the result is clamped to the range 0 to 1.
			DifficultyCoefficent = Mathf.Clamp01(speedCurve.Evaluate(CurrentRunDuration / accelerationDuration));
		}

		private static void OnTutorialPassed()
		{
			PlayerCharacter.Died += OnPlayerDeath;
		}

		public static void StartGame()
		{
			if (IsInGame)
			{
				return;
			}

			// This is set before anything else, so a second call while a game is running returns
			// early.
			IsInGame = true;
			instance.currentRestartMultiplier = 1;
			instance.restartedForAd = false;
			instance.currentRestartCount = 0;

			GameStartPressed?.Invoke();

			// The duration is reset only after GameStartPressed handlers have run, so they may
			// still see the previous value.
			instance.currentRunDuration = 0f;
			if (ManagerSingleton<StatisticsDataManager>.IsInstantiated)
			{
				ManagerSingleton<StatisticsDataManager>.Instance.TotalRunCount++;
			}

			IsPaused = false;
			// These calls name methods by string, so renaming StartRun, SecondTransition or
			// OpenDoor breaks them silently; StopGame cancels any that are still pending.
			instance.Invoke("StartRun", instance.runDelay);
			DoorsOpening.PlaySound();
			instance.castCameraController.PerformTransition(instance.firstTransitionName);
			instance.Invoke("SecondTransition", instance.secondTransitionDelay);
			instance.Invoke("OpenDoor", instance.doorDelay);
		}

		private void SecondTransition()
		{
			castCameraController.PerformTransition(secondTransitionName);
		}

		private void OpenDoor()
		{
			DoorsOpening.OpenDoors();
		}

		private void StartRun()
		{
			PlayerCharacter.StartRunning();
		}

		/// <summary>
		/// A paid restart needs CanRestart; an ad restart needs CanRestartForAd and leaves the cost
		/// and restart count unchanged.
		/// </summary>
		public static void RestartRun(bool isForAd = false)
		{
			if (!isForAd && !CanRestart)
			{
				return;
			}

			if (isForAd && !CanRestartForAd)
			{
				return;
			}

			if (isForAd)
			{
				instance.restartedForAd = true;
			}
			else
			{
				if (ManagerSingleton<PlayerDataManager>.IsInstantiated)
				{
					ManagerSingleton<PlayerDataManager>.Instance.Diamonds -= RestartCost;
				}

				// The diamonds are taken at the old cost before the multiplier grows.
				instance.currentRestartMultiplier *= instance.restartGameCostMultiplier;
				instance.currentRestartCount++;
			}

			var spawnDistanceCorrectionBias = LastDamagingObstacle != null && LastDamagingObstacle.ShouldCorrectSpawn
				? LastDamagingObstacle.RespawnDistance
				: 0f;
			var spawnTrackCorrection = LastDamagingObstacle != null && LastDamagingObstacle.ShouldCorrectSpawn
				? LastDamagingObstacle.RespawnTrack
				: 0;

			// The base point is the current chunk's line point, or the raw position when there is
			// no chunk.
			var trackLinePosition = PlayerCharacter.CurrentChunk != null
				? PlayerCharacter.CurrentChunk.PointOnChunkLine(PlayerCharacter.transform.position)
				: PlayerCharacter.transform.position;
			var trackCorrectionVector = (PlayerCharacter.CurrentChunk != null
					? PlayerCharacter.CurrentChunk.TrackWidth * PlayerCharacter.CurrentChunk.RightDirectionNormalized
					: CurrentTrackWidth * PlayerCharacter.transform.right) *
				spawnTrackCorrection;

			// Example: RespawnDistance 5, RespawnTrack -1 and track width 2 give the line point
			// minus 5 times forward minus 2 times right.
			var distantePlayerRespawnPosition = trackLinePosition -
			                                    PlayerCharacter.transform.forward * spawnDistanceCorrectionBias +
			                                    trackCorrectionVector;
			// Height is dropped, then the generator adjusts the point and it is raised by one
			// unit.
			distantePlayerRespawnPosition.y = 0;

			distantePlayerRespawnPosition =
				WorldGenerator.GetCorrectedSpawnPosition(distantePlayerRespawnPosition) + Vector3.up;
			instance.runnerCharacter.transform.position = distantePlayerRespawnPosition;
			PlayerCharacter.Initialize(spawnTrackCorrection, true);

			// Clearing the obstacle stops a later restart from reusing its respawn offsets.
			if (LastDamagingObstacle != null)
			{
				LastDamagingObstacle.ResetInteracted();
				LastDamagingObstacle = null;
			}

			GameRestartPressed?.Invoke();
		}


		public static void StopGame()
		{
			IsInGame = false;

			GameStatistics.ApplyAndResetStatistics();

			PlayerCharacter.StopRunning();

			DifficultyCoefficent = 0f;
			instance.currentRunDuration = 0f;

			// Cancels the delayed StartRun, SecondTransition, OpenDoor and death screen, so none of
			// them fires after stopping.
			instance.CancelInvoke();
			ResetPlayerPosition();

			// Restores the time scale that PauseGame set to zero on death, so the menu and the
			// next game run at normal speed.
			Time.timeScale = 1f;

			GameStopPressed?.Invoke();

			instance.castCameraController.PerformTransition(instance.bunkerTransitionName);
		}

		public static void PauseGame()
		{
			IsPaused = true;
			Time.timeScale = 0;
			GamePausedPressed?.Invoke();
		}

		public static void ContinueGame()
		{
			IsPaused = false;
			Time.timeScale = 1;
			GameContinuePressed?.Invoke();
		}


		private static void ResetPlayerPosition()
		{
			// The player returns to the corrected spawn near the origin, facing the default
			// rotation, on track 0, before the chunks are regenerated.
			PlayerCharacter.transform.SetPositionAndRotation(WorldGenerator.GetCorrectedSpawnPosition(Vector3.forward),
				Quaternion.identity);
			PlayerCharacter.Initialize(0, false);
			WorldGenerator.ResetChunks();
		}

		private static void OnPlayerDeath()
		{
			PlayerCharacter.StopRunning();
			// The death screen waits deathScreenDelay in scaled time; as with the other delayed
			// calls, the method is named by string.
			instance.Invoke("OnFullePlayerDeath", instance.deathScreenDelay);
		}

		private void OnFullePlayerDeath()
		{
			PauseGame();
			PlayerDied?.Invoke();
		}

		private static void OnGameReborn()
		{
			PlayerCharacter.StartRunning();
			ContinueGame();
		}

		private void OnApplicationQuit()
		{
			GameStatistics.ApplicationQuits();
		}
	}

	/// <summary>
	/// Holds the inspector-set score values for each kind of event, exposed read-only through
	/// GameManager.RatingCoefficients.
	/// </summary>
	[Serializable]
	public class RatingCoefficients
	{
		[SerializeField] private int zombiePrice;
		[SerializeField] private int armorZombiePrice;
		[SerializeField] private int obstaclePrice;
		[SerializeField] private int coinPrice;
		[SerializeField] private int distancePrice;

		public int ZombiePrice => zombiePrice;
		public int ArmorZombiePrice => armorZombiePrice;
		public int ObstaclePrice => obstaclePrice;
		public int CoinPrice => coinPrice;
		public int DistancePrice => distancePrice;
	}
}
