/*
 * Action data with one integer, RangeIncrease, which Copy carries over and SameOwnData compares.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Raises the teleport range by RangeIncrease.
    /// </summary>
    [Serializable]
    public class IncreaseTeleportRangeAction : TXMActionBase
    {
        public IncreaseTeleportRangeAction()
        {
            // CopyAction dispatches on this Type, and SameData rejects any action whose Type
            // differs, so it must stay IncreaseTeleportRange.
            Type = ActionType.IncreaseTeleportRange;
        }

        public int RangeIncrease { get; set; }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            IncreaseTeleportRangeAction source = (IncreaseTeleportRangeAction)action;
            return new IncreaseTeleportRangeAction()
            {
                RangeIncrease = source.RangeIncrease
            };
        }

        protected override bool SameOwnData(TXMActionBase other)
        {
            IncreaseTeleportRangeAction o = (IncreaseTeleportRangeAction)other;
            return RangeIncrease == o.RangeIncrease;
        }
    }
}
