/*
 * An action with no fields; the ActionType tag is all it carries.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Raises the shipping level by one.
    /// </summary>
    [Serializable]
    public class UpgradeBoatAction : TXMActionBase
    {
        public UpgradeBoatAction()
        {
            Type = ActionType.UpgradeBoat;
        }

        /// <summary>
        /// Copying means making a new instance, so the argument is never read.
        /// </summary>
        public static TXMActionBase Copy(TXMActionBase action)
        {
            return new UpgradeBoatAction();
        }
    }
}
