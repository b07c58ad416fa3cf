/*
 * Lists the current game's rounds, one per line numbered from 1 with the current round marked,
 * then plays the panel's Enter transition; Exit and Out play the other transitions.
 */
using System.Linq;
using garvoVo.Logic.TXM.Model;
using UnityEngine.UI;

/// <summary>
/// The round overview on the right: the round types, the current one first.
/// </summary>
public class RightSideRoundOverviewManager : zfMonoBehaviourSingleton<RightSideRoundOverviewManager>
{
    public Text RoundsText;

    public zfUGUITweener Tweener;

    public void Init()
    {
        var game = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;
        // With RoundIndex 1, the second line reads "> 2: " and its type; other lines start with
        // two spaces, so the numbers stay aligned.
        RoundsText.text = string.Join("\n", game.Rounds.Select((round, index) => (index == game.RoundIndex ? "> " : "  ") + (index + 1) + ": " + round.Type).ToArray());
        Tweener.StartTransition("Enter");
    }

    public void Exit()
    {
        Tweener.StartTransition("Exit");
    }

    public void Hide()
    {
        Tweener.StartTransition("Out");
    }
}
