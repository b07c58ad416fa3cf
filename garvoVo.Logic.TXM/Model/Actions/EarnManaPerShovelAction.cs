/*
 * Action data with a per-shovel Amount, copied by Copy and compared by SameOwnData.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Amount power for each shovel of the terraform that just resolved.
    /// </summary>
    [Serializable]
    public class EarnManaPerShovelAction : TXMActionBase
    {
        public EarnManaPerShovelAction()
        {
            Type = ActionType.EarnManaPerShovel;
        }

        public int Amount { get; set; }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            EarnManaPerShovelAction source = (EarnManaPerShovelAction)action;
            return new EarnManaPerShovelAction()
            {
                Amount = source.Amount
            };
        }

        protected override bool SameOwnData(TXMActionBase other)
        {
            EarnManaPerShovelAction o = (EarnManaPerShovelAction)other;
            // Amount is the only field of this class that takes part in equality; all shared
            // fields are checked in SameData.
            return Amount == o.Amount;
        }
    }
}
