/*
 * Picks another online game in which it is this identity's turn and offers it as a shortcut,
 * showing the opponent's picture and name. UpdateData chooses the game with the earliest
 * NextTurnDueTime and stores its id; Clicked archives the current game if it has ended, then asks
 * MessageManager to switch to the stored id. When offline or with no candidate, the picture and
 * name are hidden and the button is disabled.
 */
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.Logic.TXM.Model;
using System.Linq;
using ChaosLogic.Util;
using UnityEngine;
using UnityEngine.UI;

public class GoToNextGameManager : zfMonoBehaviourSingleton<GoToNextGameManager> {
    [SerializeField] private RawImage profilePic;
    [SerializeField] private Text name;

    /// <summary>
    /// Set by UpdateData and read by Clicked.
    /// </summary>
    private System.Guid chosenGameGuid;

    public void UpdateData() {
        if (!SRManager.Instance.IsOnline) {
            profilePic.gameObject.SetActive(false);
            name.gameObject.SetActive(false);
            GetComponent<Button>().interactable = false;
            return;
        }

        Game chosenGame = null;
        foreach(KeyValuePair<System.Guid, GameData<Game, Player, Statistics>> kvp in zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.Games) {
            // Skipped: local games, PushOver games, the game on screen, games where someone else
            // moves, ended games, and every game while the tutorial runs.
            if (kvp.Value.IsLocal || kvp.Value.Data.MetaGameInfos.GameType == GameType.PushOver || kvp.Key == zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.CurrentGameGuid || kvp.Value.Data.CurrentPlayer != garvoVoIdentityManager.Instance.garvoVoId || MainGameScreenManager.Instance.InTutorial || kvp.Value.Data.MetaGameInfos.GameEnded) {
                continue;
            }

            // The strict comparison keeps the first game met when due times are equal.
            if (chosenGame == null || chosenGame.MetaGameInfos.NextTurnDueTime > kvp.Value.Data.MetaGameInfos.NextTurnDueTime) {
                chosenGame = kvp.Value.Data;
            }
        }

        if (chosenGame == null) {
            profilePic.gameObject.SetActive(false);
            name.gameObject.SetActive(false);
            GetComponent<Button>().interactable = false;
            return;
        }

        profilePic.gameObject.SetActive(true);
        name.gameObject.SetActive(true);
        GetComponent<Button>().interactable = true;
        // The opponent is the first player whose id is not this identity's.
        Player opponent = chosenGame.Players.Values.First(player => player.Id != garvoVoIdentityManager.Instance.garvoVoId);
        // The picture arrives later through the promise, while the name is set at once.
        ProfilePicsRepo.Instance.GetProfilePic(opponent.ImageUrl).Done(tuple => {
            profilePic.texture = tuple.Item2;
        });
        name.text = opponent.Name;
        chosenGameGuid = chosenGame.Id;
    }

    public void Clicked() {
        // An ended game on screen is archived on the hub and removed from the local list before
        // switching.
        if (zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data.MetaGameInfos.GameEnded) {
            MessageManager.GameHub.ArchiveGame(new GuidSignal(zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.CurrentGameGuid));
            zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.Games.Remove(zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.CurrentGameGuid);
        }

        MessageManager.Instance.RequestChangeGame(chosenGameGuid);
    }
}
