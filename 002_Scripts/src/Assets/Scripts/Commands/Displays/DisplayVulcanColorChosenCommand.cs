using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Map;
using Promises;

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
