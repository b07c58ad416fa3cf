/*
 * Action data holding one integer, Amount, which Copy carries over and SameOwnData compares.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// A free shipping level (Fakirs: Amount more teleport range).
    /// </summary>
    [Serializable]
    public class AddShipBonusAction : TXMActionBase
    {
        public AddShipBonusAction()
        {
            Type = ActionType.AddShipBonus;
        }

        public int Amount { get; set; }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            // The cast throws InvalidCastException if action is not an AddShipBonusAction;
            // CopyAction only calls this for the matching Type.
            AddShipBonusAction source = (AddShipBonusAction)action;
            return new AddShipBonusAction()
            {
                Amount = source.Amount
            };
        }

        protected override bool SameOwnData(TXMActionBase other)
        {
            AddShipBonusAction o = (AddShipBonusAction)other;
            return Amount == o.Amount;
        }
    }
}
