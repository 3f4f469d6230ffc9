// Stand-in for the OneSignal push SDK: a device registered with OneSignalStandIn's ids; tags and subscription are kept and logged.
using System.Collections.Generic;

// The device's ids (tests may set them) and what the app sent.
public static class OneSignalStandIn {
    public static string PlayerId = "onesignal-player-0001";
    public static string PushToken = "push-token-0001";
    public static Dictionary<string, string> Tags = new Dictionary<string, string>();
    public static bool Subscription = true;

    // Back to the defaults, not initialised.
    public static void Reset() {
        PlayerId = "onesignal-player-0001";
        PushToken = "push-token-0001";
        Tags = new Dictionary<string, string>();
        Subscription = true;
        OneSignal.Reset();
    }
}

public class OSNotificationOpenedResult { }

public class OSSubscriptionState {
    public string userId;
}

public class OSPermissionSubscriptionState {
    public OSSubscriptionState subscriptionStatus;
}

public class OneSignal {
    public delegate void NotificationOpened(OSNotificationOpenedResult result);
    public delegate void IdsAvailableCallback(string playerID, string pushToken);

    public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

    /// <summary>
    /// Stored but never read in this stub, while in the OneSignal SDK it decides how a notification
    /// shows while the app is in front.
    /// </summary>
    public static OSInFocusDisplayOption inFocusDisplayType = OSInFocusDisplayOption.InAppAlert;

    static bool _initialized;
    static List<IdsAvailableCallback> _waiting = new List<IdsAvailableCallback>();

    public class UnityBuilder {
        internal string appID, googleProjectNumber;

        /// <summary>
        /// The handler is dropped and never called, unlike the OneSignal SDK, which calls it when
        /// the user opens a notification.
        /// </summary>
        public UnityBuilder HandleNotificationOpened(NotificationOpened handler) {
            return this;
        }

        // Registers the device; ids asked for before this are answered now.
        public void EndInit() {
            _initialized = true;
            UnityEngine.Debug.Log("OneSignal: initialised with app id " + appID + ", Google project " + googleProjectNumber);
            foreach (IdsAvailableCallback cb in _waiting) Answer(cb);
            _waiting.Clear();
        }
    }

    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null) {
        return new UnityBuilder { appID = appID, googleProjectNumber = googleProjectNumber };
    }

    public static void IdsAvailable(IdsAvailableCallback callback) {
        if (_initialized) Answer(callback);
        else _waiting.Add(callback);
    }

    static void Answer(IdsAvailableCallback callback) {
        string id = OneSignalStandIn.PlayerId, token = OneSignalStandIn.PushToken;
        UnityEngine.Host.PostAfterFrames(1, () => callback(id, token));
    }

    public static void SendTag(string key, string value) {
        OneSignalStandIn.Tags[key] = value;
        UnityEngine.Debug.Log("OneSignal: tag " + key + " = " + value);
    }

    public static void SetSubscription(bool enable) {
        OneSignalStandIn.Subscription = enable;
        UnityEngine.Debug.Log("OneSignal: subscription " + (enable ? "on" : "off"));
    }

    // Ids are known once EndInit has run.
    public static OSPermissionSubscriptionState GetPermissionSubscriptionState() {
        return new OSPermissionSubscriptionState {
            subscriptionStatus = new OSSubscriptionState {
                userId = _initialized ? OneSignalStandIn.PlayerId : null
            }
        };
    }

    internal static void Reset() {
        _initialized = false;
        _waiting.Clear();
        inFocusDisplayType = OSInFocusDisplayOption.InAppAlert;
    }
}
