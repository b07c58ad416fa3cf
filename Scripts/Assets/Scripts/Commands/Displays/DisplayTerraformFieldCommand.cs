/*
 * Reports that a map field took a new color. The log line reads, for example, "Field 12 is now "
 * followed by the color's enum name. Showing it recolors that field on the board and finishes at
 * once.
 */
using System;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Map;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayTerraformFieldCommand : DisplayCommandBase
    {
        private int fieldId;
        private FieldColor newColor;

        public DisplayTerraformFieldCommand(int fieldId, FieldColor newColor)
        {
            this.fieldId = fieldId;
            this.newColor = newColor;
        }

        protected override string Message()
        {
            return "Field " + fieldId + " is now " + newColor;
        }

        protected override void Show(Deferred<Exception> def)
        {
            MapGOManager._.Terraform(fieldId, newColor);
            def.Resolve();
        }
    }
}
