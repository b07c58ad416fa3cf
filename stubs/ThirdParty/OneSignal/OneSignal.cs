// Stand-in for the OneSignal push SDK (Unity SDK 2.x API). There is no push service headless: the builder
// keeps the opened-notification handler so that a caller can hand it a notification.
using System.Collections.Generic;

public class OneSignal
{
	public delegate void NotificationOpened(OSNotificationOpenedResult result);

	public enum OSInFocusDisplayOption { None }

	public static UnityBuilder builder;

	public static UnityBuilder StartInit(string appID, string googleProjectNumber) => builder = new UnityBuilder();

	public class UnityBuilder
	{
		public NotificationOpened notificationOpenedDelegate;

		public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption display) => this;

		public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate)
		{
			notificationOpenedDelegate = inNotificationOpenedDelegate;
			return this;
		}

		public void EndInit() { }
	}
}

public class OSNotificationOpenedResult
{
	public OSNotification notification;
}

public class OSNotification
{
	public OSNotificationPayload payload;
}

public class OSNotificationPayload
{
	public Dictionary<string, object> additionalData;
}
