/*
 * Shows a prompt and enables the end-turn control when a local player's action finishes. Message
 * returns an empty string, so this step adds no text line.
 */
using System;
using System.Linq;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    /// <summary>
    /// The action of a local player is complete: the end-turn button becomes usable.
    /// </summary>
    public class DisplayActionEndedCommand : DisplayCommandBase
    {
        public DisplayActionEndedCommand(Guid playerId)
            : base(playerId)
        {
        }

        protected override string Message()
        {
            return string.Empty;
        }

        protected override void Show(Deferred<Exception> def)
        {
            // Players not in GameData.LocalPlayers get no prompt and no button. The def is
            // resolved outside the if, so it completes in both cases.
            if (GameData.LocalPlayers.Contains(playerId))
            {
                PrompterManager._.Show(Name(playerId) + ", end your turn or revert it");
                LeftSideConsoleManager._.EnableEndTurn();
            }
            def.Resolve();
        }
    }
}
