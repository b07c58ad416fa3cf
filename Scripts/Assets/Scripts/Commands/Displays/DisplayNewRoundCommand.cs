/*
 * Announces a new round, reorders the player panel and plays the round overlay animation.
 */
using System;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayNewRoundCommand : DisplayCommandBase
    {

        public DisplayNewRoundCommand()
        {
        }

        protected override string Message()
        {
            // RoundIndex is shown one higher, so index 0 prints "Round 1 begins".
            return GameData == null ? "A new round begins" : "Round " + (Game.RoundIndex + 1) + " begins";
        }

        protected override void Show(Deferred<Exception> def)
        {
            PlayerInfosManager._.Reorder();
            After(TXMRoundOverlayManager._.DoAnimation(Game), def);
            // The overlay is stopped on a separate timer after four times GUIMovementDuration,
            // independent of when def resolves.
            Run.After(ParameterHolder._.GUIMovementDuration * 4, () => TXMRoundOverlayManager._.StopAnimation());
        }
    }
}
