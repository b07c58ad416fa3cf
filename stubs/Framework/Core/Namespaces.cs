// The namespaces that the client scripts import (`using` lines) but that hold no type of their own in
// this build. C# requires an imported namespace to exist; these declarations make it so.
namespace Assets.Scripts.DataSets { }
namespace Assets.Scripts.TXMSpecific.Networking { }
namespace Assets.Scripts.TXMSpecific.Networking.Models { }
namespace Assets.Scripts.UIScripts { }
namespace Assets.Standard_Assets.ddUiHolders { }
namespace Assets._GarvoVoLibs.Analytics { }
namespace Assets._GarvoVoLibs.BaseController.udp { }
namespace DRapGarvoVo.Repositories { }
namespace garvoVo.BaseLogic.Implementations.Net { }
namespace garvoVo.BaseLogic.Profile { }
namespace garvoVo.BaseLogic.garvoVoMessaging.Signals.Players { }
namespace garvoVo.BaseLogic.garvoVoMessaging.Signals.Social { }
namespace garvoVo.Logic.Base.garvoVoMessaging { }
namespace garvoVo.Logic.League.EloSystem { }
namespace garvoVo.Logic.TXM.Controller.Loader { }
namespace garvoVo.Logic.TXM.Model.Controllers.FactionCreators { }
namespace garvoVo.Logic.TXM.Responses { }
namespace garvoVo.Logic.TXM.View { }
namespace garvoVo.UnityExtensions { }
