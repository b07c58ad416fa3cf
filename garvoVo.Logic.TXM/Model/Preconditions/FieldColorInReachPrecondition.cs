/*
 * Defines a precondition tagged FieldColorInReach that carries one field color as its parameter.
 */
using System;
using garvoVo.Logic.TXM.Model.Map;

namespace garvoVo.Logic.TXM.Model.Preconditions
{
    [Serializable]
    public class FieldColorInReachPrecondition : PreconditionBase
    {
        public FieldColorInReachPrecondition()
        {
            Type = PreconditionType.FieldColorInReach;
        }

        /// <summary>
        /// Not set by the constructor, so it keeps the enum's default until assigned.
        /// </summary>
        public FieldColor Color { get; set; }
    }
}
