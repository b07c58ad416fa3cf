/*
 * Announces that the AI now plays a player and refreshes the player info panel so the change is
 * visible.
 */
using System;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayAiTakeOverCommand : DisplayCommandBase
    {
        public DisplayAiTakeOverCommand(Guid playerId, Guid gameId)
            : base(playerId)
        {
        }

        protected override string Message()
        {
            return Name(playerId) + " is now played by the AI";
        }

        /// <summary>
        /// Resolves def right after calling UpdateData, with no promise to wait on.
        /// </summary>
        protected override void Show(Deferred<Exception> def)
        {
            PlayerInfosManager._.UpdateData(true);
            def.Resolve();
        }
    }
}
