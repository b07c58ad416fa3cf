using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.Logic.TXM.AI;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    /// <summary>
    /// Base of the Display*/Interaction* commands: what the game logic reports, shown on the board when
    /// the client's MessageManager runs it, and its line for the game log. A prompt for an AI seat is
    /// handed to that seat's AI, a prompt for a local player opens the panel that answers it.
    /// </summary>
    public abstract class DisplayCommandBase : ICommand
    {
        /// <summary>
        /// The player the step is about (empty for a step of the whole game).
        /// </summary>
        protected readonly Guid playerId;

        protected DisplayCommandBase()
        {
        }

        protected DisplayCommandBase(Guid playerId)
        {
            this.playerId = playerId;
        }

        public Promise<Exception> Execute()
        {
            Deferred<Exception> def = new Deferred<Exception>();
            try
            {
                Show(def);
            }
            catch (Exception ex)
            {
                def.Reject(ex);
            }
            return def.Promise();
        }

        /// <summary>
        /// Shows the step and resolves def once it is done.
        /// </summary>
        protected virtual void Show(Deferred<Exception> def)
        {
            def.Resolve();
        }

        private string message;

        /// <summary>
        /// The log line, fixed when it is first asked for (when the command is queued).
        /// </summary>
        public string MessageAsString()
        {
            return message ?? (message = Message());
        }

        protected abstract string Message();

        protected static GameData<Game, Player, Statistics> GameData
        {
            get { return MessageManager.CurrentGameData; }
        }

        protected static Game Game
        {
            get { return MessageManager.CurrentGame; }
        }

        protected static string Name(Guid playerId)
        {
            var data = GameData;
            Player player;
            if (data != null && data.Data.Players.TryGetValue(playerId, out player))
                return player.Name;
            return playerId.ToString();
        }

        public static string List(Dictionary<RessourceType, int> ressources)
        {
            return string.Join(", ", ressources.Where(r => r.Value != 0).Select(r => r.Key + " " + r.Value).ToArray());
        }

        /// <summary>
        /// Resolves def when the animation is done.
        /// </summary>
        protected static void After(Promise animation, Deferred<Exception> def)
        {
            animation.Always(() => def.Resolve());
        }

        /// <summary>
        /// Asks the player for an answer: the seat's AI answers at once, a local player gets the panel,
        /// and for a player on another device the prompter says who is choosing.
        /// </summary>
        protected void Ask(Action<ItxmAI, Game, Player> byAI, Action byPlayer)
        {
            var ai = MessageManager._.GetAI(playerId);
            if (ai != null)
                byAI(ai, Game, Game.Players[playerId]);
            else if (GameData.LocalPlayers.Contains(playerId))
                byPlayer();
            else
                PrompterManager._.Show(Name(playerId) + " is choosing");
        }

        /// <summary>
        /// The cult board for a local player's answer: the cult picked answers the prompt.
        /// </summary>
        protected void ChooseCult(string descriptionKey)
        {
            CultsManager._.Init(cult => CultsManager._.EnableAction(() =>
            {
                CultsManager._.Hide();
                MessageManager._.RequestCompleteChooseRessource(cult, playerId);
            }), I2.Loc.ScriptLocalization.Get(descriptionKey));
        }
    }
}
