/*
 * Action data with one integer Amount, carried over by Copy and compared by SameOwnData.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Asks for a cult track and moves it back by Amount.
    /// </summary>
    [Serializable]
    public class PayChosenCultAction : TXMActionBase
    {
        public PayChosenCultAction()
        {
            Type = ActionType.PayChosenCult;
        }

        public int Amount { get; set; }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            PayChosenCultAction source = (PayChosenCultAction)action;
            // Only Amount is set here; CopyAction then copies Preconditions, PaymentDict,
            // FollowUpActions and the flags onto the result.
            return new PayChosenCultAction()
            {
                Amount = source.Amount
            };
        }

        protected override bool SameOwnData(TXMActionBase other)
        {
            PayChosenCultAction o = (PayChosenCultAction)other;
            return Amount == o.Amount;
        }
    }
}
