using UnityEngine;
using UnityEngine.UI;
using Synovik.Meta.Data;
using GALMEZA.LanguageSystem;
using Synovik.Meta.Tasks.Achievements;
using System.Collections.Generic;
using UIC;
using System.Linq;

namespace Synovik.UI.UILogic
{
    /// <summary>
    /// Queues achievement pop-ups and shows them one at a time in a single reused container; the
    /// newest queued entry is shown first.
    /// </summary>
    public class UIPLNotificationsController : ScreenLogicExtension
    {
        [Header("Containers")]
        [SerializeField] private Transform _containersParent;
        [SerializeField] private UIPLNotificationContainer _container;

        [Header("Message Data")]
        [SerializeField] private LanguageData _head;
        [SerializeField] private Sprite _icon;
        [SerializeField] private LanguageData _achievementCongrats;

        private List<NotificationEntry> _notifications = new List<NotificationEntry>();
        UIPLNotificationContainer _containerGO;

        bool _lock;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            // Subscribed here, so achievements completed while the screen is hidden are still
            // queued and shown on the next Show.
            Achievement.AchievementCompleted += ShowNotification;
        }

        private void OnDestroy()
        {
            Achievement.AchievementCompleted -= ShowNotification;
        }

        public override void Show()
        {
            base.Show();
            // Clears whatever the container was showing before the screen was hidden, since Hide
            // resets the lock without the container calling back.
            _containerGO?.ForceHide();
            CheckNotifications();
        }

        public void ShowNotification(Achievement achievement)
        {
            _notifications.Add(new NotificationEntry()
            {
                Description = achievement.AchievementData.Description.Replace("$n", string.Format("<color=#fff663>{0}</color>", achievement.LastTarget)), 
                Header = _head.CurrentText
            });

            // Entries added while this object is inactive wait in the list until Show drains them.
            if (gameObject.activeSelf)
            {
                CheckNotifications();
            }
        }

        /// <summary>
        /// Called by the container when its pop-up finishes; releasing the lock lets the next
        /// queued entry show.
        /// </summary>
        public void FreeContainer()
        {
            _lock = false;
            CheckNotifications();
        }

        /// <summary>
        /// The lock keeps one pop-up on screen at a time; entries are taken from the end, so the
        /// order is last in, first out.
        /// </summary>
        public void CheckNotifications()
        {
            if (_notifications.Count > 0 && !_lock)
            {
                _lock = true;
                var notification = _notifications.Last();
                _notifications.RemoveAt(_notifications.Count - 1);

                // The container is created for the first pop-up and reused after that.
                if (_containerGO == null)
                {
                    _containerGO = Instantiate(_container, _containersParent);
                    _containerGO.Init(this);
                }
                _containerGO.Show(notification.Description, notification.Header, _icon); 
            }
        }

        public override void Hide()
        {
            // Base Hide is not called here; only the lock is reset, so queued entries stay for the
            // next Show.
            _lock = false;
        }

        #region Private Types

        private struct NotificationEntry
        {
            public string Header;
            public string Description;
        }

        #endregion
    }
}
