/*
 * Records an exchange action chosen by index. The signal is built with the current game id and the
 * index when the command is created. Execute adds it to the shared server message queue, and the
 * end-turn command later sends that queue as one batch. The signal is queued only in an online
 * game for a player seated on this client; in other cases only the display runs.
 */
using garvoVo.BaseLogic;
using garvoVo.Logic.TXM.Messages.Signals;
using garvoVo.Logic.TXM.Model;
using System;
using Promises;

namespace Assets.Scripts.Commands
{
    public class RequestExchangeActionCommand : ICommand
    {
        private RequestExchangeActionSignal signal;
        public RequestExchangeActionCommand(Guid playerId, int actionIndex)
        {
            // GameId is captured here, so a command built before the current game changes carries
            // the earlier id.
            this.signal = new RequestExchangeActionSignal()
            {
                GameId = GameHolderBase<Game, Player, Statistics>.Instance.CurrentGameGuid
            };
            this.PlayerId = playerId;
            this.ActionIndex = actionIndex;
            this.signal.ActionIndex = actionIndex;
        }
        
        private Guid PlayerId { get; set; }
        private int ActionIndex { get; set; }

        public Promise<Exception> Execute()
        {
            Deferred<Exception> def = new Deferred<Exception>();
            try
            {
				var gameData = GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData();
				// Each Execute adds the same signal instance, so running one command twice puts
				// that object in the queue twice.
				if(!gameData.IsLocal && gameData.LocalPlayers.Contains(this.PlayerId))
					MessageManager._.QueuedServerMessages.Add(this.signal);
                def.Resolve();
                MessageManager.Instance.DisplayExchangeAction(this.PlayerId, this.ActionIndex);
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
