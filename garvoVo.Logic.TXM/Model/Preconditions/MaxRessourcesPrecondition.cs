/*
 * Defines a precondition tagged MaxRessources whose data is a per-resource upper limit map.
 */
using System;
using System.Collections.Generic;

namespace garvoVo.Logic.TXM.Model.Preconditions
{
    [Serializable]
    public class MaxRessourcesPrecondition : PreconditionBase
    {
        public MaxRessourcesPrecondition()
        {
            Type = PreconditionType.MaxRessources;
        }

        /// <summary>
        /// Not set by the constructor, so it stays null until assigned.
        /// </summary>
        public Dictionary<RessourceType, int> MaxRessources { get; set; }
    }
}
