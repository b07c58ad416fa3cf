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
    public class InteractionEarnChosenCultCommand : DisplayCommandBase
    {
        private Guid playerId;
        private int amount;

        public InteractionEarnChosenCultCommand(Guid playerId, int amount)
        {
            this.playerId = playerId;
            this.amount = amount;
        }

        protected override string Message()
        {
            return Name(playerId) + " must choose a cult to advance " + amount + " steps on";
        }

        protected override void Show(Deferred<Exception> def)
        {
            Ask(playerId, (ai, game, player) => ai.EarnChosenCult(game, player, MessageManager._, amount), () => CultsManager._.Init(cult => CultsManager._.EnableAction(() =>
            {
                CultsManager._.Hide();
                MessageManager._.RequestCompleteChooseRessource(cult, playerId);
            }), I2.Loc.ScriptLocalization.Get("InteractionEarnChosenCultDescription")));
            def.Resolve();
        }
    }
}
