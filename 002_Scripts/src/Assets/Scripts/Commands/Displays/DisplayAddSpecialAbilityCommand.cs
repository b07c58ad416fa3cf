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
    public class DisplayAddSpecialAbilityCommand : DisplayCommandBase
    {
        private SpecialAbility newAbility;

        public DisplayAddSpecialAbilityCommand(Guid playerId, SpecialAbility newAbility)
            : base(playerId)
        {
            this.newAbility = newAbility;
        }

        protected override string Message()
        {
            return Name(playerId) + " gained the ability " + newAbility;
        }
    }
}
