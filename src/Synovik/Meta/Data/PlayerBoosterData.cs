using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using GALMEZA.StandardExtensions;
using Synovik.Core;
using Synovik.Core.Character.Boosters;

namespace Synovik.Meta.Data
{
    /// <summary>
    /// How many of each booster the player holds, by booster ID.
    /// </summary>
    [Serializable]
    public class PlayerBoosterData : ISerializable
    {
        #region Private Fields

        private readonly Dictionary<int, int> boosterCounts = new Dictionary<int, int>();

        #endregion

        #region Constructor

        public PlayerBoosterData()
        {
        }

        #endregion

        #region Public Methods

        public int BoosterCount(int boosterInfoId)
        {
            return boosterCounts.TryGetValue(boosterInfoId, out var count) ? count : 0;
        }

        public void AddBooster(Booster booster, int count)
        {
            boosterCounts[booster.InfoID] = BoosterCount(booster.InfoID) + count;
        }

        /// <summary>
        /// Spends one booster and activates it on the runner; with none left nothing happens.
        /// </summary>
        public void UseBooster(Booster booster)
        {
            if (BoosterCount(booster.InfoID) <= 0) return;

            boosterCounts[booster.InfoID]--;
            booster.Activate(GameManager.PlayerCharacter);
        }

        #endregion

        #region Serialize

        /// <summary>
        /// Saved as two arrays: a dictionary read here would still be empty.
        /// </summary>
        protected PlayerBoosterData(SerializationInfo info, StreamingContext context)
        {
            var ids = info.GetValue("BoosterIDs", new int[0]);
            var counts = info.GetValue("BoosterCounts", new int[0]);
            for (int i = 0; i < ids.Length && i < counts.Length; i++)
            {
                boosterCounts[ids[i]] = counts[i];
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("BoosterIDs", boosterCounts.Keys.ToArray());
            info.AddValue("BoosterCounts", boosterCounts.Values.ToArray());
        }

        #endregion
    }
}
