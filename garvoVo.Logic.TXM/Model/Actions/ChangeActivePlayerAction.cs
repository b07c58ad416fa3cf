/*
 * Action data holding the Guid of a player, copied by Copy and compared by value in SameOwnData.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Makes NewPlayerId the current player; the queue continues as that player.
    /// </summary>
    [Serializable]
    public class ChangeActivePlayerAction : TXMActionBase
    {
        public ChangeActivePlayerAction()
        {
            Type = ActionType.ChangeActivePlayer;
        }

        public Guid NewPlayerId { get; set; }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            ChangeActivePlayerAction source = (ChangeActivePlayerAction)action;
            return new ChangeActivePlayerAction()
            {
                NewPlayerId = source.NewPlayerId
            };
        }

        protected override bool SameOwnData(TXMActionBase other)
        {
            ChangeActivePlayerAction o = (ChangeActivePlayerAction)other;
            // Guid equality compares values, not references, so a copy made by CopyAction still
            // matches its source.
            return NewPlayerId == o.NewPlayerId;
        }
    }
}
