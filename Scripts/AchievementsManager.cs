/*
 * Tracks which achievements a player has earned and unlocks them in two steps: UnlockAchievement
 * or UnlockAllAchievementsOnline puts names on a queue, and UnlockQueuedAchievements drains it.
 * The first time either the check or the drain needs the player's achievement record, it fetches
 * the record from the server and caches it in a field, making sure a "txm" entry exists before any
 * lookup. Draining marks each name unlocked in that cached record and lights its icon. It can also
 * show a localized notification and forward the name to Google Play Games through a name-to-ID
 * table. Names queued by UnlockAchievement appear only after its check resolves, so a drain must
 * run after that for them to be handled.
 */
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using garvoVo.BaseLogic.BaseController;

using garvoVo.BaseLogic.Mechanics.Achievements;
using garvoVo.BaseLogic.Profile;
using garvoVo.Logic.TXM.Model;
using Promises;
using UnityEngine;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.BaseLogic.BaseModel;
using Assets._GarvoVoLibs.Net;
using Assets.Scripts.UIScripts;
using I2.Loc;

public class AchievementsManager : zfMonoBehaviourSingleton<AchievementsManager>, IClientAchievmentManagerBase, ITXMAchievementsManager
{
    /// <summary>
    /// Achievement names waiting to be unlocked, in the order they were queued;
    /// UnlockQueuedAchievements empties it.
    /// </summary>
    private Queue<string> achievementsToUnlock;

    /// <summary>
    /// Maps internal achievement names to the IDs sent to the online achievement service.
    /// </summary>
    private Dictionary<string, string> AchievementIDToGooglePlayID;

    /// <summary>
    /// Cached server record of triggered achievements; null until the first fetch completes, after
    /// which it is reused and updated locally.
    /// </summary>
    private AchievementInfo achievements;

    public AchievementsManager()
    {
        achievementsToUnlock = new Queue<string>();
        AchievementIDToGooglePlayID =
            new Dictionary<string, string>
            {
                {"Noob", "YOUR_ACHIEVEMENT_ID_NOOB"},
                { "DavidGoliath", "YOUR_ACHIEVEMENT_ID_DAVIDGOLIATH"},
                { "Multiculturalism", "YOUR_ACHIEVEMENT_ID_MULTICULTURALISM"},
                { "FoundingFathers", "YOUR_ACHIEVEMENT_ID_FOUNDINGFATHERS"},
                { "Powermonger", "YOUR_ACHIEVEMENT_ID_POWERMONGER"}
            };
    }


    /// <summary>
    /// Queues every given name without checking whether it is already unlocked, then drains the
    /// queue without notifications while sending each name to the service.
    /// </summary>
    public void UnlockAllAchievementsOnline(List<string> achievements)
    {
        foreach (string s in achievements)
        {
            achievementsToUnlock.Enqueue(s);
        }

        UnlockQueuedAchievements(false, true);
    }

    /// <summary>
    /// Resolves false when checkgame is set and the current game is local or the user is not one of
    /// its local players; otherwise resolves true, first loading the achievement record if it is
    /// not cached. With checkgame false, only the loading step runs.
    /// </summary>
    private Promise<bool> CheckIfUserIsLocalAndActive(Guid userid, bool checkgame)
    {
        Deferred<bool> def = new Deferred<bool>();
        if (checkgame)
        {
            GameData<Game, Player, Statistics> gameData = GameHolder.Instance.GetCurrentGameData();
            // achievements are not unlocked in local games
            if (gameData.IsLocal)
            {
                def.Resolve(false);
                return def.Promise();
            }

            Player player = gameData.Data.Players[userid];
            // achievements are only handeled for players that are local and active
            if (player == null || !gameData.LocalPlayers.Contains(player.Id))
            {
                def.Resolve(false);
                return def.Promise();
            }
        }

        if (achievements == null)
        {
            Net.Achievements.MyAchievementsForGame(new EmptySignal()).Done(delegate (AchievementsInfoSignal signal)
            {
                achievements = signal.AchievementInfo;
                // Guarantees the "txm" dictionary exists so callers can index it without a
                // missing-key error.
                if (!achievements.TriggeredAchievements.ContainsKey("txm"))
                {
                    achievements.TriggeredAchievements["txm"] = new Dictionary<string, AchievementTuple>();
                }
                def.Resolve(true);
            });
        }
        else
        {
            def.Resolve(true);
        }
        return def.Promise();
    }


