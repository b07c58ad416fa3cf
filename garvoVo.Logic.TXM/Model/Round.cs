using System;
using garvoVo.Logic.TXM.Model.Actions;

namespace garvoVo.Logic.TXM.Model
{
    /// <summary>
    /// One of the six rounds of a game. While the round runs, every player holds ScoringAction as a
    /// trigger of ScoringActionType (marked RoundAction); after the round each player gets
    /// EndRoundAction, the cult reward.
    /// </summary>
    [Serializable]
    public class Round
    {
        public MonthType Type { get; set; }
        public TXMActionBase EndRoundAction { get; set; }
        public ActionType ScoringActionType { get; set; }
        public TXMActionBase ScoringAction { get; set; }
    }
}
