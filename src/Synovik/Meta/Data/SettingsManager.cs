/*
 * Keeps the music and sound volumes and the text language as a saved singleton. Each setter stores
 * the value and then raises its change event. The load constructor sets the fields directly, so no
 * event is raised and LanguageManager is not told the loaded language; that happens only when
 * CurrentLanguage is assigned.
 */
using System;
using System.Runtime.Serialization;
using GALMEZA.LanguageSystem;
using GALMEZA.StandardExtensions;

namespace Synovik.Meta.Data
{
    /// <summary>
    /// Volumes, from 0 to 1, and the language of the texts.
    /// </summary>
    [Serializable]
    public class SettingsManager : ManagerSingleton<SettingsManager>, ISerializable
    {
        #region Private Fields

        private float musicVolume = 1f;
        private float soundVolume = 1f;
        private LanguageEnum currentLanguage;

        #endregion

        #region Public Fields

        public float MusicVolume
        {
            get => musicVolume;
            set
            {
                // The value is stored as given, without clamping, and the event fires even if it
                // is unchanged.
                musicVolume = value;
                VolumeSettingsChanged?.Invoke();
            }
        }

        public float SoundVolume
        {
            get => soundVolume;
            set
            {
                soundVolume = value;
                VolumeSettingsChanged?.Invoke();
            }
        }

        /// <summary>
        /// Handed on to LanguageManager, which every text reads.
        /// </summary>
        public LanguageEnum CurrentLanguage
        {
            get => currentLanguage;
            set
            {
                currentLanguage = value;
                // LanguageManager is updated before LanguageChanged is raised, so handlers that
                // rebuild texts already see the new language.
                LanguageManager.CurrentLanguage = value;
                LanguageChanged?.Invoke();
            }
        }

        public event Action VolumeSettingsChanged;
        public event Action LanguageChanged;

        #endregion

        #region Constructor

        public SettingsManager()
        {
        }

        #endregion

        #region Serialize

        protected SettingsManager(SerializationInfo info, StreamingContext context)
        {
            musicVolume = info.GetValue("MusicVolume", 1f);
            soundVolume = info.GetValue("SoundVolume", 1f);
            // The language is saved by its number, so reordering or inserting LanguageEnum members
            // changes which language an old save loads.
            currentLanguage = (LanguageEnum)info.GetInt32("Language", 0);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("MusicVolume", musicVolume);
            info.AddValue("SoundVolume", soundVolume);
            info.AddValue("Language", (int)currentLanguage);
        }

        #endregion
    }
}
