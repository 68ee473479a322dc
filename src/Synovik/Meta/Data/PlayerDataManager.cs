/*
 * Holds the player's currencies, best rating, tutorial flag and the equipment and booster records
 * as one singleton that saves itself under fixed string keys. Assigning Gold or Diamonds raises
 * CurrencyChanged, but the load constructor writes the backing fields directly, so reading a save
 * notifies no one. The nested equipment and booster objects are written and read as values inside
 * this one save entry.
 */
using System;
using System.Runtime.Serialization;
using GALMEZA.StandardExtensions;

namespace Synovik.Meta.Data
{
    /// <summary>
    /// The player's wallet, best rating, tutorial flag, equipment and boosters.
    /// </summary>
    [Serializable]
    public class PlayerDataManager : ManagerSingleton<PlayerDataManager>, ISerializable
    {
        #region Private Fields

        private int gold;
        private int diamonds;

        #endregion

        #region Public Fields

        /// <summary>
        /// Callers check that the player can pay before they subtract, so the setter does not clamp.
        /// </summary>
        public int Gold
        {
            get => gold;
            set
            {
                // The event fires on every assignment, even when the value is unchanged, and only
                // after the new value is stored, so handlers read the new total.
                gold = value;
                CurrencyChanged?.Invoke();
            }
        }

        public int Diamonds
        {
            get => diamonds;
            set
            {
                diamonds = value;
                CurrencyChanged?.Invoke();
            }
        }

        /// <summary>
        /// The best score of a run.
        /// </summary>
        public int Rating { get; set; }

        public bool TutorialPassed { get; set; }

        public PlayerEquipmentData EquipmentData { get; private set; }

        public PlayerBoosterData BoosterData { get; private set; }

        public event Action CurrencyChanged;

        #endregion

        #region Constructor

        public PlayerDataManager()
        {
            // A fresh instance gets new equipment and booster records, and the equipment
            // constructor grants the default items.
            EquipmentData = new PlayerEquipmentData();
            BoosterData = new PlayerBoosterData();
        }

        #endregion

        #region Serialize

        protected PlayerDataManager(SerializationInfo info, StreamingContext context)
        {
            gold = info.GetInt32("Gold", 0);
            diamonds = info.GetInt32("Diamonds", 0);
            Rating = info.GetInt32("Rating", 0);
            TutorialPassed = info.GetBoolean("TutorialPassed", false);
            // Because of the ?? fallback, EquipmentData and BoosterData are never null after a
            // load, even when the save lacks them.
            EquipmentData = info.GetValue<PlayerEquipmentData>("EquipmentData", null) ?? new PlayerEquipmentData();
            BoosterData = info.GetValue<PlayerBoosterData>("BoosterData", null) ?? new PlayerBoosterData();
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Gold", gold);
            info.AddValue("Diamonds", diamonds);
            info.AddValue("Rating", Rating);
            info.AddValue("TutorialPassed", TutorialPassed);
            info.AddValue("EquipmentData", EquipmentData);
            info.AddValue("BoosterData", BoosterData);
        }

        #endregion
    }
}
