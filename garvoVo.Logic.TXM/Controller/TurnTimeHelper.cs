using System;
using garvoVo.Logic.TXM.Model;

namespace garvoVo.Logic.TXM.Controller
{
    /// <summary>
    /// Sets when the current turn is due: TurnTimeInMinutes from now, or never when the game has no
    /// turn limit.
    /// </summary>
    public static class TurnTimeHelper
    {
        public static void SetNextTurnDueTime(Game game)
        {
            game.MetaGameInfos.NextTurnDueTime = game.MetaGameInfos.TurnTimeInMinutes > 0 ? DateTime.UtcNow.AddMinutes(game.MetaGameInfos.TurnTimeInMinutes) : DateTime.MaxValue;
        }
    }
}
