/*
 * Action data pairing an action type with a nested action; CopyAction copies it through Copy, and
 * SameData compares it through SameOwnData.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Registers NewAction as a trigger of ActionType for the player.
    /// </summary>
    [Serializable]
    public class AddActionTypeTriggerActionAction : TXMActionBase
    {
        public AddActionTypeTriggerActionAction()
        {
            Type = ActionType.AddActionTypeTriggerAction;
        }

        public ActionType ActionType { get; set; }
        public TXMActionBase NewAction { get; set; }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            AddActionTypeTriggerActionAction source = (AddActionTypeTriggerActionAction)action;
            return new AddActionTypeTriggerActionAction()
            {
                ActionType = source.ActionType,
                NewAction = CopyAction(source.NewAction)
            };
        }

        protected override bool SameOwnData(TXMActionBase other)
        {
            AddActionTypeTriggerActionAction o = (AddActionTypeTriggerActionAction)other;
            // SameAction counts two null nested actions as equal.
            return ActionType == o.ActionType
                && SameAction(NewAction, o.NewAction);
        }
    }
}
