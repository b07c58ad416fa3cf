/*
 * Action data with one integer Amount; Copy carries it over and SameOwnData compares it.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Asks for a cult track and advances it by Amount.
    /// </summary>
    [Serializable]
    public class EarnChosenCultAction : TXMActionBase
    {
        public EarnChosenCultAction()
        {
            // Type has to match this class so that the switch in CopyAction reaches
            // EarnChosenCultAction.Copy.
            Type = ActionType.EarnChosenCult;
        }

        public int Amount { get; set; }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            EarnChosenCultAction source = (EarnChosenCultAction)action;
            // Only Amount is set here; Preconditions and PaymentDict start empty from their
            // initializers until CopyAction overwrites them.
            return new EarnChosenCultAction()
            {
                Amount = source.Amount
            };
        }

        protected override bool SameOwnData(TXMActionBase other)
        {
            EarnChosenCultAction o = (EarnChosenCultAction)other;
            return Amount == o.Amount;
        }
    }
}
