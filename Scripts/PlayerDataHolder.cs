/*
 * Fills one player entry with the faction sprite, nickname, an asynchronously loaded profile
 * picture and a marker for the player whose turn it is. For tmrc and mrc games it also shows the
 * remaining turn time of players who are not on turn. Clicking the entry opens the small profile
 * view for the same player.
 */
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Players;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Interactions;
using garvoVo.Logic.TXM.Model.Map;
using I2.Loc;
using Promises;
using System;
using System.Linq;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// PlayerDataHolder class
/// </summary>
public class PlayerDataHolder : MonoBehaviour
{
    [SerializeField]
    private RawImage PlayerImage;

    [SerializeField]
    private Image FactionImage;

    [SerializeField]
    private Text PlayerNick;

    [SerializeField]
    private GameObject ActivePlayer;

    [SerializeField]
    private Text TimeLeft;

    /// <summary>
    /// Set by Init and read by OnClick, so Init must run before the entry can be clicked.
    /// </summary>
    private garvoVo.Logic.TXM.Model.Player player;

    /// <summary>
    /// Shows the corresponding information
    /// </summary>
    /// <param name="player">The player this character belongs to</param>
    /// <param name="showadditionalinfo">bool if additional stuff should be visible</param>
    public void Init(garvoVo.Logic.TXM.Model.Player player, bool showadditionalinfo)
    {
        var currentGame = GameHolder._.GetCurrentGameData().Data;
        this.FactionImage.sprite = PrefabHolder._.GetFactionImage(player.Faction);
        this.player = player;
        // The texture changes only when the picture promise completes, so the previous picture
        // stays until then.
        ProfilePicsRepo._.GetProfilePic(player.ImageUrl).Done(image => this.PlayerImage.texture = image.Item2);
        this.PlayerNick.text = player.Name;
        this.ActivePlayer.SetActive(showadditionalinfo && currentGame.CurrentPlayer == player.Id);
        // Time is shown only when additional info is requested, the game type is tmrc or mrc, and
        // the player is not the one on turn.
        if (showadditionalinfo && ((currentGame.MetaGameInfos.GameType == GameType.tmrc || currentGame.MetaGameInfos.GameType == GameType.mrc) && !this.ActivePlayer.activeSelf))
        {
            this.TimeLeft.gameObject.SetActive(true);
            // A player with no entry in PlayerTurnTimeQuotas is shown with a full 24 hours.
            TimeSpan timeLeft = new TimeSpan(24, 0, 0);
            if (currentGame.MetaGameInfos.PlayerTurnTimeQuotas.ContainsKey(player.Id))
            {
                timeLeft = currentGame.MetaGameInfos.PlayerTurnTimeQuotas[player.Id];
            }

            // Total hours are cast to int so quotas over a day do not wrap: 1 day 6 h 5 min 9 s
            // shows as 30:05:09.
            this.TimeLeft.text = ((int)timeLeft.TotalHours).ToString("00") + ":" + timeLeft.Minutes.ToString("00") + ":" + timeLeft.Seconds.ToString("00");
        }
        else
        {
            this.TimeLeft.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Method that gets called when the object is pressed
    /// </summary>
    public void OnClick()
    {
        var currentData = GameHolder._.GetCurrentGameData();
        // Passes whether the player is an AI, whether the game is local, and whether the player is
        // the signed-in account, along with the player's id, name and picture URL.
        SmallProfileManager._.Init(currentData.AiPlayers.Contains(this.player.Id), currentData.IsLocal, this.player.Id, this.player.Name, this.player.ImageUrl, this.player.Id == AccountInformationHolder._.Id, true, false);
    }
}
