/*
 * Action data carrying one SpecialAbility value, passed on by Copy and compared with == in
 * SameOwnData.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Gives the player NewAbility.
    /// </summary>
    [Serializable]
    public class AddSpecialAbilityAction : TXMActionBase
    {
        public AddSpecialAbilityAction()
        {
            Type = ActionType.AddSpecialAbility;
        }

        public SpecialAbility NewAbility { get; set; }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            AddSpecialAbilityAction source = (AddSpecialAbilityAction)action;
            return new AddSpecialAbilityAction()
            {
                NewAbility = source.NewAbility
            };
        }

        protected override bool SameOwnData(TXMActionBase other)
        {
            AddSpecialAbilityAction o = (AddSpecialAbilityAction)other;
            // The comparison uses the == operator of SpecialAbility, and the copy receives the
            // NewAbility value that source holds.
            return NewAbility == o.NewAbility;
        }
    }
}
