/*
 * Wires up the daily prize notification. It hands itself to the container, finds a Shop if none is
 * assigned, and shows the container each time DailyPrizeRecieved fires.
 */
using Synovik.Meta.Data;
using Synovik.Meta.Economics;
using UIC;
using UnityEngine;

namespace UILogic.Notifications
{
    public class UITOPTNotificationController : ScreenLogicExtension
    {
        /// <summary>
        /// Seconds the notification stays up before its hide animation; the container reads it
        /// through Duration.
        /// </summary>
        [SerializeField] private int _duration = 0;
        [SerializeField] private UITOPTNotificationContainer _container = null;

        [SerializeField] private Shop _shop = null;

        public int Duration
        {
            get { return _duration; }
        }

        public Shop _Shop
        {
            get { return _shop; }
        }

        public override void Init(UIScreen screen)
        {
            base.Init(screen);

            _container.Init(this);

            if(_shop == null)
            {
                _shop = FindObjectOfType<Shop>();
            }
            // Without a shop nothing is subscribed, so no notification ever shows.
            if(_shop == null)
            {
                DebugMsg("CANT FIND SHOP");
                return;
            }

            _shop.DailyRewards.DailyPrizeRecieved += ShowNotification;
        }

        private void ShowNotification()
        {
            _container.Show();
        }
    }
}
