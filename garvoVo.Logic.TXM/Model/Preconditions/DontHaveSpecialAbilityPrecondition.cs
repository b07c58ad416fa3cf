/*
 * A precondition storing a single SpecialAbility; its PreconditionType tag, set in the
 * constructor, tells which test applies.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Preconditions
{
    /// <summary>
    /// Passes while the player lacks SpecialAbility.
    /// </summary>
    [Serializable]
    public class DontHaveSpecialAbilityPrecondition : PreconditionBase
    {
        public DontHaveSpecialAbilityPrecondition()
        {
            Type = PreconditionType.DontHaveSpecialAbility;
        }

        public SpecialAbility SpecialAbility { get; set; }
    }
}
