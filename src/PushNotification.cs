/*
 * Initialises OneSignal push notifications at Start. The app ID and Google project number are
 * chosen by the current app key and environment, and initialisation is skipped when no pair is
 * chosen.
 */
using UnityEngine;
using ValbeTia;
using AppKey = BriveMex.AppKey;

public class PushNotification : MonoBehaviour {
	private static OneSignal.NotificationOpened notificationOpenedHandler;

	void Start () 
	{
		string appId = null;
		string googleProjectNumber = null;

		// This key has entries only for PROD and UAT, so any other environment leaves both values
		// null and skips initialisation.
		if (Configuration.CurrentAppKey == AppKey._calmebex)
		{
			switch (Configuration.CurrentEnvironment) 
			{
				case Configuration.Environment.PROD:
				{
					appId = "YOUR_ONESIGNAL_APP_ID_A_PROD";
					googleProjectNumber = "YOUR_GOOGLE_PROJECT_NUMBER_A_PROD";
					break;
				}
				case Configuration.Environment.UAT:
				{
					appId = "YOUR_ONESIGNAL_APP_ID_A_UAT";
					googleProjectNumber = "YOUR_GOOGLE_PROJECT_NUMBER_A_UAT";
					break;
				}
			}
		}
		else if (Configuration.CurrentAppKeyString == "appsmacom")
		{
			switch (Configuration.CurrentEnvironment) 
			{
				case Configuration.Environment.PROD:
				{
					appId = "YOUR_ONESIGNAL_APP_ID_B_PROD";
					googleProjectNumber = "YOUR_GOOGLE_PROJECT_NUMBER_B_PROD";
					break;
				}
				case Configuration.Environment.UAT:
				{
					appId = "YOUR_ONESIGNAL_APP_ID_B_UAT";
					googleProjectNumber = "YOUR_GOOGLE_PROJECT_NUMBER_B_UAT";
					break;
				}
				case Configuration.Environment.DEV:
				{
					appId = "YOUR_ONESIGNAL_APP_ID_B_DEV";
					googleProjectNumber = "YOUR_GOOGLE_PROJECT_NUMBER_B_DEV";
					break;
				}
			}
		}
		else
		{
			appId = null;
			googleProjectNumber = null;
		}

		if (appId != null && googleProjectNumber != null)
		{
			// The builder chain registers the notification-opened handler before EndInit completes
			// setup.
			OneSignal.StartInit (appId, googleProjectNumber).HandleNotificationOpened (HandleNotificationOpened).EndInit ();
		}
	}

	private static void HandleNotificationOpened (OSNotificationOpenedResult result) 
	{
	}
}
