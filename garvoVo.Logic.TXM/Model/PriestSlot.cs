using System;

namespace garvoVo.Logic.TXM.Model
{
    /// <summary>
    /// A place for a priest on a cult track; Owner is Guid.Empty while it is free.
    /// </summary>
    [Serializable]
    public class PriestSlot
    {
        public Guid Owner { get; set; }
        public int CultEarned { get; set; }
    }
}
