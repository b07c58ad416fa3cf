using System;
using System.Collections.Generic;
using garvoVo.Logic.TXM.Model.Actions;

namespace garvoVo.Logic.TXM.Model
{
    /// <summary>
    /// A city bonus tile; BonusLeft is the number of copies left, and Actions run when it is chosen.
    /// </summary>
    [Serializable]
    public class CityBonus
    {
        public int Id { get; set; }
        public int BonusLeft { get; set; }
        public List<Guid> Owners { get; set; } = new List<Guid>();
        public List<TXMActionBase> Actions { get; set; } = new List<TXMActionBase>();
    }
}
