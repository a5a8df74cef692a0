/*
 * A default IRemoveNotification that only logs the message of the notification it receives;
 * removing it does nothing.
 */
using DRARITEC.NotificationAndroid;
using MyBear.Enums;
using UnityEngine;
using Notification = DRARITEC.NotificationAndroid.Notification;

namespace MyBear.Notifications
{
    class NotificationDefault : IRemoveNotification
    {
        public NotificationDefault(Notification notification)
        {
            Debug.Log("Add Notification: " + notification.Message);
        }

        public void RemoveNotification()
        {

        }
    }
}
