/*
 * Queues a player's power preferences, a maximum power value and eight flags, for the server and
 * shows them locally. Unlike the action commands, Execute checks neither whether the game is local
 * nor which player is seated here. The signal goes into the shared queue in every game, at its
 * front, so the end-turn command sends it ahead of actions already queued. The command keeps its
 * own copy of each value for the display call, and the signal holds the same values for sending.
 */
using garvoVo.BaseLogic;
using garvoVo.Logic.TXM.Messages.Signals;
using garvoVo.Logic.TXM.Model;
using System;
using Promises;

namespace Assets.Scripts.Commands
{
    public class RequestSetPowerPreferencesCommand : ICommand
    {
        private RequestSetPowerPreferencesSignal signal;
        /// <summary>
        /// The parameters put fire before earth. Callers passing positional arguments must follow
        /// the order air, fire, earth, water, which the display call repeats.
        /// </summary>
        public RequestSetPowerPreferencesCommand(Guid playerId, int maxpower, bool acolytes, bool cultists, bool manualpower, bool blockair, bool blockfire, bool blockearth, bool blockwater)
        {
            this.signal = new RequestSetPowerPreferencesSignal()
            {
                GameId = GameHolderBase<Game, Player, Statistics>.Instance.CurrentGameGuid
            };
            this.PlayerId = playerId;
            this.MaxPower = maxpower;
			this.Acolytes = acolytes;
			this.Cultists = cultists;
			this.ManualPower = manualpower;
			this.BlockAir = blockair;
			this.BlockEarth = blockearth;
			this.BlockFire = blockfire;
			this.BlockWater = blockwater;
			this.signal.Acolytes = acolytes;
			this.signal.Cultists = cultists;
			this.signal.Maxpower = maxpower;
			this.signal.ManualPower = manualpower;
			this.signal.BlockAir = blockair;
			this.signal.BlockFire = blockfire;
			this.signal.BlockEarth = blockearth;
			this.signal.BlockWater = blockwater;
        }
        
        private Guid PlayerId { get; set; }
        private int MaxPower { get; set; }
        private bool Acolytes { get; set; }
        private bool Cultists { get; set; }
        private bool ManualPower { get; set; }
        private bool BlockAir { get; set; }
        private bool BlockFire { get; set; }
        private bool BlockEarth { get; set; }
        private bool BlockWater { get; set; }

        /// <summary>
        /// With a queue of [A, B], Execute leaves [P, A, B]. A second preference command before the
        /// turn ends gives [P2, P, A, B], so the newest preferences come first.
        /// </summary>
        public Promise<Exception> Execute()
        {
            Deferred<Exception> def = new Deferred<Exception>();
            try
            {
				//The settings are stored at the end of the list of signals, those should be at the beginning
				MessageManager._.QueuedServerMessages.Insert(0, this.signal);
                def.Resolve();
                MessageManager.Instance.DisplaySetPowerPreferences(this.PlayerId, this.MaxPower, this.Acolytes, this.Cultists, this.ManualPower, this.BlockAir, this.BlockFire, this.BlockEarth, this.BlockWater);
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
