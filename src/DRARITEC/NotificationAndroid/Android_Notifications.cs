/*
 * Wraps a Java local-notification service through Unity's JNI bridge. Init must run first: it gets
 * the current activity and builds the service object that every other static method uses. Create
 * copies each non-null field of a Notification into the Java object through setters, asks it to
 * create the notification, and stores the returned id on the Notification. Cancellation calls
 * static Java methods, passing the activity.
 */
using System;
using UnityEngine;

namespace DRARITEC.NotificationAndroid
{
    public class Notification
    {
        /// <summary>
        /// Set only by Create, from the id the Java side returns; pass this id to
        /// CancelScheduledNotification.
        /// </summary>
        public int NotificationId { get; internal set; }

        public string Title { get; set; }

        public string Message { get; set; }

        public string Sound { get; set; }

        public string IconSmall { get; set; }

        public string IconLarge { get; set; }

        public DateTime Time { get; set; }

        public TimeSpan RepeatTime { get; set; }

        /// <summary>
        /// Create does not send this value to the Java service.
        /// </summary>
        public global::MyBear.Enums.IosInterval RepeatTimeIos { get; set; }
    }

    public class NotificationAndroidService
    {
        private static AndroidJavaObject _notification;
        private static AndroidJavaObject _activity;

        public static void Init()
        {
            var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            _activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            _notification = new AndroidJavaObject("com.dtigames.localnotifications.LocalNotificationService", _activity);
        }

        public static int Create(Notification localNotification)
        {
            if (localNotification.Title != null)
                _notification.Call("setTitle", localNotification.Title);

            if (localNotification.Message != null)
                _notification.Call("setMessage", localNotification.Message);

            if (localNotification.Sound != null)
                _notification.Call("setSound", localNotification.Sound);

            if (localNotification.IconSmall != null)
                _notification.Call("setIconSmall", localNotification.IconSmall);

            if (localNotification.IconLarge != null)
                _notification.Call("setIconLarge", localNotification.IconLarge);

            // ToBinary is 0 for a default DateTime, so an unset Time sends no setTime call.
            if (localNotification.Time.ToBinary() != 0)
                _notification.Call("setTime", ToEpochTime(localNotification.Time));

            // The repeat time is always sent, in milliseconds, even when it is zero.
            _notification.Call("setRepeatTime", (long)localNotification.RepeatTime.TotalMilliseconds);
            localNotification.NotificationId = _notification.Call<int>("create");

            return localNotification.NotificationId;
        }

        public static void CancelAllScheduledNotifications()
        {
            _notification.CallStatic("cancelAllScheduledNotifications", _activity);
        }

        public static void CancelScheduledNotification(int notificationId)
        {
            _notification.CallStatic("cancelScheduledNotification", _activity, notificationId);
        }

        /// <summary>
        /// Returns milliseconds since the Unix epoch, after converting local times with
        /// ToUniversalTime; for example, one second after the epoch gives 1000.
        /// </summary>
        private static long ToEpochTime(DateTime self)
        {
            var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return Convert.ToInt64((self.ToUniversalTime() - epoch).TotalMilliseconds);
        }
    }
}
