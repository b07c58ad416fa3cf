/*
 * Ends a player's turn. In an online game it moves every queued server signal into one
 * EndTurnSignal, empties the shared queue and sends the batch through the game hub. In a local
 * game it resolves at once. The returned promise settles only when the hub call finishes, but the
 * end-turn display runs right after the send starts, without waiting for it. An exception raised
 * before the promise is returned rejects it with that exception.
 */
using garvoVo.BaseLogic;
using garvoVo.Logic.TXM.Messages.Signals;
using garvoVo.Logic.TXM.Model;
using Promises;
using System;
using System.Collections.Generic;
using UnityEngine;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;

namespace Assets.Scripts.Commands
{
    public class RequestEndTurnCommand : ICommand
    {
		/// <summary>
		/// Kept on the instance so that the failure callback can still reach the batched signals
		/// after Execute has returned.
		/// </summary>
		private EndTurnSignal signal;
        public RequestEndTurnCommand(Guid playerId)
        {
			this.PlayerId = playerId;
        }

        private Guid PlayerId { get; set; }

        public Promise<Exception> Execute()
        {
            Deferred<Exception> def = new Deferred<Exception>();
            try
            {
                var gameData = GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData();
                if (!gameData.IsLocal)
                {
                    // GameId is read here at execution time. The action commands instead fix it
                    // when they are constructed.
                    this.signal = new EndTurnSignal()
                    {
                        GameId = GameHolderBase<Game, Player, Statistics>.Instance.CurrentGameGuid,
						Signals = new List<IddNetSignal>(MessageManager._.QueuedServerMessages)
                    };
                    // Clearing here means later actions start a fresh batch; a send that fails or
                    // throws puts these signals back in front of them.
                    MessageManager._.QueuedServerMessages.Clear();
                    def.Fail(() => MessageManager._.QueuedServerMessages.InsertRange(0, this.signal.Signals));
                    MessageManager.GameHub.EndTurn(this.signal)
                        .Done(() =>
                        {
                            def.Resolve();
                        })
                        .Fail(() =>
                        {
                            def.Reject();
                        });
                }
				else
				{
					def.Resolve();
				}
                MessageManager.Instance.DisplayEndTurn(this.PlayerId, false);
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
