/*
 * Action data for a prompt, holding a string, a number and a wrapped action; Copy copies the
 * wrapped action deeply, and SameOwnData compares all three.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// A yes/no prompt; on yes Action is queued. LocaString names the prompt text.
    /// </summary>
    [Serializable]
    public class OptionalAction : TXMActionBase
    {
        public OptionalAction()
        {
            Type = ActionType.Optional;
        }

        public string LocaString { get; set; }
        public int LocaValue { get; set; }
        public TXMActionBase Action { get; set; }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            OptionalAction source = (OptionalAction)action;
            return new OptionalAction()
            {
                LocaString = source.LocaString,
                LocaValue = source.LocaValue,
                Action = CopyAction(source.Action)
            };
        }

        protected override bool SameOwnData(TXMActionBase other)
        {
            OptionalAction o = (OptionalAction)other;
            // String == compares content ordinally and treats two null strings as equal, and
            // SameAction also matches two null wrapped actions.
            return LocaString == o.LocaString
                && LocaValue == o.LocaValue
                && SameAction(Action, o.Action);
        }
    }
}
