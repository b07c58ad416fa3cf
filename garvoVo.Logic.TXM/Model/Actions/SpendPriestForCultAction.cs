/*
 * Defines an action with no data of its own, identified only by the SpendPriestForCult value its
 * constructor writes to Type.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    [Serializable]
    public class SpendPriestForCultAction : TXMActionBase
    {
        public SpendPriestForCultAction()
        {
            Type = ActionType.SpendPriestForCult;
        }

        /// <summary>
        /// The argument is never read; the result is a new instance built by the constructor.
        /// </summary>
        public static TXMActionBase Copy(TXMActionBase action)
        {
            return new SpendPriestForCultAction();
        }
    }
}
