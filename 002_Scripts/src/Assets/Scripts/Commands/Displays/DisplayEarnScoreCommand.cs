using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Map;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayEarnScoreCommand : DisplayCommandBase
    {
        private int amount;

        public DisplayEarnScoreCommand(Guid playerId, int amount, IncomeSource source)
            : base(playerId)
        {
            this.amount = amount;
        }

        protected override string Message()
        {
            return Name(playerId) + " earned " + amount + " points";
        }

        protected override void Show(Deferred<Exception> def)
        {
            After(PlayerInfosManager._.UpdateScore(playerId, amount, false), def);
        }
    }
}
