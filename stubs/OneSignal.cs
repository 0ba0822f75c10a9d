// Stand-in for the push-notification service (OneSignal SDK). Not the service: nothing is sent or received over the
// network; the start program and tests deliver notifications with DeliverReceived / DeliverOpened. See README.md.
using System.Collections.Generic;

public class OSNotificationPayload
{
    public string body = "";
    public Dictionary<string, object> additionalData = new Dictionary<string, object>();
}

public class OSNotification
{
    public enum DisplayType
    {
        Notification,
        InAppAlert,
        None
    }

    public DisplayType displayType;
    public OSNotificationPayload payload = new OSNotificationPayload();
}

public class OSNotificationAction
{
    public string actionID;
}

public class OSNotificationOpenedResult
{
    public OSNotificationAction action = new OSNotificationAction();
    public OSNotification notification = new OSNotification();
}

public static class OneSignal
{
    public enum OSInFocusDisplayOption
    {
        None,
        InAppAlert,
        Notification
    }

    public delegate void NotificationReceived(OSNotification notification);
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public class UnityBuilder
    {
        internal NotificationReceived received;
        internal NotificationOpened opened;

        public UnityBuilder HandleNotificationReceived(NotificationReceived handler)
        {
            received = handler;
            return this;
        }

        public UnityBuilder HandleNotificationOpened(NotificationOpened handler)
        {
            opened = handler;
            return this;
        }

        /// <summary>
        /// Only copies the builder's two handlers into the static fields, with no SDK start-up as
        /// in the real EndInit; a handler never set on this builder becomes null, and the matching
        /// Deliver call then does nothing.
        /// </summary>
        public void EndInit()
        {
            _received = received;
            _opened = opened;
        }
    }

    private static NotificationReceived _received;
    private static NotificationOpened _opened;

    public static OSInFocusDisplayOption inFocusDisplayType = OSInFocusDisplayOption.InAppAlert;

    public static readonly Dictionary<string, string> Tags = new Dictionary<string, string>();

    /// <summary>
    /// The appID is ignored and a new builder is returned, whereas the real SDK uses the app ID to
    /// register the device with the service.
    /// </summary>
    public static UnityBuilder StartInit(string appID) => new UnityBuilder();

    public static void SendTag(string key, string value) => Tags[key] = value;

    // For the start program and tests: a notification arrives while the game runs.
    public static void DeliverReceived(string body, Dictionary<string, object> data)
    {
        if (_received == null) return;
        _received(MakeNotification(body, data));
    }

    // For the start program and tests: the player opens a notification, or presses its action button actionId.
    public static void DeliverOpened(string body, Dictionary<string, object> data, string actionId = null)
    {
        if (_opened == null) return;
        var result = new OSNotificationOpenedResult
        {
            notification = MakeNotification(body, data),
            action = new OSNotificationAction
            {
                actionID = actionId,
            },
        };
        _opened(result);
    }

    private static OSNotification MakeNotification(string body, Dictionary<string, object> data) => new OSNotification
    {
        displayType = inFocusDisplayType == OSInFocusDisplayOption.None ? OSNotification.DisplayType.None
            : inFocusDisplayType == OSInFocusDisplayOption.InAppAlert ? OSNotification.DisplayType.InAppAlert
            : OSNotification.DisplayType.Notification,
        payload = new OSNotificationPayload
        {
            body = body ?? "",
            additionalData = data != null ? new Dictionary<string, object>(data) : new Dictionary<string, object>(),
        },
    };
}
