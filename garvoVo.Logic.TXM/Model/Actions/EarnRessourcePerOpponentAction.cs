/*
 * Action data holding a dictionary of resource amounts; Copy duplicates the dictionary, and
 * SameOwnData compares it entry by entry.
 */
using System;
using System.Collections.Generic;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// RessourceDict times the number of players.
    /// </summary>
    [Serializable]
    public class EarnRessourcePerOpponentAction : TXMActionBase
    {
        public EarnRessourcePerOpponentAction()
        {
            Type = ActionType.EarnRessourcePerOpponent;
        }

        public Dictionary<RessourceType, int> RessourceDict { get; set; }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            EarnRessourcePerOpponentAction source = (EarnRessourcePerOpponentAction)action;
            return new EarnRessourcePerOpponentAction()
            {
                RessourceDict = CopyDict(source.RessourceDict)
            };
        }

        protected override bool SameOwnData(TXMActionBase other)
        {
            EarnRessourcePerOpponentAction o = (EarnRessourcePerOpponentAction)other;
            // With a resource key k, {k:1} against {k:1} matches and {k:1} against {k:2} does not,
            // while a null dictionary matches an empty one.
            return SameDict(RessourceDict, o.RessourceDict);
        }
    }
}
