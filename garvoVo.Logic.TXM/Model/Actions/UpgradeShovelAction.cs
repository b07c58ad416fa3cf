/*
 * Defines an action with no data of its own, identified only by the UpgradeShovel value its
 * constructor writes to Type.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    [Serializable]
    public class UpgradeShovelAction : TXMActionBase
    {
        public UpgradeShovelAction()
        {
            Type = ActionType.UpgradeShovel;
        }

        /// <summary>
        /// The argument is never read; the result is a new instance built by the constructor.
        /// </summary>
        public static TXMActionBase Copy(TXMActionBase action)
        {
            return new UpgradeShovelAction();
        }
    }
}
