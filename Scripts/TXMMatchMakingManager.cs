/*
 * Match-making manager for the TXM types whose player-invite override does nothing with the given
 * id.
 */
using UnityEngine;

public class TXMMatchMakingManager : MatchMakingManagerBase<garvoVo.Logic.TXM.Model.Game, garvoVo.Logic.TXM.Model.Player, garvoVo.Logic.TXM.Model.Statistics>
{
    public override void InvitePlayerForGame(string playerid)
    {
        
    }
}
