/*
 * Action data with one integer Amount, which Copy carries over and SameOwnData compares.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Amount new power tokens in bowl 1.
    /// </summary>
    [Serializable]
    public class EarnNewManaTokenAction : TXMActionBase
    {
        public EarnNewManaTokenAction()
        {
            Type = ActionType.EarnNewManaToken;
        }

        public int Amount { get; set; }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            // The cast throws InvalidCastException when action is of another class; CopyAction
            // avoids that by switching on Type first.
            EarnNewManaTokenAction source = (EarnNewManaTokenAction)action;
            return new EarnNewManaTokenAction()
            {
                Amount = source.Amount
            };
        }

        protected override bool SameOwnData(TXMActionBase other)
        {
            EarnNewManaTokenAction o = (EarnNewManaTokenAction)other;
            return Amount == o.Amount;
        }
    }
}
