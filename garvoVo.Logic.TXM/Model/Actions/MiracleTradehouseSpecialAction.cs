/*
 * Holds no score or house count of its own; the ActionType tag set on construction is its whole
 * content.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Score for the trading houses held (1 to 4).
    /// </summary>
    [Serializable]
    public class MiracleTradehouseSpecialAction : TXMActionBase
    {
        public MiracleTradehouseSpecialAction()
        {
            Type = ActionType.MiracleTradehouseSpecial;
        }

        /// <summary>
        /// A fresh instance is already a full copy.
        /// </summary>
        public static TXMActionBase Copy(TXMActionBase action)
        {
            return new MiracleTradehouseSpecialAction();
        }
    }
}
