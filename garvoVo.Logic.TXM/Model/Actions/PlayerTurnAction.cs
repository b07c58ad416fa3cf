/*
 * Action data holding one player Guid, Id, which Copy carries over and SameOwnData compares by
 * value.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Hands the turn of player Id to the player.
    /// </summary>
    [Serializable]
    public class PlayerTurnAction : TXMActionBase
    {
        public PlayerTurnAction()
        {
            Type = ActionType.PlayerTurn;
        }

        /// <summary>
        /// Guid.Empty is the default until a caller sets Id.
        /// </summary>
        public Guid Id { get; set; }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            PlayerTurnAction source = (PlayerTurnAction)action;
            return new PlayerTurnAction()
            {
                Id = source.Id
            };
        }

        protected override bool SameOwnData(TXMActionBase other)
        {
            PlayerTurnAction o = (PlayerTurnAction)other;
            return Id == o.Id;
        }
    }
}
