using System;

namespace garvoVo.Logic.TXM.Model.Preconditions
{
    /// <summary>
    /// Passes when a free field is in reach (Dwarves and Fakirs may also teleport, except at the end of a round).
    /// </summary>
    [Serializable]
    public class EmptyFieldInreachPrecondition : PreconditionBase
    {
        public EmptyFieldInreachPrecondition()
        {
            Type = PreconditionType.EmptyFieldInreach;
        }

        public bool EndOfRound { get; set; }
        public bool FreeShovel { get; set; }
    }
}
