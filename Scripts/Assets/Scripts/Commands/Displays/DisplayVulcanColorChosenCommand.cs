/*
 * Logs the chosen volcano color. No player is passed to the base, so the line names only the
 * color's enum value.
 */
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Map;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayVulcanColorChosenCommand : DisplayCommandBase
    {
        private FieldColor chosenColor;

        public DisplayVulcanColorChosenCommand(FieldColor chosenColor)
        {
            this.chosenColor = chosenColor;
        }

        protected override string Message()
        {
            return "The new volcano color is " + chosenColor;
        }
    }
}
