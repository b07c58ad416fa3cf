/*
 * Drives the in-game top bar. BackPressed asks for confirmation before returning to the menu or
 * quitting, depending on the state. UpdateData shows the player button and, for online and
 * server-local games, a coloured turn countdown. When the other side's due time has passed, it
 * offers a victory action. DoVictory asks the server to end the game, and HideVictory keeps the
 * offer suppressed until a delayed callback clears it.
 */
using garvoVo.Logic.TXM.Model;
using I2.Loc;
using System;
using UnityEngine;
using UnityEngine.UI;
using GameHolderSingleton = zfMonoBehaviourSingleton<GameHolderBase<garvoVo.Logic.TXM.Model.Game, garvoVo.Logic.TXM.Model.Player, garvoVo.Logic.TXM.Model.Statistics>>;

public class TXMTopPanelManager : TopPanelManager
{
    /// <summary>
    /// Shown only while the state is InGame, hidden in every other state.
    /// </summary>
    public GameObject PlayerButton;
    /// <summary>
    /// Set by DoVictory so that UpdateData stops offering victory while the end-game request is
    /// outstanding; cleared by the Run.After callback.
    /// </summary>
    public bool HideVictory;
    protected override void BackPressed()
    {
        // The four in-game states ask to go back to the menu, and InMenu asks to quit. Any other
        // state ignores the back press. The "no" callbacks do nothing.
        switch (State)
        {
            case GameState.InGame:
            case GameState.GameEnded:
            case GameState.Calculation:
            case GameState.Skip:
                YesNoActionPanelManager.Instance.Init(ScriptLocalization.Get("Really Menu"), () => MessageManager.Instance.RequestBackToMenu(false), () => { }, false);
                break;
            case GameState.InMenu:
                YesNoActionPanelManager.Instance.Init(ScriptLocalization.Get("Really quit"), () => Application.Quit(), () => { }, false);
                break;
        }
    }

    protected override void UpdateData()
    {
        if (State == GameState.InGame)
        {
            PlayerButton.SetActive(true);
            // An in-game state without a current game is stale, so the panel switches to the menu
            // and returns before the timer is touched.
            if (GameHolderSingleton.Instance.CurrentGameGuid == Guid.Empty)
            {
                ChangeState(GameState.InMenu);
                return;
            }
            // The countdown runs only for Online and GameserverLocal games and is frozen while the
            // main screen is reloading.
            if (GameHolderSingleton.Instance.Games.ContainsKey(GameHolderSingleton.Instance.CurrentGameGuid)
                && (GameHolderSingleton.Instance.Games[GameHolderSingleton.Instance.CurrentGameGuid].Data.MetaGameInfos.GameType == garvoVo.BaseLogic.BaseModel.GameType.Online
                    || GameHolderSingleton.Instance.Games[GameHolderSingleton.Instance.CurrentGameGuid].Data.MetaGameInfos.GameType == garvoVo.BaseLogic.BaseModel.GameType.GameserverLocal)
                && !MainGameScreenManager.Instance.Reloading)
            {
                // The due time is converted to UTC before the server time holder's time is
                // subtracted, so a negative result means the deadline has passed.
                var remainingTime = GameHolderSingleton.Instance.Games[GameHolderSingleton.Instance.CurrentGameGuid].Data.MetaGameInfos.NextTurnDueTime.ToUniversalTime() - ServerTimeHolder.Instance.Time;
                // Red while player one is to move, cyan for anyone else.
                if (GameHolderSingleton.Instance.GetCurrentGameData().Data.CurrentPlayer == GameHolderSingleton.Instance.GetCurrentGameData().Data.PlayerOneID)
                {
                    timer.color = Color.red;
                }
                else
                {
                    timer.color = Color.cyan;
                }
                if (remainingTime.TotalMilliseconds < 0)
                {
                    timer.text = ScriptLocalization.Get("Out of Time");
                    var gamedata = GameHolderSingleton.Instance.Games[GameHolderSingleton.Instance.CurrentGameGuid];
                    // Victory is offered only when the player whose time ran out is neither local
                    // nor AI, the game has not ended, no reload is running, and no earlier claim
                    // is still pending.
                    if (!gamedata.LocalPlayers.Contains(gamedata.Data.CurrentPlayer)
                        && !MainGameScreenManager.Instance.Reloading
                        && !gamedata.Data.MetaGameInfos.GameEnded
                        && !HideVictory
                        && !gamedata.Data.Players[gamedata.Data.CurrentPlayer].IsAI)
                    {
                        SetVictoryState(true);
                    }
                    else
                    {
                        SetVictoryState(false);
                    }
                }
                else if(GameHolderSingleton.Instance.Games[GameHolderSingleton.Instance.CurrentGameGuid].Data.MetaGameInfos.NextTurnDueTime == DateTime.MaxValue)
                {
                    SetVictoryState(false);
                    timer.text = string.Empty;
                }
                else
                {
                    // Hours come from the truncated TotalHours, so they can exceed 24: 1 day 2 h 5
                    // min 9 s gives 26.08 total hours and shows "26:05:09".
                    timer.text = ((int)remainingTime.TotalHours).ToString("00") + ":" + remainingTime.Minutes.ToString("00") + ":" + remainingTime.Seconds.ToString("00");
                    SetVictoryState(false);
                }
            }
            else if (GameHolderSingleton.Instance.GetCurrentGameData() == null
                || GameHolderSingleton.Instance.Games[GameHolderSingleton.Instance.CurrentGameGuid].Data.MetaGameInfos.GameType != garvoVo.BaseLogic.BaseModel.GameType.Hotseat)

            {
                timer.text = string.Empty;
                SetVictoryState(false);
            }
        }
        else
        {
            PlayerButton.SetActive(false);
        }
    }

    public override void MatchMakerClicked()
    {
        MonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
        // Opens matchmaking selection after the click sound.
        MatchmakingSelectManager.Instance.Init(false);
    }

    protected override void DoVictory()
    {
        var gamedata = GameHolderSingleton.Instance.GetCurrentGameData();
        // Without a current game there is nothing to end, and HideVictory stays unchanged.
        if (gamedata == null)
        {
            return; 
        }
        // The request's reply is not observed here; the flag below is what stops repeated claims.
        MessageManager.GameHub.EndGameBecauseOfDueTime(new garvoVo.BaseLogic.garvoVoMessaging.Signals.GuidSignal(GameHolderSingleton.Instance.CurrentGameGuid));
        HideVictory = true;
        // Re-enables the offer after the Run.After delay of 120, in case the game did not end.
        Run.After(120, () => HideVictory = false);
        SetVictoryState(false);
    }

    public void PlayersClicked()
    {
        // As in UpdateData, an in-game state without a current game is stale: there is no one to show.
        if (State == GameState.InMenu || GameHolderSingleton.Instance.GetCurrentGameData() == null)
        {
            return;
        }
        // Player details are not opened during the first building placement phase.
        if (GameHolderSingleton.Instance.GetCurrentGameData().Data.GamePhase == GamePhases.FirstBuildingPlacement)
        {
            return;
        }
        PlayersManager.Instance.Init(false, Guid.Empty);
    }
}
