/*
 * Settings of the local notifications; nothing schedules notifications yet, so no setting is read.
 */
using UnityEngine;

namespace Config.MyBearConfig.Notification
{
    public class NotificationConfig : ScriptableObject
    {
    }
}
