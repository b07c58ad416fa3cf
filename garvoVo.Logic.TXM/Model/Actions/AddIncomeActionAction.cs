/*
 * Action data holding one EarnRessourceAction, deep-copied by Copy and compared by SameOwnData
 * through SameData.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Adds IncomeAction to the player's additional income.
    /// </summary>
    [Serializable]
    public class AddIncomeActionAction : TXMActionBase
    {
        public AddIncomeActionAction()
        {
            Type = ActionType.AddIncomeAction;
        }

        public EarnRessourceAction IncomeAction { get; set; }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            AddIncomeActionAction source = (AddIncomeActionAction)action;
            return new AddIncomeActionAction()
            {
                IncomeAction = (EarnRessourceAction)CopyAction(source.IncomeAction)
            };
        }

        protected override bool SameOwnData(TXMActionBase other)
        {
            AddIncomeActionAction o = (AddIncomeActionAction)other;
            return SameAction(IncomeAction, o.IncomeAction);
        }
    }
}
