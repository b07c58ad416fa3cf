/*
 * Defines a precondition tagged MinRessources that carries a per-resource minimum map and a power
 * flag.
 */
using System;
using System.Collections.Generic;

namespace garvoVo.Logic.TXM.Model.Preconditions
{
    [Serializable]
    public class MinRessourcesPrecondition : PreconditionBase
    {
        public MinRessourcesPrecondition()
        {
            Type = PreconditionType.MinRessources;
        }

        /// <summary>
        /// Not set by the constructor, so it stays null until assigned.
        /// </summary>
        public Dictionary<RessourceType, int> MinRessources { get; set; }
        /// <summary>
        /// Defaults to false; this class only stores it.
        /// </summary>
        public bool DisallowPower { get; set; }
    }
}
