/*
 * Pairs two preconditions as operands; the constructor sets Type to LogicalOr so each instance
 * carries its kind, and both operands start null.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Preconditions
{
    /// <summary>
    /// Passes when either precondition passes.
    /// </summary>
    [Serializable]
    public class LogicalOrPrecondition : PreconditionBase
    {
        public LogicalOrPrecondition()
        {
            Type = PreconditionType.LogicalOr;
        }

        public PreconditionBase Precondition1 { get; set; }
        public PreconditionBase Precondition2 { get; set; }
    }
}
