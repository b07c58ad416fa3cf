using System;
using System.Collections.Generic;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// An end-of-round reward: Amount coins for each priest slot the player holds. It is an EarnRessourcePerRessourceAction, as every end-of-round reward is read as one (RessourceType tells the AI what it rests on).
    /// </summary>
    [Serializable]
    public class EarnCoinPerPlacedPriestAction : EarnRessourcePerRessourceAction
    {
        public EarnCoinPerPlacedPriestAction()
        {
            Type = ActionType.EarnCoinPerPlacedPriest;
        }

        public int Amount { get; set; }

        public static new TXMActionBase Copy(TXMActionBase action)
        {
            EarnCoinPerPlacedPriestAction source = (EarnCoinPerPlacedPriestAction)action;
            return new EarnCoinPerPlacedPriestAction()
            {
                RessourceDict = CopyDict(source.RessourceDict),
                RessourceType = source.RessourceType,
                ReqAmount = source.ReqAmount,
                IncomeSource = source.IncomeSource,
                Amount = source.Amount
            };
        }

        protected override bool SameOwnData(TXMActionBase other)
        {
            EarnCoinPerPlacedPriestAction o = (EarnCoinPerPlacedPriestAction)other;
            return base.SameOwnData(other)
                && Amount == o.Amount;
        }
    }
}
