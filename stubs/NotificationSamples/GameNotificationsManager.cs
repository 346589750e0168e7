// Stand-in for Unity's mobile-notifications sample (NotificationSamples): the phone's local
// notifications. Scheduled notifications are logged and kept in PendingNotifications; none is shown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NotificationSamples
{
    public class GameNotificationChannel
    {
        /// <summary>
        /// The id, name and description are dropped, whereas the sample's channel keeps them to
        /// register the channel with the platform.
        /// </summary>
        public GameNotificationChannel(string id, string name, string description)
        {
        }
    }

    public interface IGameNotification
    {
        string Title { get; set; }
        string Body { get; set; }
        string Group { get; set; }
        DateTime? DeliveryTime { get; set; }
        int? BadgeNumber { get; set; }
        string SmallIcon { get; set; }
        string LargeIcon { get; set; }
    }

    internal class GameNotification : IGameNotification
    {
        public string Title { get; set; }
        public string Body { get; set; }
        public string Group { get; set; }
        public DateTime? DeliveryTime { get; set; }
        public int? BadgeNumber { get; set; }
        public string SmallIcon { get; set; }
        public string LargeIcon { get; set; }
    }

    public class PendingNotification
    {
        public bool Reschedule;
        public readonly IGameNotification Notification;

        internal PendingNotification(IGameNotification notification)
        {
            Notification = notification;
        }
    }

    public abstract class GameNotificationsManager : MonoBehaviour
    {
        private GameNotificationChannel[] _channels;

        public List<PendingNotification> PendingNotifications { get; } = new List<PendingNotification>();

        private bool Initialized
        {
            get { return _channels != null; }
        }

        public void Initialize(params GameNotificationChannel[] channels)
        {
            _channels = channels;
        }

        /// <summary>
        /// A new notification to fill in; null before Initialize.
        /// </summary>
        public IGameNotification CreateNotification()
        {
            return Initialized ? new GameNotification() : null;
        }

        public PendingNotification ScheduleNotification(IGameNotification notification)
        {
            if (!Initialized)
            {
                throw new InvalidOperationException("Must call Initialize() first.");
            }
            PendingNotification pending = new PendingNotification(notification);
            PendingNotifications.Add(pending);
            Debug.Log("Notification scheduled for " + notification.DeliveryTime + ": " + notification.Title + " - " + notification.Body);
            return pending;
        }

        public void CancelAllNotifications()
        {
            PendingNotifications.Clear();
        }

        /// <summary>
        /// Removes shown notifications from the tray; none is ever shown here.
        /// </summary>
        public void DismissAllNotifications()
        {
        }
    }
}
