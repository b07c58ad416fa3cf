/*
 * Action data holding a score Amount and the IncomeSource it is booked under; both are copied and
 * compared.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Amount score.
    /// </summary>
    [Serializable]
    public class EarnScoreAction : TXMActionBase
    {
        public EarnScoreAction()
        {
            Type = ActionType.EarnScore;
        }

        public int Amount { get; set; }
        public IncomeSource IncomeSource { get; set; }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            EarnScoreAction source = (EarnScoreAction)action;
            return new EarnScoreAction()
            {
                Amount = source.Amount,
                IncomeSource = source.IncomeSource
            };
        }

        protected override bool SameOwnData(TXMActionBase other)
        {
            EarnScoreAction o = (EarnScoreAction)other;
            // Because IncomeSource is compared, two EarnScore actions with equal Amount but
            // different sources do not match.
            return Amount == o.Amount
                && IncomeSource == o.IncomeSource;
        }
    }
}
