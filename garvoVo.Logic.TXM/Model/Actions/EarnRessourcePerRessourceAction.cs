/*
 * Action data with a payout dictionary, a resource type, a required amount and an income source;
 * Copy copies all four, and all four must match in SameOwnData.
 */
using System;
using System.Collections.Generic;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Pays RessourceDict once for every ReqAmount of RessourceType held (the end-of-round cult reward). ReqAmount must not be 0.
    /// </summary>
    [Serializable]
    public class EarnRessourcePerRessourceAction : TXMActionBase
    {
        public EarnRessourcePerRessourceAction()
        {
            Type = ActionType.EarnRessourcePerRessource;
        }

        public Dictionary<RessourceType, int> RessourceDict { get; set; }
        public RessourceType RessourceType { get; set; }
        public int ReqAmount { get; set; }
        /// <summary>
        /// IncomeSource takes part in equality, so the same payout booked under two different
        /// sources makes two different actions.
        /// </summary>
        public IncomeSource IncomeSource { get; set; }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            EarnRessourcePerRessourceAction source = (EarnRessourcePerRessourceAction)action;
            return new EarnRessourcePerRessourceAction()
            {
                RessourceDict = CopyDict(source.RessourceDict),
                RessourceType = source.RessourceType,
                ReqAmount = source.ReqAmount,
                IncomeSource = source.IncomeSource
            };
        }

        protected override bool SameOwnData(TXMActionBase other)
        {
            EarnRessourcePerRessourceAction o = (EarnRessourcePerRessourceAction)other;
            return SameDict(RessourceDict, o.RessourceDict)
                && RessourceType == o.RessourceType
                && ReqAmount == o.ReqAmount
                && IncomeSource == o.IncomeSource;
        }
    }
}
