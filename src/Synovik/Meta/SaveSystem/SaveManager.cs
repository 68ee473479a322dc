/*
 * Saves and restores the game's data managers as a single binary file in Unity's persistent data
 * path. A lazily created private singleton handles the static Save and Load calls under a lock.
 * Saving copies the current ManagerSingleton instances into fields and writes the whole object
 * with BinaryFormatter through the custom ISerializable members. Loading reads such an object back
 * and installs its managers as the live singletons. Failures in either direction are logged and
 * caught, so callers never see an exception.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Synovik.Meta.Data;
using GALMEZA.Logger;
using GALMEZA.LanguageSystem;
using GALMEZA.StandardExtensions;
using UnityEngine;

namespace Synovik.Meta.SaveSystem
{
    [Serializable]
    public class SaveManager : ISerializable
    {
        private PlayerDataManager playerDataManager;
        private StatisticsDataManager statisticsDataManager;
        private TasksDataManager tasksDataManager;
        private SettingsManager settingsManager;
        private UIDataManager uiDataManager;
        private ShopDataManager shopDataManager;
        
        
        private static SaveManager _instance;
        /// <summary>
        /// Written into each save; a mismatch on load is only logged and does not stop the load.
        /// </summary>
        private string serializationVersion = "0.1";
        private readonly object _lock = new object();

        public static string BinarySavePath => Application.persistentDataPath + "/local.data";

        private static readonly object _lockObject = new object();
        private static SaveManager Instance
        {
            get
            {
                // The static lock ensures that concurrent first calls create only one instance.
                lock (_lockObject)
                {
                    if (_instance == null)
                    {
                        _instance = new SaveManager();
                    }
                }

                return _instance;
            }
        }

        private SaveManager()
        {
        }

        public static void Save()
        {
            Instance.SaveToBinary();
        }

        public static void Load()
        {
            Instance.LoadFromBinary();
        }

        private void SaveToBinary()
        {
            // The instance lock keeps a save and a load from interleaving on the same file.
            lock (_lock)
            {
                // References must be refreshed before serializing, or the file would hold the
                // managers from the previous save or load.
                UpdateReferences();
                try
                {
                    using Stream file = File.Create(BinarySavePath);
                    BinaryFormatter bf = new BinaryFormatter();
                    bf.Serialize(file, this);
                    Log.Write($"Save finished at {BinarySavePath} with size {file.Length}");
                    file.Close();
                }
                catch (Exception e)
                {
                    Log.Write($"Save failed at {BinarySavePath}");
                    Log.Write(e);
                }
            }
        }

        private void LoadFromBinary()
        {
            lock (_lock)
            {
                try
                {
                    using Stream file = File.Exists(BinarySavePath) ? File.OpenRead(BinarySavePath) : new MemoryStream();
                    BinaryFormatter bf = new BinaryFormatter();
                    // A file holding some other type also gives null through the as cast.
                    SaveManager localSaveManager = file.Length > 0 ? bf.Deserialize(file) as SaveManager : null;
                    file.Close();
                    // With null nothing is replaced, so the managers already in memory stay as
                    // they are.
                    UpdateInstances(localSaveManager);
                    Log.Write(localSaveManager != null
                        ? "Load successful from " + BinarySavePath
                        : "Load file not found at " + BinarySavePath);
                }
                catch (Exception e)
                {
                    Log.Write($"Load failed at {BinarySavePath}");
                    Log.Write(e);
                }
            }
        }

        private void UpdateInstances(SaveManager localSaveManager)
        {
            if (localSaveManager != null)
            {
                UpdateLocals(localSaveManager);
            }
        }

        private void UpdateLocals(SaveManager saveManager)
        {
            if (saveManager.serializationVersion != serializationVersion)
            {
                Log.Write($"Serialization versions doesn't correspond\n" +
                          $"Expected: {serializationVersion}\n" +
                          $"Loaded {saveManager.serializationVersion}");
            }

            // Most managers are swapped for the loaded objects, while statistics are copied into
            // the existing instance, which keeps handlers already subscribed to its events, such
            // as Achievement's, attached.
            ManagerSingleton<PlayerDataManager>.Instance = saveManager.playerDataManager;
            ManagerSingleton<StatisticsDataManager>.Instance.CopyFrom(saveManager.statisticsDataManager);
            ManagerSingleton<TasksDataManager>.Instance = saveManager.tasksDataManager;
            ManagerSingleton<SettingsManager>.Instance = saveManager.settingsManager;
            ManagerSingleton<UIDataManager>.Instance = saveManager.uiDataManager;
            ManagerSingleton<ShopDataManager>.Instance = saveManager.shopDataManager;
            // The active language follows the loaded settings.
            LanguageManager.CurrentLanguage = saveManager.settingsManager.CurrentLanguage;
        }
        
        private void UpdateReferences()
        {
            playerDataManager = ManagerSingleton<PlayerDataManager>.Instance;
            tasksDataManager = ManagerSingleton<TasksDataManager>.Instance;
            settingsManager = ManagerSingleton<SettingsManager>.Instance;
            statisticsDataManager = ManagerSingleton<StatisticsDataManager>.Instance;
            uiDataManager = ManagerSingleton<UIDataManager>.Instance;
            shopDataManager = ManagerSingleton<ShopDataManager>.Instance;
        }

        private SaveManager(SerializationInfo info, StreamingContext context)
        {
            // Each manager is read with a newly built default passed alongside its key.
            playerDataManager = info.GetValue("PlayerData", new PlayerDataManager());
            statisticsDataManager = info.GetValue("StatisticsData", new StatisticsDataManager());
            tasksDataManager = info.GetValue("TasksData", new TasksDataManager(false));
            settingsManager = info.GetValue("SettingsData", new SettingsManager());
            uiDataManager = info.GetValue("UIData", new UIDataManager());
            shopDataManager = info.GetValue("ShopData", new ShopDataManager());
            serializationVersion = info.GetValue<string>("SerializationVersion", null);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The keys here must match the ones read in the deserialization constructor.
            info.AddValue("PlayerData", playerDataManager);
            info.AddValue("StatisticsData", statisticsDataManager);
            info.AddValue("TasksData", tasksDataManager);
            info.AddValue("SettingsData", settingsManager);
            info.AddValue("UIData", uiDataManager);
            info.AddValue("ShopData", shopDataManager);
            info.AddValue("SerializationVersion", serializationVersion);
        }
    }
}
