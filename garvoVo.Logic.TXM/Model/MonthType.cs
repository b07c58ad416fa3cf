using System;

namespace garvoVo.Logic.TXM.Model
{
    /// <summary>
    /// The round bonus tile of a round (values 0 to 8 match IncomeSource.RoundBonus0 to RoundBonus8).
    /// The name tells what the round scores and in which of the two copies of that kind it is.
    /// </summary>
    [Serializable]
    public enum MonthType
    {
        Shovel_Round1,
        City_Round1,
        House_Round1,
        House_Round2,
        Tradehouse_Round1,
        Tradehouse_Round2,
        Sanctuary_Round1,
        Temple_Round2,
        Temple_Round1,
    }
}
