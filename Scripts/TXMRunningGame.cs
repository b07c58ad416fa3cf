/*
 * Fills one entry of the running-games list, either from a game or from a two-player invite
 * notification. The game form shows up to five player slots and the turn number. It also shows a
 * status line chosen by game type: ended-game entries, private invite-friends games, and all other
 * games, which show whose action is pending or that the game ended. The invite form shows Accept
 * and Reject, the invited players, and the creator's picture once it loads.
 */
using garvoVo.Logic.TXM.Model;
using UnityEngine;
using UnityEngine.UI;

public class TXMRunningGame : RunningGameBase<garvoVo.Logic.TXM.Model.Game, garvoVo.Logic.TXM.Model.Player, garvoVo.Logic.TXM.Model.Statistics>
{
    public Button KickButton;
    /// <summary>
    /// Player slots. Both Init forms index 0 to 4, so the array needs at least five entries.
    /// </summary>
    public RunningGamePlayer[] Players;
    public void KickClicked()
    {
        if (game.MetaGameInfos.GameType == garvoVo.BaseLogic.BaseModel.GameType.PrivateInviteFriends)
        {
        }
    }
    public override void Init(garvoVo.Logic.TXM.Model.Game g, bool infocus)
    {
        SetVisibilityAdditionalElements(true);

        updatetime = true;
        AcceptButton.gameObject.SetActive(false);
        RejectButton.gameObject.SetActive(false);
        SurrenderButton.gameObject.SetActive(true);
        VictoryButton.gameObject.SetActive(false);


        // The focus highlight is shown only when the caller passes infocus.
        Focus.SetActive(infocus);

        game = g;

        Gametype.gameObject.SetActive(true);
        Gametype.text = I2.Loc.LocalizationManager.GetTermTranslation(g.MetaGameInfos.GameType.ToString());

        // Five slots are fixed. A game with 3 players shows slots 0 to 2 and hides 3 and 4.
        // Players beyond the fifth are not shown.
        for (int i = 0; i < 5; i++)
        {
            if (g.PlayerGuidsSorted.Count > i)
            {
                Players[i].gameObject.SetActive(true);
                // Slot order follows PlayerGuidsSorted, and each slot gets that player's entry
                // from game.Players.
                Players[i].SetInfos(game.Players[game.PlayerGuidsSorted[i]]);


                // Accepted-invite marks appear only for two-player invites still waiting on
                // someone. With 2 players and 1 in Ready, that one player gets the mark. Once
                // Ready holds both, no mark is shown.
                if (g.MetaGameInfos.GameType == garvoVo.BaseLogic.BaseModel.GameType.TwoPlayerInvite && g.NetworkGameInfos.Ready.Count < game.PlayerGuidsSorted.Count)
                {
                    if (g.NetworkGameInfos.Ready.Contains(game.PlayerGuidsSorted[i]))
                    {
                        Players[i].ShowAcceptedInvite();
                    }
                }
            }
            else
            {
                Players[i].gameObject.SetActive(false);
            }
        }

        Turn.gameObject.SetActive(true);

        // RoundIndex counts from zero, and -1 means not started, so round 0 is shown as Turn 1.
        if (g.RoundIndex != -1)
            Turn.text = I2.Loc.ScriptLocalization.Get("Turn") + " " + (g.RoundIndex + 1).ToString("0");
        else
            Turn.text = "Game not started yet";

        // Ended-game entries hide the timer, the buttons, the type and the turn, and show a cyan
        // waiting text.
        if (game.MetaGameInfos.GameType == garvoVo.BaseLogic.BaseModel.GameType.EndedGame)
        {
            TimeLeft.gameObject.SetActive(false);
            ActionPending.color = Color.cyan;
            ActionPending.text = I2.Loc.ScriptLocalization.Get("Waiting for game to end");
            VictoryButton.gameObject.SetActive(false);
            SurrenderButton.gameObject.SetActive(false);
            Gametype.gameObject.SetActive(false);
            Turn.gameObject.SetActive(false);
        }
        else if (game.MetaGameInfos.GameType != garvoVo.BaseLogic.BaseModel.GameType.PrivateInviteFriends)
        {
            if (!game.MetaGameInfos.GameEnded)
            {
                TimeLeft.gameObject.SetActive(true);
                ActionPending.gameObject.SetActive(true);

                // My action is pending when the game's CurrentPlayer equals the identity manager's
                // garvoVoId.
                var waitingforactionfromme = g.CurrentPlayer == zfMonoBehaviourSingleton<garvoVoIdentityManager>.Instance.garvoVoId;

                if (waitingforactionfromme)
                {
                    ActionPending.text = I2.Loc.ScriptLocalization.Get("Waiting for Action");
                    ActionPending.color = Color.green;
                }
                else
                {
                    ActionPending.text = I2.Loc.ScriptLocalization.Get("Waiting for Opponent");
                    ActionPending.color = Color.white;
                }
            }
            else
            {
                TimeLeft.gameObject.SetActive(false);
                ActionPending.gameObject.SetActive(true);
                ActionPending.color = Color.cyan;
                ActionPending.text = I2.Loc.ScriptLocalization.Get("Game Ended");
            }

        }
        else
        {
            TimeLeft.gameObject.SetActive(false);
            ActionPending.gameObject.SetActive(false);
        }

        // The clock is refreshed only for games that are not private invite-friends games and are
        // not flagged Copy.
        if ((game.MetaGameInfos.GameType != garvoVo.BaseLogic.BaseModel.GameType.PrivateInviteFriends) && (!game.Copy))
        {

            UpdateTime();
        }
    }

