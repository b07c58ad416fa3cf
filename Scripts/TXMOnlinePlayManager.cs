/*
 * Online play manager for the TXM game types. UpdateGame fetches one game from the game hub. If
 * the game is still in the game holder's list when the reply arrives, it stores the reply as that
 * game's data and lets the base class update it. MyGamesAPICall signs in, shows a cancellable
 * loading blocker, and requests both the player's games as turn steps and the notifications
 * thread. It then rebuilds ended, running and AI games locally, records server time and user id,
 * merges the rebuilt games into allgames and starts the Fill coroutine with them and the pending
 * custom-game invites.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.TXMHubs;
using Assets.Scripts.TXMSpecific;
using Assets.Scripts.TXMSpecific.Networking;
using Assets.Scripts.TXMSpecific.Networking.Models;
using Assets._GarvoVoLibs.Net;
using _GarvoVoLibs;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Chat;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Games;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Social;
using garvoVo.BaseLogic.Profile;
using garvoVo.Logic.Base.garvoVoMessaging;
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.EmbeddedMaps;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.TurnSteps;
using UnityEngine;

public class TXMOnlinePlayManager : OnlinePlayManagerBase<garvoVo.Logic.TXM.Model.Game, garvoVo.Logic.TXM.Model.Player, garvoVo.Logic.TXM.Model.Statistics>
{
    public override void UpdateGame(Guid gameid)
    {
        // An id the game holder does not know is only logged, and no request is sent.
        if (!GameHolderBase<global::garvoVo.Logic.TXM.Model.Game, global::garvoVo.Logic.TXM.Model.Player, global::garvoVo.Logic.TXM.Model.Statistics>.Instance.Games.ContainsKey(gameid))
        {
            Db.LogError("OnlinePlayManagerBase::UpdateGame with GameId that is not in gameslist.");
        }
        else
        {
            MessageManager.GameHub.Game(new GameSignal { GameId = gameid })
                .Done((reply) =>
                {
                    // Checked again inside the callback because the game may have left the list
                    // while the request was in flight, and the indexed write below needs the key
                    // to be present.
                    if (!GameHolderBase<global::garvoVo.Logic.TXM.Model.Game, global::garvoVo.Logic.TXM.Model.Player, global::garvoVo.Logic.TXM.Model.Statistics>.Instance.Games.ContainsKey(gameid))
                    {
                        Db.Log("OnlinePlayManagerBase::UpdateGame::MessageManager.GameHub.Game::Done with GameId that is not in gameslist: " + gameid);
                        return;
                    }

                    // RefitGame runs on the reply before it is stored. In this class it is empty,
                    // so the reply is stored as received.
                    RefitGame(reply.Game);
                    GameHolderBase<global::garvoVo.Logic.TXM.Model.Game, global::garvoVo.Logic.TXM.Model.Player, global::garvoVo.Logic.TXM.Model.Statistics>.Instance.Games[gameid].Data = reply.Game;
                    
                    // The base update runs only after Data holds the new reply, so it sees the
                    // refreshed game.
                    base.UpdateGame(gameid);

                    // Next-game data is refreshed only while a current game is selected, that is,
                    // while CurrentGameGuid is not Guid.Empty.
                    if (GameHolderBase<global::garvoVo.Logic.TXM.Model.Game, global::garvoVo.Logic.TXM.Model.Player, global::garvoVo.Logic.TXM.Model.Statistics>.Instance.CurrentGameGuid != Guid.Empty)
                    {
                        GoToNextGameManager.Instance.UpdateData();
                    }
                });
        }
    }

    public override void MyGamesAPICall(Guid focusid)
    {
        // Everything below runs only once RegisterOrLogin completes through Done.
        zfMonoBehaviourSingleton<garvoVoIdentityManager>.Instance.RegisterOrLogin()
             .Done(() =>
             {

                 // Cancelling the loading blocker restarts the app through the MessageManager.
                 zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.ShowBlock(I2.Loc.LocalizationManager.GetTermTranslation("Loading running games"),
                     I2.Loc.LocalizationManager.GetTermTranslation("Cancel"), () =>
                     {
                         zfMonoBehaviourSingleton<MessageManager>._.RestartApp();
                     }, 7f, false);

                 // The blocker is hidden by the Always handler of this request, so it closes when
                 // the games reply settles. That handler is not tied to the notifications request
                 // nested inside.
                 MessageManager.GameHub.MyGamesAsTurnSteps(new EmptySignal())
                     .Done((mygamessignal) =>
                     {

                         // The notifications thread is requested for the identity manager's
                         // GamePrefix. All sorting and merging below waits for both replies.
                         Net.Social.RequestNotificationsThreadForUser(new StringSignal(zfMonoBehaviourSingleton<garvoVoIdentityManager>._.GamePrefix))
                             .Done((chatThreadSignal) =>
                             {
                                 // Three buckets: ended and running games are passed through
                                 // RepopulateGameByTurnsteps, while AI games are only created.
                                 var endedGames = new List<garvoVo.Logic.TXM.Model.Game>();
                                 var runningGames = new List<garvoVo.Logic.TXM.Model.Game>();
                                 var aiGames = new List<garvoVo.Logic.TXM.Model.Game>();

                                 // One dummy message manager and one controller are shared by
                                 // every game rebuilt from this reply. Each game gets its own
                                 // ReloadMessageManager bound to it.
                                 var dummyMessageManager = new TXMDummyMessageManager();
                                 var controller = new GameLogicController();
                                 foreach (var turnStepAdditionalDataTuple in mygamessignal.UnarchivedEndedGames)
                                 {
                                     // A failure in one ended game is logged and only that game is
                                     // left out, so the remaining games still load.
                                     try
                                     {
                                         var additionalGameData = (TXMAdditionalGameData)turnStepAdditionalDataTuple.AdditionalGameData;
                                         // The map descriptor is read by MapName from the game
                                         // assembly and written back onto the additional data
                                         // before CreateNewGame uses it.
                                         additionalGameData.MapDescriptor = MapReader.ReadMap(zfMonoBehaviourSingleton<MessageManager>._.GameAssembly, JsonHelper.Deserialize<Dictionary<FactionType, int>>,
                                             additionalGameData.MapName);

                                         var missingGame = GameLogicController.CreateNewGame(additionalGameData.GameType,
                                             additionalGameData.GameId, additionalGameData.TurnTimeInMinutes, additionalGameData.SortedPlayerNamePairs,
                                             additionalGameData.CustomGameTimeoutMode, additionalGameData.RankedGameTimeMode, additionalGameData.FireAndIceExpansion,
                                             additionalGameData.SelectionMode, additionalGameData.MapDescriptor,
                                             additionalGameData.KeepPassOrder, additionalGameData.UseMapScores, additionalGameData.RandomSeed);

                                         var txmManager = new ReloadMessageManager(false) { Game = missingGame };
                                         // The fresh game, the shared helpers and this entry's
                                         // turn-step data all go to RepopulateGameByTurnsteps
                                         // before the game is kept.
                                         RepopulateGameByTurnsteps(controller, missingGame, dummyMessageManager, turnStepAdditionalDataTuple, txmManager);                                      

                                         endedGames.Add(missingGame);
                                     }
                                     catch (Exception e)
                                     {
                                         Db.LogException(e.Message, e);
                                     }
                                 }

                                 // Running games take the same steps as ended ones, with the same
                                 // per-game catch and log.
                                 foreach (var turnStepAdditionalDataTuple in mygamessignal.Games)
                                 {
                                     try
                                     {
                                         var additionalGameData = (TXMAdditionalGameData)turnStepAdditionalDataTuple.AdditionalGameData;

                                         additionalGameData.MapDescriptor = MapReader.ReadMap(zfMonoBehaviourSingleton<MessageManager>._.GameAssembly, JsonHelper.Deserialize<Dictionary<FactionType, int>>,
                                             additionalGameData.MapName);

                                         var missingGame = GameLogicController.CreateNewGame(additionalGameData.GameType,
                                             additionalGameData.GameId, additionalGameData.TurnTimeInMinutes, additionalGameData.SortedPlayerNamePairs,
                                             additionalGameData.CustomGameTimeoutMode, additionalGameData.RankedGameTimeMode, additionalGameData.FireAndIceExpansion,
                                             additionalGameData.SelectionMode, additionalGameData.MapDescriptor,
                                             additionalGameData.KeepPassOrder, additionalGameData.UseMapScores, additionalGameData.RandomSeed
                                             );

                                         var txmManager = new ReloadMessageManager(false) { Game = missingGame };
                                         RepopulateGameByTurnsteps(controller, missingGame, dummyMessageManager, turnStepAdditionalDataTuple, txmManager);

                                         runningGames.Add(missingGame);
                                     }
                                     catch (Exception e)
                                     {
                                         Db.LogException(e.Message, e);
                                     }
                                 }

                                 // Unlike the two loops above, this loop has no per-game catch and
                                 // no turn-step call. An exception here leaves the callback before
                                 // Fill is started.
                                 foreach (var turnStepAdditionalDataTuple in mygamessignal.GamesWithPlayerIsAi)
                                 {
                                     var additionalGameData = ((TXMAdditionalGameData)turnStepAdditionalDataTuple.AdditionalGameData);

                                     additionalGameData.MapDescriptor = MapReader.ReadMap(zfMonoBehaviourSingleton<MessageManager>._.GameAssembly, JsonHelper.Deserialize<Dictionary<FactionType, int>>,
                                         additionalGameData.MapName);

                                     var missingGame = GameLogicController.CreateNewGame(additionalGameData.GameType, additionalGameData.GameId,
                                         additionalGameData.TurnTimeInMinutes, additionalGameData.SortedPlayerNamePairs,
                                         additionalGameData.CustomGameTimeoutMode, additionalGameData.RankedGameTimeMode, additionalGameData.FireAndIceExpansion,
                                         additionalGameData.SelectionMode, additionalGameData.MapDescriptor,
                                         additionalGameData.KeepPassOrder, additionalGameData.UseMapScores, additionalGameData.RandomSeed);

                                     // The type is set to VersusAI whatever GameType the
                                     // additional data carried.
                                     missingGame.MetaGameInfos.GameType = GameType.VersusAI;

                                     aiGames.Add(missingGame);
                                 }

                                 // Server time is stored in UTC.
                                 zfMonoBehaviourSingleton<ServerTimeHolder>.Instance.Time = mygamessignal.ServerTime.ToUniversalTime();
                                 zfMonoBehaviourSingleton<AccountInformationHolder>.Instance.Id = mygamessignal.UserId;

                                 var myId = zfMonoBehaviourSingleton<garvoVoIdentityManager>._.garvoVoId;
                                 // Drops running games already marked ended, then puts games where
                                 // it is my turn first. OrderByDescending on a bool sorts true
                                 // before false and is stable, so [A other, B mine, C other]
                                 // becomes [B, A, C].
                                 runningGames = runningGames.Where(game => !game.MetaGameInfos.GameEnded).OrderByDescending(game => game.CurrentPlayer == myId).ToList();

                                 // Private invite-friends games are taken from allgames before the
                                 // merge below. If the merge replaces that id, this list still
                                 // holds the earlier object.
                                 List<Game> subscribedgames = new List<Game>();
                                 foreach (var game in allgames.Values)
                                 {
                                     if (game.MetaGameInfos.GameType == GameType.PrivateInviteFriends)
                                     {
                                         subscribedgames.Add(game);
                                     }
                                 }

                                 // Ended games come before running ones in the list handed to
                                 // Fill.
                                 List<Game> newgames = new List<Game>(endedGames.Concat(runningGames));

                                 //RefitFull Games
                                 foreach (var game in newgames)
                                 {
                                     RefitGame(game);
                                     // Assigning by id adds new games and replaces existing
                                     // entries with the same id. AI games are not put into
                                     // allgames.
                                     allgames[game.Id] = game;
                                 }

                                 var customgames = new List<NotifyCustomTwoPlayerGameCreated>();
                                 //add the Custom Game to the games.
                                 foreach (var chatMessage in chatThreadSignal.ChatThread.ChatMessages)
                                 {
                                     // Only notifications whose MessageType string equals the full
                                     // type name of NotifyCustomTwoPlayerGameCreated are
                                     // considered.
                                     if (chatMessage.Notification == null ||
                                         chatMessage.Notification.MessageType !=
                                         typeof (NotifyCustomTwoPlayerGameCreated).ToString())
                                     {
                                         continue;
                                     }
                                     var notification = chatMessage.Notification as NotifyCustomTwoPlayerGameCreated;
                                     // Invites whose GamePrefix differs from ParameterHolder's
                                     // Prefix are skipped.
                                     if (notification.GamePrefix != zfMonoBehaviourSingleton<ParameterHolder>._.Prefix)
                                         continue;

                                     customgames.Add(notification);
                                 }

                                 // Fill runs as a coroutine with the merged games, the subscribed
                                 // private games, the AI games, the matching invites and the focus
                                 // id.
                                 StartCoroutine(Fill(newgames,subscribedgames, aiGames, customgames, focusid));
                             });
                     }).Always(() =>
                     {
                         zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.HideBlock();
                     });
             });
    }

    /// <summary>
    /// Empty here, so every game passed to it in this class stays unchanged.
    /// </summary>
    protected override void RefitGame(garvoVo.Logic.TXM.Model.Game g)
    {
    }
}
