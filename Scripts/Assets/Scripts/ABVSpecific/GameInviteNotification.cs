/*
 * Declares the game-invite notification by closing the shared base over this game's Game, Player
 * and Statistics types.
 */
using Assets.Standard_Assets.ddUiHolders;
using garvoVo.BaseLogic.BaseController;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.Implementations.Net;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.BaseLogic.Profile;
using garvoVo.Logic.TXM;
using garvoVo.Logic.TXM.Model;
using Promises;
using I2.Loc;

namespace Assets.Scripts.ABVSpecific
{
    class GameInviteNotification : GameInviteNotificationBase<Game,Player, Statistics >
    {
    }
}
