/*
 * The action holds no fields, so its ActionType tag, set on construction, is all that is stored.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Asks for a miracle to claim.
    /// </summary>
    [Serializable]
    public class ChoseMiracleAction : TXMActionBase
    {
        public ChoseMiracleAction()
        {
            Type = ActionType.ChoseMiracle;
        }

        /// <summary>
        /// Returns a new instance, since the source has nothing to carry over.
        /// </summary>
        public static TXMActionBase Copy(TXMActionBase action)
        {
            return new ChoseMiracleAction();
        }
    }
}
