using System;
using Promises;

namespace Assets.Scripts.Commands
{
    /// <summary>
    /// One step that the client's MessageManager runs in turn: a player's request, or the display of
    /// what the game logic reports.
    /// </summary>
    public interface ICommand
    {
        /// <summary>
        /// Resolves when the step (and its animation) is done, or rejects with the error.
        /// </summary>
        Promise<Exception> Execute();

        /// <summary>
        /// The line for the game log; empty when the step has nothing to log.
        /// </summary>
        string MessageAsString();
    }
}
