using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.Logic.TXM.Model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The score board, and the final scores at the end of the game (a PlayerScoreData row per player, in
/// ranking order).
/// </summary>
public class ScoresManager : zfMonoBehaviourSingleton<ScoresManager>
{
    public GameObject Panel;

    public Text ScoresText;

    public PlayerScoreData[] Rows;

    public void ShowEndOfGame(Game game, List<Guid> scoreorder)
    {
        var gameData = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData();
        ScoresText.text = string.Join("\n", scoreorder.Select((id, rank) => (rank + 1) + ". " + game.Players[id].Name + " (" + game.Players[id].Faction + ") "
            + game.Players[id].ScoreDetail.TotalScore).ToArray());
        for (int rank = 0; rank < Rows.Length && rank < scoreorder.Count; rank++)
            Rows[rank].InitEndGame(game.Players[scoreorder[rank]], rank, gameData.IsLocal);
        Panel.SetActive(true);
    }

    public void Hide()
    {
        Panel.SetActive(false);
    }
}
