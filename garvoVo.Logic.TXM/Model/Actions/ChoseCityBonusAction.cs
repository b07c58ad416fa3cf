/*
 * Action data naming one city by its integer CityId, copied and compared as a single value.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Asks for the bonus of the city CityId.
    /// </summary>
    [Serializable]
    public class ChoseCityBonusAction : TXMActionBase
    {
        public ChoseCityBonusAction()
        {
            Type = ActionType.ChoseCityBonus;
        }

        public int CityId { get; set; }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            ChoseCityBonusAction source = (ChoseCityBonusAction)action;
            return new ChoseCityBonusAction()
            {
                CityId = source.CityId
            };
        }

        protected override bool SameOwnData(TXMActionBase other)
        {
            ChoseCityBonusAction o = (ChoseCityBonusAction)other;
            // Two such actions match only for the same CityId, on top of the base fields that
            // SameData checks first.
            return CityId == o.CityId;
        }
    }
}