    protected override void AddAdditionalInfo(garvoVo.BaseLogic.BaseModel.IAdditionalGameData additionalGameData)
    {
        var additionalInfo = ((TXMAdditionalGameData)additionalGameData);
    }

    protected override void SetVisibilityAdditionalElements(bool visible)
    {
    }

    /// <summary>
    /// The invite form stores the notification and does not assign game.
    /// </summary>
    public override void Init(garvoVo.BaseLogic.garvoVoMessaging.NotifyCustomTwoPlayerGameCreated invitenotification)
    {
        AcceptButton.gameObject.SetActive(true);
        RejectButton.gameObject.SetActive(true);
        VictoryButton.gameObject.SetActive(false);

        SurrenderButton.gameObject.SetActive(false);

        notification = invitenotification;

        Gametype.text = I2.Loc.LocalizationManager.GetTermTranslation(garvoVo.BaseLogic.BaseModel.GameType.TwoPlayerInvite.ToString());
        ActionPending.text = I2.Loc.ScriptLocalization.Get("Invited");
        ActionPending.color = Color.yellow;

        Focus.SetActive(false);

        // Same five-slot rule as the game form, filled from PlayerIdNamePics in the notification's
        // order.
        for (int i = 0; i < 5; i++)
        {
            if (invitenotification.PlayerIdNamePics.Count > i)
            {
                Players[i].gameObject.SetActive(true);
                Players[i].SetInfos(invitenotification.PlayerIdNamePics[i]);
                
            }
            else
            {
                Players[i].gameObject.SetActive(false);
            }
        }

        if (Turn != null)
            Turn.gameObject.SetActive(false);

        TimeLeft.gameObject.SetActive(false);
        SurrenderButton.gameObject.SetActive(false);
        VictoryButton.gameObject.SetActive(false);

        // Called with false here and with true in the game form.
        SetVisibilityAdditionalElements(false);

        AddAdditionalInfo(invitenotification.AdditionalGameData);

        // The opponent image is set later, when the creator picture finishes loading. If the load
        // does not succeed, the image stays as it was.
        ProfileManagerBase.GetProfileImage(invitenotification.CreatorPicture).Done((texture) =>
        {
            OpponentRawImage.texture = texture;
        });

    }

}
