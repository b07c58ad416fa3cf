/*
 * Action data with a per-shovel score Amount and an IncomeSource, both of which Copy carries over
 * and SameOwnData compares.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Amount score for each shovel of the terraform that just resolved.
    /// </summary>
    [Serializable]
    public class EarnScorePerShovelAction : TXMActionBase
    {
        public EarnScorePerShovelAction()
        {
            Type = ActionType.EarnScorePerShovel;
        }

        public int Amount { get; set; }
        /// <summary>
        /// IncomeSource is part of equality, so the same Amount booked under two sources gives two
        /// distinct actions.
        /// </summary>
        public IncomeSource IncomeSource { get; set; }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            // CopyAction reaches this method only for Type EarnScorePerShovel, so the cast holds
            // there.
            EarnScorePerShovelAction source = (EarnScorePerShovelAction)action;
            return new EarnScorePerShovelAction()
            {
                Amount = source.Amount,
                IncomeSource = source.IncomeSource
            };
        }

        protected override bool SameOwnData(TXMActionBase other)
        {
            EarnScorePerShovelAction o = (EarnScorePerShovelAction)other;
            return Amount == o.Amount
                && IncomeSource == o.IncomeSource;
        }
    }
}
