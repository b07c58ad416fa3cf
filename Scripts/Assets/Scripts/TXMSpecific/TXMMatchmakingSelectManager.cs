/*
 * Matchmaking selection screen whose Init override passes the automatchmake flag straight to the
 * base implementation and adds no behaviour of its own.
 */
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Games;
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.Model;
using UnityEngine;

namespace Assets.Scripts.TXMSpecific
{
    class TXMMatchmakingSelectManager : MatchmakingSelectManager
    {
        public override void Init(bool automatchmake)
        {
            base.Init(automatchmake);
        }
    }
}
