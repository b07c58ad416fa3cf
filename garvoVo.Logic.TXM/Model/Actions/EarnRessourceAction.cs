using System;
using System.Collections.Generic;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// General gain of resources, also the type of every income entry. Priests are capped by the supply, cult steps pay their power.
    /// </summary>
    [Serializable]
    public class EarnRessourceAction : TXMActionBase
    {
        public EarnRessourceAction()
        {
            Type = ActionType.EarnRessource;
        }

        public Dictionary<RessourceType, int> RessourceDict { get; set; }
        public IncomeSource IncomeSource { get; set; }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            EarnRessourceAction source = (EarnRessourceAction)action;
            return new EarnRessourceAction()
            {
                RessourceDict = CopyDict(source.RessourceDict),
                IncomeSource = source.IncomeSource
            };
        }

        protected override bool SameOwnData(TXMActionBase other)
        {
            EarnRessourceAction o = (EarnRessourceAction)other;
            return SameDict(RessourceDict, o.RessourceDict)
                && IncomeSource == o.IncomeSource;
        }
    }
}
