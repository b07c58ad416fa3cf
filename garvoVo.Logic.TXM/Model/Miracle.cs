using System;
using System.Collections.Generic;
using garvoVo.Logic.TXM.Model.Actions;

namespace garvoVo.Logic.TXM.Model
{
    /// <summary>
    /// A miracle tile; UsageAmount is the number of copies left, and Actions run when it is claimed.
    /// </summary>
    [Serializable]
    public class Miracle
    {
        public int Id { get; set; }
        public int UsageAmount { get; set; }
        public List<Guid> Owners { get; set; } = new List<Guid>();
        public List<TXMActionBase> Actions { get; set; } = new List<TXMActionBase>();
    }
}
