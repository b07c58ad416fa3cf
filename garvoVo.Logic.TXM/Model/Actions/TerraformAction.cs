/*
 * A spade action with two settings, FreeAmount and EndOfRound, which Copy and SameOwnData both
 * handle; a new field needs adding to both.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// A spade action: the player picks a field, then its new colour. FreeAmount shovels cost nothing.
    /// </summary>
    [Serializable]
    public class TerraformAction : TXMActionBase
    {
        public TerraformAction()
        {
            Type = ActionType.Terraform;
        }

        public int FreeAmount { get; set; }
        public bool EndOfRound { get; set; }

        /// <summary>
        /// The cast throws InvalidCastException if the argument is not a TerraformAction.
        /// </summary>
        public static TXMActionBase Copy(TXMActionBase action)
        {
            TerraformAction source = (TerraformAction)action;
            return new TerraformAction()
            {
                FreeAmount = source.FreeAmount,
                EndOfRound = source.EndOfRound
            };
        }

        /// <summary>
        /// Two actions match only when their free shovel counts and end-of-round flags are equal.
        /// </summary>
        protected override bool SameOwnData(TXMActionBase other)
        {
            TerraformAction o = (TerraformAction)other;
            return FreeAmount == o.FreeAmount
                && EndOfRound == o.EndOfRound;
        }
    }
}
