/*
 * Asks a seat for a miracle. For a person, the miracles panel opens with a localized description.
 * Clicking a miracle opens a confirmation, and only confirming hides the panel and sends the
 * miracle id as this seat's integer answer. Showing resolves at once.
 */
using System;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class InteractionChoseMiracleCommand : DisplayCommandBase
    {
        public InteractionChoseMiracleCommand(Guid playerId)
            : base(playerId)
        {
        }

        protected override string Message()
        {
            return Name(playerId) + " must choose a miracle";
        }

        protected override void Show(Deferred<Exception> def)
        {
            Ask((ai, game, player) => ai.ChoseMiracle(game, player, MessageManager._), () => MiraclesManager._.Init(id => MiraclesManager._.ShowConfirm(() =>
            {
                MiraclesManager._.Hide();
                MessageManager._.RequestCompleteChooseInteger(id, playerId);
            }, id, playerId), I2.Loc.ScriptLocalization.Get("InteractionChoseMiracleDescription")));
            def.Resolve();
        }
    }
}
