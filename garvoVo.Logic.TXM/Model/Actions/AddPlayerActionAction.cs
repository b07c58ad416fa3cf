/*
 * Action data wrapping another action; Copy and SameOwnData let the base class copy and compare
 * the wrapper together with the wrapped action.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Gives the player a copy of NewAction as an additional action.
    /// </summary>
    [Serializable]
    public class AddPlayerActionAction : TXMActionBase
    {
        public AddPlayerActionAction()
        {
            // CopyAction selects this class's Copy by this value, so a wrong Type would make the
            // cast in Copy fail.
            Type = ActionType.AddPlayerAction;
        }

        public TXMActionBase NewAction { get; set; }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            AddPlayerActionAction source = (AddPlayerActionAction)action;
            return new AddPlayerActionAction()
            {
                NewAction = CopyAction(source.NewAction)
            };
        }

        protected override bool SameOwnData(TXMActionBase other)
        {
            AddPlayerActionAction o = (AddPlayerActionAction)other;
            return SameAction(NewAction, o.NewAction);
        }
    }
}
