using System;
using Synovik.Core.Props;
using Synovik.Core.World;
using Synovik.Meta.Data;
using UnityEngine;

namespace Synovik.Core
{
	/// <summary>
	/// Follows the tutorial run: a death or a failed step puts the runner back at the last
	/// checkpoint (the tutorial start before any), and completing it marks the tutorial passed.
	/// </summary>
	public static class TutorialManager
	{
		private static Vector3 respawnPosition;
		private static int respawnTrack;

		public static event Action PlayerRespawned;

		public static void TutorialStarted()
		{
			respawnPosition = GameManager.PlayerCharacter.transform.position;
			respawnTrack = GameManager.PlayerCharacter.CurrentTrack;
			// GameManager handles deaths only once the tutorial is passed.
			GameManager.PlayerCharacter.Died -= RespawnPlayer;
			GameManager.PlayerCharacter.Died += RespawnPlayer;
		}

		public static void TutorialCheckpointReached(TutorialCheckpoint checkpoint)
		{
			respawnPosition = checkpoint.transform.position;
			respawnTrack = checkpoint.Track;
		}

		public static void TutorialFailed()
		{
			RespawnPlayer();
		}

		public static void TutorialComplete()
		{
			GameManager.PlayerCharacter.Died -= RespawnPlayer;
			ManagerSingleton<PlayerDataManager>.Instance.TutorialPassed = true;
		}

		private static void RespawnPlayer()
		{
			GameManager.PlayerCharacter.transform.position =
				WorldGenerator.GetCorrectedSpawnPosition(respawnPosition) + Vector3.up;
			GameManager.PlayerCharacter.Initialize(respawnTrack, true);
			if (!GameManager.PlayerCharacter.IsRunning)
			{
				GameManager.PlayerCharacter.StartRunning();
			}

			PlayerRespawned?.Invoke();
		}
	}
}
