/*
 * Loads the statistics shown on a profile page. It clears the statistics manager and requests
 * statistics for ID from the game hub. On success it fills the ranked and friendly win, loss and
 * played counters and the ELO text, then seeds the manager with the same data. On failure it shows
 * an error blocker whose Ok button hides the blocker and calls ProfileClicked to try again.
 */
using Assets.Scripts.TXMSpecific.Networking;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Statistics;
using garvoVo.Logic.TXM.Model;
using UnityEngine;
using UnityEngine.UI;

public class TXMProfileManager : ProfileManagerBase
{
    protected override void LoadStatistics()
    {
        // Cleared before the request so no earlier profile's values stay in the manager while the
        // reply is pending.
        StatisticsManager<Statistics>.Instance.Clear();

        MessageManager.GameHub.Statistics(new garvoVo.BaseLogic.garvoVoMessaging.Signals.GuidSignal(ID))
            .Done((signal) =>
            {
                GamesLostText.text = signal.GameStatistics.LostMatches.ToString();
                GamesPlayedText.text = signal.GameStatistics.PlayedMatches.ToString();
                GamesWonText.text = signal.GameStatistics.WonMatches.ToString();

                FriendlyGamesLostText.text =
                    signal.GameStatistics.LostFriendlyMatches.ToString();
                FriendlyGamesPlayedText.text =
                    signal.GameStatistics.PlayedFriendlyMatches.ToString();
                FriendlyGamesWonText.text = signal.GameStatistics.WonFriendlyMatches.ToString();

                ELOText.text = signal.GameStatistics.CurrentELOScore.ToString();

                // The reply's statistics are cast to the TXM Statistics type before being handed
                // to the manager.
                StatisticsManager<Statistics>.Instance.Init((Statistics)signal.GameStatistics);

            })
            .Fail(reply =>
            {
                // The zero and false arguments are passed to ShowBlock as given. Only the Ok
                // callback is shown doing work here.
                LoadingBlockerManager.Instance.ShowBlock("An error occured", "Ok", () =>
                {
                    LoadingBlockerManager.Instance.HideBlock();
                    ProfileClicked();
                }, 0f, false);
            });

    }
}
