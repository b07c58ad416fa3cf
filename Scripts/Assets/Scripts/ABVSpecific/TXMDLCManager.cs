/*
 * Specializes the DLC manager for the TXM game, player and statistics types. Fetching online DLC
 * only hides the restore and go-online buttons.
 */
namespace Assets.Scripts.ABVSpecific
{
    internal class TXMDLCManager : DLCManagerBase<garvoVo.Logic.TXM.Model.Game, garvoVo.Logic.TXM.Model.Player, garvoVo.Logic.TXM.Model.Statistics>
    {
        public override void GetOnlineDLC()
        {
            restoreButton.gameObject.SetActive(false);
            goOnlineButton.gameObject.SetActive(false);
        }
    }
}
