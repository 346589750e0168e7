/*
 * Schedules local notifications for the time the game is away. On pause it queues a new-lodger
 * message for each apartment that qualifies and a cat boat arrival message; on start and on resume
 * it cancels and dismisses everything this app filed, so messages queued during a pause are
 * cleared on return.
 */
using System.Collections.Generic;
using NotificationSamples;
using UnityEngine;

public class NotificationManager : GameNotificationsManager
{
	[SerializeField]
	private string channel = "Game";
    private void Start()
    {
        // The channel id comes from the serialized field; the local variable shadows it, hence
        // this.channel.
        GameNotificationChannel channel = new GameNotificationChannel(this.channel, "Default Game Channel", "Generic notifications");

        Initialize(channel);

        // Cancel all notifications this app filed.
        CancelAllNotifications();

        // Dismiss all notifications this app filed.
        DismissAllNotifications();
    }
	private void GenerateNoticifation()
    {
		foreach (ApartmentData a in SingletonMonoBehaviour<GameManager>.Instance.game._apartments)
		{
			// Only apartments with a solicit worker assigned (id above 0) and an empty room go on
			// to the lodger check.
			int clerkId = a.GetCurrentWorker(ApartmentData.WorkType.Solicit);
			//招租
			if (clerkId > 0 && a.HaveEmptyRoom())
			{
				AgentClerkData clerkData = a.ClerkGet(clerkId);
				if (clerkData != null)
				{
					//是否有符合条件的客人
					List<int> lodgers = new List<int>();
					foreach(LuaManager.CfgLodger cl in SingletonMonoBehaviour<LuaManager>.Instance.GetAllCfgLodgers())
                    {
						// A lodger config counts when that lodger is not present yet and its room
						// requirement is 0 or less or such an empty room exists; both checks go
						// through game.Apartment rather than a.
						if(SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerExits(cl.ID)){
							continue;
						}
						if(cl.room_require <= 0 || SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.HaveSpecificEmptyRoom(cl.room_require))
						lodgers.Add(cl.ID);
					}

					if (lodgers.Count > 0)//有满足条件的客人
					{
						string title = "来新住客啦";
						string body = "又有住客赖着不走了，一定要住你的公寓。";
						// Delivery is the clerk's _workTimer, in seconds, from now.
						SendNotification(title, body, System.DateTime.Now.ToLocalTime().AddSeconds(clerkData._workTimer));
					}

				}
			}
		}

		//猫船到达
		if (!SingletonMonoBehaviour<GameManager>.Instance.game._catBoat._appear)
		{
			// One more than _intervalTime, times 60 seconds: an interval of 4 gives 300 seconds.
			int delayed_time = (SingletonMonoBehaviour<GameManager>.Instance.game._catBoat._intervalTime + 1) * 60;
			string title = "猫船已抵达";
			string body = "店员们又在码头发现了猫船，老板快来！";
			SendNotification(title, body, System.DateTime.Now.ToLocalTime().AddSeconds(delayed_time), null, false, null, null, null);
		}
	}
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // With push disabled nothing is queued on pause.
            if (!StaticData.PushEnable)
            {
                return;
            }
            GenerateNoticifation();
        }
        else
        {
            // Cancel all notifications this app filed.
            CancelAllNotifications();

            // Dismiss all notifications this app filed.
            DismissAllNotifications();
        }
    }

    public void SendNotification(string title, string body, System.DateTime deliveryTime, int? badgeNumber = null, bool reschedule = false, string channelId = null, string smallIcon = null, string largeIcon = null)
    {
        IGameNotification notification = CreateNotification();

        if (notification == null)
        {
            return;
        }

        notification.Title = title;
        notification.Body = body;
        notification.Group = channel;
        notification.DeliveryTime = deliveryTime;
        notification.SmallIcon = smallIcon;
        notification.LargeIcon = largeIcon;
        // The badge is set only when a number is given.
        if (badgeNumber != null)
        {
            notification.BadgeNumber = badgeNumber;
        }

        PendingNotification notificationToDisplay = ScheduleNotification(notification);
        notificationToDisplay.Reschedule = reschedule;
    }
}