      /// <summary>
      /// Queue the achievement for unlocking if the user may unlock it and it is not unlocked yet.
      /// The queue is processed when UnlockQueuedAchievements is called.
      /// </summary>
      /// <param name="userid"></param>
      /// <param name="name"></param>
      /// <param name="checkgame"></param>
    public void UnlockAchievement(Guid userid, string name, bool checkgame)
    {
            CheckIfUserIsLocalAndActive(userid, checkgame).Done(
                delegate (bool canunlock)
                {
                    // The canunlock test must come first: on a false result the record may never
                    // have been loaded, and short-circuiting avoids touching it. Names already
                    // marked unlocked are not queued again.
                    if (!canunlock || (achievements.TriggeredAchievements["txm"].ContainsKey(name) && achievements.TriggeredAchievements["txm"][name].Unlocked))
                    {
                        return;
                    }

                    // The name is queued only when the check resolves, which may wait on a network
                    // fetch.
                    achievementsToUnlock.Enqueue(name);
                });
    }

    /// <summary>
    /// Unlock all the enqueued achievements: update the achievement icons, optionally show a notification
    /// and optionally send the unlock to the online achievement service.
    /// </summary>
    /// <param name="shownotification"> flag </param>
    /// <param name="sendtoservice"> flag</param>
    public void UnlockQueuedAchievements(bool shownotification, bool sendtoservice)
    {
        if (achievementsToUnlock.Count == 0)
        {
            return;
        }

        // Built as a delegate so it can run either at once or after the record is fetched below.
        Action handlequeue =
            (delegate ()
            {
                Debug.Log(String.Join(" ", achievementsToUnlock.ToArray()));

                while (achievementsToUnlock.Count > 0)
                {
                    // Reset for each achievement so suppressing one name's notification does not
                    // carry over to the next.
                    bool allowShowNotificationFlag = shownotification;
                    string achievement_name = achievementsToUnlock.Dequeue();

                    // If the display manager reports this name as already set, its notification is
                    // skipped; the icon is still updated.
                    if (AchievementsDisplayManager.Instance.AchievementSet(achievement_name))
                    {
                        allowShowNotificationFlag = false;
                    }

                    AchievementsDisplayManager.Instance.SetAchievementIcon(true, achievement_name);

                    // Inserts a space before capitals that start a new word inside the name, e.g.
                    // "FoundingFathers" becomes "Founding Fathers"; a leading capital is untouched
                    // because \B fails at the start. The spaced form is the localization key.
                    string result = Regex.Replace(achievement_name, @"(\B[A-Z]+?(?=[A-Z][^A-Z])|\B[A-Z]+?(?=[^A-Z]))", " $1");

                    if (allowShowNotificationFlag)
                    {
                        NotificationsManager.Instance.NewNotification(
                        string.Format(ScriptLocalization.Get("NotificationAchievement"),
                            ScriptLocalization.Get(result)));
                    }

                    // Creates a tuple for names the server record lacks so the Unlocked flag can
                    // be set.
                    if (!achievements.TriggeredAchievements["txm"].ContainsKey(achievement_name))
                    {
                        achievements.TriggeredAchievements["txm"][achievement_name] = new AchievementTuple();
                    }
                    achievements.TriggeredAchievements["txm"][achievement_name].Unlocked = true;

                    // Accounting is never sent to the service, even when sendtoservice is true.
                    if (sendtoservice && achievement_name != "Accounting")
                    {
                        _GarvoVoLibs.Db.Log("Sending " + AchievementIDToGooglePlayID[achievement_name] + " to google achievements", null);
                        Prime31.PlayGameServices.unlockAchievement(AchievementIDToGooglePlayID[achievement_name], true);
                    }

                }
            });


        // Same lazy load as in CheckIfUserIsLocalAndActive, so the queue is drained only once the
        // record and its "txm" entry exist.
        if (achievements == null)
        {
            Net.Achievements.MyAchievementsForGame(new EmptySignal()).Done(delegate (AchievementsInfoSignal signal)
            {
                achievements = signal.AchievementInfo;
                if (!achievements.TriggeredAchievements.ContainsKey("txm"))
                {
                    achievements.TriggeredAchievements["txm"] = new Dictionary<string, AchievementTuple>();
                }
                handlequeue();
            });
        }
        else
        {
            handlequeue();
        }
    }

    public void UnlockNoob(Guid userid)
    {
    }

    public void UnlockDavidGoliath(Guid userid)
    {
    }

    public void UnlockMulticulturalism(Guid userid)
    {
    }

    public void UnlockFoundingFathers(Guid userid)
    {
    }

    public void UnlockPowermonger(Guid userid)
    {
    }
}
