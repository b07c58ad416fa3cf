using System;
using System.Collections.Generic;
using garvoVo.Logic.TXM.Model.Actions;

namespace garvoVo.Logic.TXM.Model
{
    /// <summary>
    /// A bonus scroll. Id is its index in Game.RoundScrolls, Type its kind (0 to 9). Actions are
    /// shared with the holder's AdditionalActions; PassActions run when it is returned;
    /// IncomeActions pay income while it is held.
    /// </summary>
    [Serializable]
    public class RoundScroll
    {
        public int Id { get; set; }
        public int Type { get; set; }
        public Guid CurrentOwner { get; set; }
        public int BonusCoins { get; set; }
        public int BoatBonus { get; set; }
        public List<TXMActionBase> Actions { get; set; } = new List<TXMActionBase>();
        public List<TXMActionBase> PassActions { get; set; } = new List<TXMActionBase>();
        public List<EarnRessourceAction> IncomeActions { get; set; } = new List<EarnRessourceAction>();
    }
}
