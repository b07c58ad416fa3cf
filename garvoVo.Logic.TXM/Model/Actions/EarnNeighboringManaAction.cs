/*
 * Action data for an offer tied to a field index, plus a flag recording whether it was accepted;
 * both are copied and compared.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Offers the power of a new building on TargetField to a neighbour.
    /// </summary>
    [Serializable]
    public class EarnNeighboringManaAction : TXMActionBase
    {
        public EarnNeighboringManaAction()
        {
            Type = ActionType.EarnNeighboringMana;
        }

        public int TargetField { get; set; }
        /// <summary>
        /// AlreadyAccepted is compared in SameOwnData, so an accepted offer and a not yet accepted
        /// offer for the same field count as different actions.
        /// </summary>
        public bool AlreadyAccepted { get; set; }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            EarnNeighboringManaAction source = (EarnNeighboringManaAction)action;
            return new EarnNeighboringManaAction()
            {
                TargetField = source.TargetField,
                AlreadyAccepted = source.AlreadyAccepted
            };
        }

        protected override bool SameOwnData(TXMActionBase other)
        {
            EarnNeighboringManaAction o = (EarnNeighboringManaAction)other;
            return TargetField == o.TargetField
                && AlreadyAccepted == o.AlreadyAccepted;
        }
    }
}
