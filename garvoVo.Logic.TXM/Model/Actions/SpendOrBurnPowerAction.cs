/*
 * Action data with one integer Amount, carried over by Copy and compared by SameOwnData.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Asks whether Amount power is spent from bowl 3 or burnt.
    /// </summary>
    [Serializable]
    public class SpendOrBurnPowerAction : TXMActionBase
    {
        public SpendOrBurnPowerAction()
        {
            // The Type set here selects the SpendOrBurnPower case in CopyAction, and it must match
            // for SameData to compare two instances.
            Type = ActionType.SpendOrBurnPower;
        }

        public int Amount { get; set; }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            SpendOrBurnPowerAction source = (SpendOrBurnPowerAction)action;
            return new SpendOrBurnPowerAction()
            {
                Amount = source.Amount
            };
        }

        protected override bool SameOwnData(TXMActionBase other)
        {
            SpendOrBurnPowerAction o = (SpendOrBurnPowerAction)other;
            return Amount == o.Amount;
        }
    }
}
