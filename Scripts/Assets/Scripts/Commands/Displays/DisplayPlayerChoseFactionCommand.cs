/*
 * Reports the faction a player chose and refreshes the player info panel. Show matches
 * DisplayFactionSelectedCommand; only the message wording differs.
 */
using System;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayPlayerChoseFactionCommand : DisplayCommandBase
    {
        private FactionType factionType;

        public DisplayPlayerChoseFactionCommand(Guid playerId, FactionType factionType)
            : base(playerId)
        {
            this.factionType = factionType;
        }

        protected override string Message()
        {
            return Name(playerId) + " chose the " + factionType;
        }

        protected override void Show(Deferred<Exception> def)
        {
            PlayerInfosManager._.UpdateData(true);
            def.Resolve();
        }
    }
}
