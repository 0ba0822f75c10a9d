/*
 * Initialises OneSignal push notifications on Start and handles its received and opened callbacks.
 * Received notifications are only logged. When an opened notification's additional data has a
 * "freespin" key, the free spin count in PlayerPrefs goes up and the game moves to the gacha menu.
 * Both callbacks overwrite the static extraMessage text.
 */
using System.Collections.Generic;
using UnityEngine;

public class NotificationController : MonoBehaviour {
    
     void Start () {
        // Call this in Start or Loading Scene.

        DontDestroyOnLoad(this.gameObject);

        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID")
            .HandleNotificationReceived(HandleNotificationReceived)
            .HandleNotificationOpened(HandleNotificationOpened)
            .EndInit();


        // Notifications that arrive while the app is in focus are shown as ordinary notifications.
        OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;
    }

    /// <summary>
    /// A static field shared by both static callbacks; each event replaces the previous text.
    /// </summary>
    private static string extraMessage = string.Empty;

    // Gets called when a notification is received.
    private static void HandleNotificationReceived(OSNotification notification)
    {
        OSNotificationPayload payload = notification.payload;
        string message = payload.body;
        
        print("GameControllerExample:HandleNotificationReceived: " + message);
        print("displayType: " + notification.displayType);

        extraMessage = "Notification received with text: " + message;

      
    }

    // Gets called when the player opens the notification.
    private static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
        OSNotificationPayload payload = result.notification.payload;
        Dictionary<string, object> additionalData = payload.additionalData;
        string message = payload.body;
        string actionId = result.action.actionID;

        print("GameControllerExample:HandleNotificationOpened: " + message);

        extraMessage = "Notification opened with text: " + message;

        print("Payload: " + additionalData);
        // Print debug

        foreach (KeyValuePair<string, object> o in additionalData)
        {

            Debug.Log(string.Format("Key: {0}, Value: {1}", o.Key, o.Value));


        }

        // Only the presence of the freespin key counts, not its value, and each opened
        // notification adds exactly one. With "free_spin" stored as 2 it becomes 3; with no key
        // stored it becomes 1.
        if (additionalData.Count > 0)
        {
            if(additionalData.ContainsKey("freespin"))
            {
                print("additionalData type: " + additionalData["freespin"]);
                int freeSpins = 0;

                if(PlayerPrefs.HasKey("free_spin"))
                {
                    freeSpins = PlayerPrefs.GetInt("free_spin");
                }

                freeSpins++;

                PlayerPrefs.SetInt("free_spin", freeSpins);
                Debug.Log("New free spin count: " + PlayerPrefs.GetInt("free_spin"));

                GameController.Instance.MainMenuNavGachaBtn();

            }
        }

        // A pressed action button overwrites the text set above with its button id.
        if (actionId != null)
        {
            extraMessage = "Pressed ButtonId: " + actionId;
        }
    }
}
