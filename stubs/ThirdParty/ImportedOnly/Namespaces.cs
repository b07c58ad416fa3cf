// Stand-in for libraries the scripts import with `using` but from which they use no name: TouchScript's
// gestures, the project's Newtonsoft.Json copy (JSON goes through the real Newtonsoft.Json package), the
// IronSource ad wrapper and ChaosLogic's utilities. Only the namespaces need to exist.
namespace TouchScript.Gestures { internal static class NamespaceMarker { } }
namespace Assets.Newtonsoft.Json { internal static class NamespaceMarker { } }
namespace Assets._GarvoVoLibs.IronSourceABVSpecific { internal static class NamespaceMarker { } }
namespace ChaosLogic.Util { internal static class NamespaceMarker { } }
