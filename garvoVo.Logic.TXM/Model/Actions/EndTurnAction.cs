/*
 * Action data with a single flag, CheckChangedPlayer, which Copy carries over and SameOwnData
 * compares.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Ends the turn of the active player (automatic for AI players and copies).
    /// </summary>
    [Serializable]
    public class EndTurnAction : TXMActionBase
    {
        public EndTurnAction()
        {
            Type = ActionType.EndTurn;
        }

        /// <summary>
        /// Defaults to false, so a new EndTurnAction leaves this flag unset unless a caller sets
        /// it.
        /// </summary>
        public bool CheckChangedPlayer { get; set; }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            EndTurnAction source = (EndTurnAction)action;
            return new EndTurnAction()
            {
                CheckChangedPlayer = source.CheckChangedPlayer
            };
        }

        protected override bool SameOwnData(TXMActionBase other)
        {
            EndTurnAction o = (EndTurnAction)other;
            return CheckChangedPlayer == o.CheckChangedPlayer;
        }
    }
}
