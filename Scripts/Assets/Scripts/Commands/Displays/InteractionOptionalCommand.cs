/*
 * Asks a seat a yes-or-no question given by a localization key and a number. For a person, the
 * key's text is formatted with the number; for example, a text holding {0} with value 3 shows 3.
 * Yes sends true and no sends false as this seat's boolean answer. The log text is empty.
 */
using System;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class InteractionOptionalCommand : DisplayCommandBase
    {
        private string locaString;
        private int locaValue;

        public InteractionOptionalCommand(Guid playerId, string locaString, int locaValue)
            : base(playerId)
        {
            this.locaString = locaString;
            this.locaValue = locaValue;
        }

        protected override string Message()
        {
            return string.Empty;
        }

        protected override void Show(Deferred<Exception> def)
        {
            Ask((ai, game, player) => ai.Optional(locaString, locaValue, game, player, MessageManager._), () => YesNoActionPanelManager._.Init(string.Format(I2.Loc.ScriptLocalization.Get(locaString), locaValue), () => MessageManager._.RequestCompleteChooseBoolean(true, playerId), () => MessageManager._.RequestCompleteChooseBoolean(false, playerId), false));
            def.Resolve();
        }
    }
}
