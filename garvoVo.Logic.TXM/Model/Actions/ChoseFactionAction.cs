/*
 * An action with no data of its own; only its ActionType tag, set in the constructor, identifies
 * it.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Asks the player for a faction.
    /// </summary>
    [Serializable]
    public class ChoseFactionAction : TXMActionBase
    {
        public ChoseFactionAction()
        {
            Type = ActionType.ChoseFaction;
        }

        /// <summary>
        /// There is nothing to copy, so the argument goes unused.
        /// </summary>
        public static TXMActionBase Copy(TXMActionBase action)
        {
            return new ChoseFactionAction();
        }
    }
}
