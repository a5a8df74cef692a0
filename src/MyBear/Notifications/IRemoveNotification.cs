/*
 * Single-method contract to remove a notification.
 */
namespace MyBear.Notifications
{
	public interface IRemoveNotification
	{
		void RemoveNotification();
	}
}
