// Stand-in for the UTNotifications local notification plug-in. The device is not rebuilt: the
// scheduled notifications are kept by id.
using System.Collections.Generic;

namespace UTNotifications
{
	public class Manager
	{
		public static readonly Manager Instance = new Manager();

		public readonly Dictionary<int, (int seconds, string title, string text)> Scheduled = new Dictionary<int, (int, string, string)>();

		public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
		{
			return true;
		}

		public void ScheduleNotification(int triggerInSeconds, string title, string text, int id)
		{
			Scheduled[id] = (triggerInSeconds, title, text);
		}

		public void CancelNotification(int id)
		{
			Scheduled.Remove(id);
		}
	}
}
