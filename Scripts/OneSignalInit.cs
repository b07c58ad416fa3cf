/*
 * Starts OneSignal push handling when the component starts, and routes the app when the user opens
 * a notification, using the game id in the payload's "Id" entry. An empty id leads to the intro
 * skip, the running games list or the menu; any other id loads or switches to that game. The
 * static cancel flag links the loading blocker's cancel button to the later server reply.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Assets.Scripts.TXMHubs;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Games;
using garvoVo.Logic.TXM.Model;
using I2.Loc;
using ChaosLogic.Util;
using Promises;

public class OneSignalInit : MonoBehaviour
{
    static OneSignal.NotificationOpened notificationOpened;

    /// <summary>
    /// Reset for each opened notification, set by the loading blocker's cancel callback, and read
    /// when the game reply arrives so a cancelled load is not applied.
    /// </summary>
    static bool cancel = false;

	/// <summary>
	/// Notifications arriving while the app is in focus are not displayed; opening one calls
	/// HandleNotificationOpened.
	/// </summary>
	void Start() {
        // Replace the placeholders with your OneSignal App ID and Google project number.
		OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID", "YOUR_GOOGLE_PROJECT_NUMBER")
			.InFocusDisplaying(OneSignal.OSInFocusDisplayOption.None)
			.HandleNotificationOpened(HandleNotificationOpened)
			.EndInit();
	}
	
	// Gets called when the player opens the notification.
	private static void HandleNotificationOpened(OSNotificationOpenedResult result) {
        OSNotificationPayload payload = result.notification.payload;
		Dictionary<string, object> additionalData = payload.additionalData;

        cancel = false;
        // The payload needs an "Id" entry holding a Guid string; a missing entry or bad format
        // throws here, before any routing.
        var gameid = new Guid((string)additionalData["Id"]);
        if (gameid == Guid.Empty)
        {
            if (!IntroManager._.acceptcontinue)
            {
                Debug.Log("OneSignal SkipAll");
                IntroManager._.SkipAll();
            }
            else if (GameHolder._.CurrentGameGuid == Guid.Empty)
            {
                Debug.Log("OneSignal RunningClicked");
                MenuScreenManager._.RunningClicked();
            }
            else
            {
                Debug.Log("OneSignal RequestBacktoMenu");
                MessageManager._.RequestBackToMenu(true);
            }
        }
        else
        {
            if (!IntroManager._.acceptcontinue)
            {
                Debug.Log("OneSignal SkipAll and load game");
                IntroManager._.SkipAll();
                // While the intro has not been accepted, the game load is stored in
                // AfterStartAction instead of running now.
                IntroManager._.AfterStartAction = () =>
                    {
                        MenuScreenManager._.PlayClicked();
                        LoadingBlockerManager._.ShowBlock(ScriptLocalization.Get("Loading"), ScriptLocalization.Get("Cancel"), ()=>
                            {
                                OneSignalInit.cancel = true;
                                LoadingBlockerManager._.HideBlock();
                            }, default(float), false);
                        MessageManager.GameHub.Game(new GameSignal { GameId = gameid }).Done(reply =>
                            {
                                if (OneSignalInit.cancel)
                                {
                                    return;
                                }

                                LoadingBlockerManager._.ShowBlock(ScriptLocalization.Get("Loading"));
                                // A new GameData replaces any entry already held for this id
                                // before the reply's game is stored and reloaded.
                                GameHolder._.Games[gameid] = new GameData<Game, Player, Statistics>();
                                GameHolder._.Games[gameid].Data = reply.Game;
                                LoadingBlockerManager._.ShowBlock(ScriptLocalization.Get("Loading"));
                                MenuScreenManager._.ReloadGame(GameHolder._.Games[gameid].Data);
                            });
                    };
            }
            else if (GameHolder._.CurrentGameGuid != gameid)
            {
                Debug.Log("OneSignal load game");
                MessageManager._.RequestChangeGame(gameid);
            }
        }
    }
}
