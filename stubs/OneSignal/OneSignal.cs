// Stand-in for the OneSignal push SDK: a push service stand-in. Init records the app and the handler; no notification ever arrives.
using System;
using System.Collections.Generic;

public class OSNotificationPayload
{
    public string notificationID = "";
    public string title = "";
    public string body = "";
    public Dictionary<string, object> additionalData = new Dictionary<string, object>();
}

public class OSNotification
{
    public bool isAppInFocus;
    public bool shown;
    public int androidNotificationId;
    public OSNotificationPayload payload = new OSNotificationPayload();
}

public class OSNotificationAction
{
    public enum ActionType { Opened, ActionTaken }

    public string actionID = "";
    public ActionType type;
}

public class OSNotificationOpenedResult
{
    public OSNotificationAction action = new OSNotificationAction();
    public OSNotification notification = new OSNotification();
}

public class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);
    public delegate void NotificationReceived(OSNotification notification);

    public class UnityBuilder
    {
        public string appID;
        public string googleProjectNumber;
        public NotificationOpened notificationOpenedDelegate;
        public NotificationReceived notificationReceivedDelegate;

        public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate)
        {
            notificationOpenedDelegate = inNotificationOpenedDelegate;
            return this;
        }

        public UnityBuilder HandleNotificationReceived(NotificationReceived inNotificationReceivedDelegate)
        {
            notificationReceivedDelegate = inNotificationReceivedDelegate;
            return this;
        }

        public void EndInit()
        {
            // Only keeps this builder, which is what makes Initialized true. The real SDK's
            // EndInit starts the native SDK. Here nothing reads the stored appID or the two
            // delegates afterwards.
            builder = this;
        }
    }

    static UnityBuilder builder;

    public static bool Initialized { get { return builder != null; } }

    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
    {
        UnityBuilder b = new UnityBuilder();
        b.appID = appID;
        b.googleProjectNumber = googleProjectNumber;
        return b;
    }
}
