/*
 * Keeps menu flags that must survive restarts as a saved singleton. WinterEventBought is the only
 * flag with an event, raised only when it is set to true. The load constructor writes its field
 * directly, so a loaded true flag raises nothing.
 */
using System;
using System.Runtime.Serialization;
using GALMEZA.StandardExtensions;

namespace Synovik.Meta.Data
{
    /// <summary>
    /// Flags of the menu screens that are shown once.
    /// </summary>
    [Serializable]
    public class UIDataManager : ManagerSingleton<UIDataManager>, ISerializable
    {
        #region Private Fields

        private bool winterEventBought;

        #endregion

        #region Public Fields

        public bool TutorialEnded { get; set; }

        public bool EventShown { get; set; }

        public bool WinterEventBought
        {
            get => winterEventBought;
            set
            {
                winterEventBought = value;
                // Setting true again raises the event again, and setting false raises nothing.
                if (value)
                    WinterEventHasBought?.Invoke();
            }
        }

        public event Action WinterEventHasBought;

        #endregion

        #region Constructor

        public UIDataManager()
        {
        }

        #endregion

        #region Serialize

        protected UIDataManager(SerializationInfo info, StreamingContext context)
        {
            TutorialEnded = info.GetBoolean("TutorialEnded", false);
            EventShown = info.GetBoolean("EventShown", false);
            winterEventBought = info.GetBoolean("WinterEventBought", false);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("TutorialEnded", TutorialEnded);
            info.AddValue("EventShown", EventShown);
            // Subscribers to WinterEventHasBought are not saved, so a loaded instance starts with
            // none and they must subscribe again.
            info.AddValue("WinterEventBought", winterEventBought);
        }

        #endregion
    }
}
