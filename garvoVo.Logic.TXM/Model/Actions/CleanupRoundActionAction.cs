/*
 * Action data holding one ActionType value, separate from the base Type that identifies this
 * class.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Removes the player's triggers of ActionType that are marked RoundAction.
    /// </summary>
    [Serializable]
    public class CleanupRoundActionAction : TXMActionBase
    {
        public CleanupRoundActionAction()
        {
            Type = ActionType.CleanupRoundAction;
        }

        /// <summary>
        /// Unlike the base Type, which stays CleanupRoundAction, this property is free data that
        /// Copy carries over and SameOwnData compares.
        /// </summary>
        public ActionType ActionType { get; set; }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            CleanupRoundActionAction source = (CleanupRoundActionAction)action;
            return new CleanupRoundActionAction()
            {
                ActionType = source.ActionType
            };
        }

        protected override bool SameOwnData(TXMActionBase other)
        {
            CleanupRoundActionAction o = (CleanupRoundActionAction)other;
            return ActionType == o.ActionType;
        }
    }
}
