/*
 * Starts OneSignal with this team's app id and Google project from ConfiguracaoTime, and shows
 * notifications as notifications even while the app is in focus. Once OneSignal reports the device
 * ids, it records whether a push token exists and sends the player id to the webservice.
 */
using UnityEngine.UI;
using UnityEngine;


public static class PushController
{
    static OneSignal.NotificationOpened _myNotificationOpened;
    static OneSignal.IdsAvailableCallback _myIdsAvaliable;
    public static void Initialize()
    {
        // Initialize OneSignal
        OneSignal.UnityBuilder builder = OneSignal.StartInit(ConfiguracaoTime.instance.oneSignalId, ConfiguracaoTime.instance.oneSignalGoogleProj);
        // The delegate is created once and kept in a static field, so a repeated Initialize passes
        // the same instance to the builder.
        if (_myNotificationOpened == null)  
        	_myNotificationOpened = new OneSignal.NotificationOpened(HandleNotificationOpened);
        builder.HandleNotificationOpened(_myNotificationOpened).EndInit();

        OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;

        OneSignal.IdsAvailable((string playerID, string pushToken) =>
            {
                Debug.Log("=== TESTE ONE SIGNAL ===\n" + playerID + "\n" + pushToken);
				// An empty or missing push token marks pushes as disabled in the shared app data.
				AppData.StaticData.pushHabilitado = !string.IsNullOrEmpty (pushToken);
				WebserviceController.instance.SalvarIdOneSignal(playerID);
            }
        );
        Debug.Log("One signal Inicializado");
    }

    static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
    }
}
