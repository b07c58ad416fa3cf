/*
 * Fills a small player profile from two server requests keyed by the profile's ID. One reply picks
 * which rank image is visible, the other writes match counts into four text fields. Either request
 * failing shows an error block whose button just hides it again.
 */
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Statistics;
using garvoVo.Logic.TXM.Model;
using System;
using UnityEngine;

public class TXMSmallProfile : SmallProfileManager
{
  protected override void GetRank()
  {
    MessageManager.GameHub.Ranking(new GuidSignal(ID)).Done(
            (signal =>
            {
                // Drops the first four characters of the rank name and parses the rest as an
                // integer, so "XXXX2" gives 2. A non-numeric remainder makes Convert.ToInt32 throw
                // inside the callback.
                var rank = Convert.ToInt32(signal.RankingInfo.MyRankName.Substring(4));
                for (int i = 0; i < RankImages.Length; i++)
                {
                    // At most one image stays active; a rank outside the array's range hides all
                    // of them.
                    RankImages[i].gameObject.SetActive(i == rank);
                }
            })).Fail((signal =>
              {
                  LoadingBlockerManager.Instance.ShowBlock("An error occured", "Ok", () => { LoadingBlockerManager.Instance.HideBlock(); });
              }));
  }

  protected override void GetStatistics()
  {
    StatisticsManager<Statistics>.Instance.Clear();
    MessageManager.GameHub.Statistics(new GuidSignal(ID)).Done((signal =>
    {
      // Each counter is shown as a plain integer string, with no localization.
      ELOText.text = signal.GameStatistics.CurrentELOScore.ToString();
      GamesWonText.text = signal.GameStatistics.WonMatches.ToString();
      GamesLostText.text = signal.GameStatistics.LostMatches.ToString();
      GamesPlayedText.text = signal.GameStatistics.PlayedMatches.ToString();
    })).Fail((reply =>
      {
        LoadingBlockerManager.Instance.ShowBlock("An error occured", "Ok", () => { LoadingBlockerManager.Instance.HideBlock(); });
      }));
  }
}
