/*
 * Asks a seat which color it may build on through a special ability. An AI answers through
 * MessageManager, and a person gets the color picker with that heading. Showing resolves at once,
 * so commands queued later need not wait for the pick.
 */
using System;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class InteractionChooseNewPlacementSpecialAbilityCommand : DisplayCommandBase
    {
        public InteractionChooseNewPlacementSpecialAbilityCommand(Guid playerId)
            : base(playerId)
        {
        }

        protected override string Message()
        {
            return Name(playerId) + " must choose a color to build on";
        }

        protected override void Show(Deferred<Exception> def)
        {
            Ask((ai, game, player) => ai.ChooseNewPlacementSpecialAbility(game, player, MessageManager._), () => TerraformViewManager._.Init(playerId, "Choose a color to build on"));
            def.Resolve();
        }
    }
}
