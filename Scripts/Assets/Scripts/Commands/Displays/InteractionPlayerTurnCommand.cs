/*
 * Starts a seat's turn. The main screen switches to that player first; then an AI takes its turn
 * through MessageManager, while a person sees a "your turn" prompt. Showing resolves at once, so
 * later commands run during the turn.
 */
using System;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class InteractionPlayerTurnCommand : DisplayCommandBase
    {
        public InteractionPlayerTurnCommand(Guid playerId, bool hideanimation)
            : base(playerId)
        {
        }

        protected override string Message()
        {
            return Name(playerId) + "'s turn";
        }

        protected override void Show(Deferred<Exception> def)
        {
            MainGameScreenManager._.PlayerTurn(playerId);
            Ask((ai, game, player) => ai.PlayerTurn(game, player, MessageManager._), () => PrompterManager._.Show(Name(playerId) + ", your turn"));
            def.Resolve();
        }
    }
}
