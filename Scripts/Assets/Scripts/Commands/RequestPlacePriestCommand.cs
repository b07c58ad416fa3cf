/*
 * Records placing a priest for a player. In an online game, for a player seated on this client,
 * Execute adds a signal holding the game id fixed at construction to the shared server queue. The
 * end-turn command sends that queue as one batch. The place-priest display runs whether or not
 * anything was queued.
 */
using garvoVo.BaseLogic;
using garvoVo.Logic.TXM.Messages.Signals;
using garvoVo.Logic.TXM.Model;
using System;
using Promises;

namespace Assets.Scripts.Commands
{
    public class RequestPlacePriestCommand : ICommand
    {
        private RequestPlacePriestSignal signal;
        public RequestPlacePriestCommand(Guid playerId)
        {
            this.signal = new RequestPlacePriestSignal()
            {
                GameId = GameHolderBase<Game, Player, Statistics>.Instance.CurrentGameGuid
            };
            this.PlayerId = playerId;
        }
        
        private Guid PlayerId { get; set; }

        public Promise<Exception> Execute()
        {
            Deferred<Exception> def = new Deferred<Exception>();
            try
            {
				var gameData = GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData();
				// The promise resolves even when this check skips queueing, so callers cannot tell
				// from it whether a signal was queued.
				if(!gameData.IsLocal && gameData.LocalPlayers.Contains(this.PlayerId))
					MessageManager._.QueuedServerMessages.Add(this.signal);
                def.Resolve();
                MessageManager.Instance.DisplayPlacePriest(this.PlayerId);
            }
            catch (Exception ex)
            {
                def.Reject(ex);
            }

            return def.Promise();
        }

        public string MessageAsString()
        {
            return string.Empty;        
        }
    }
}
