/*
 * Action data with a resource type, a per-unit Amount and an IncomeSource; Copy transfers all
 * three, and SameOwnData requires all three to match.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Amount score for each RessourceType held; for Bridge, for each bridge built.
    /// </summary>
    [Serializable]
    public class EarnScorePerRessourceAction : TXMActionBase
    {
        public EarnScorePerRessourceAction()
        {
            Type = ActionType.EarnScorePerRessource;
        }

        public RessourceType RessourceType { get; set; }
        public int Amount { get; set; }
        public IncomeSource IncomeSource { get; set; }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            EarnScorePerRessourceAction source = (EarnScorePerRessourceAction)action;
            return new EarnScorePerRessourceAction()
            {
                RessourceType = source.RessourceType,
                Amount = source.Amount,
                IncomeSource = source.IncomeSource
            };
        }

        protected override bool SameOwnData(TXMActionBase other)
        {
            EarnScorePerRessourceAction o = (EarnScorePerRessourceAction)other;
            // The base fields, such as PaymentDict and Marker, have already been compared in
            // SameData before this method runs.
            return RessourceType == o.RessourceType
                && Amount == o.Amount
                && IncomeSource == o.IncomeSource;
        }
    }
}
