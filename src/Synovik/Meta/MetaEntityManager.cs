using System;
using System.Collections.Generic;
using Synovik.Core.Character.Boosters;
using Synovik.Meta.Equipment;
using Synovik.Meta.Tasks.Achievements;
using Synovik.Meta.Tasks.DayTasks;
using UnityEngine;
using Synovik.Meta.Data;
using GALMEZA.Logger;

namespace Synovik.Meta
{
    /// <summary>
    /// Holds lookup tables from meta ID to the achievement, day-task, equipment and booster assets;
    /// set as Instance by Initialize.
    /// </summary>
    public class MetaEntityManager : MonoBehaviour
    {
        #region Statics

        public static MetaEntityManager Instance { get ; private set; }
        
        #endregion

        #region Serialized Fields

        [SerializeField] private List<AchievementInfo> achievements;
        [SerializeField] private List<DayTaskInfo> dayTasks;
        [SerializeField] private List<EquipmentInfo> equipments;
        [SerializeField] private List<Booster> boosters;

        #endregion

        #region Public Fields
        
        public Dictionary<int, AchievementInfo>     AchievementData;
        public Dictionary<int, DayTaskInfo>         DayTasksData;
        public Dictionary<int, EquipmentInfo>       EquipmentData;
        public Dictionary<int, Booster>             BoosterData;

        #endregion

        #region Privates
        
        private int dictionaryErrorsCount;
        
        #endregion

        #region Methods

        public void Initialize()
        {
            // Instance is set before the tables are built, so code reached during the build can
            // already see this object.
            Instance = this;
            BuildDictionaries();
        }

        public void BuildDictionaries()
        {
            // The error count covers all four tables from one build; it is reset each rebuild.
            dictionaryErrorsCount = 0;
            AchievementData = BuildDictionary(achievements);
            DayTasksData = BuildDictionary(dayTasks);
            EquipmentData = BuildDictionary(equipments);
            BoosterData = BuildDictionary(boosters);
        }

        private Dictionary<int, T> BuildDictionary<T>(List<T> infos) where T : ScriptableObject, IHasMetaID
        {
            Dictionary<int, T> dictionary = new Dictionary<int, T>();
            try
            {
                foreach (var item in infos)
                {
                    // For a duplicate ID the first asset in list order is kept and the later one
                    // is logged and skipped.
                    if (item == null)
                    {
                        dictionaryErrorsCount++;
                    }
                    else if (dictionary.ContainsKey(item.InfoID))
                    {
                        Debug.LogError($"Multiple entities with same ID {item.InfoID}. Couldn't add {item.name}, " +
                                       $"already exists {dictionary[item.InfoID].name}", item);
                        dictionaryErrorsCount++;
                    }
                    else
                    {
                        dictionary.Add(item.InfoID, item);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                dictionaryErrorsCount++;
            }

            return dictionary;
        }

        #endregion
    }
}
