// Namespaces that files import and that hold nothing of their own.
namespace garvoVo.Logic.TXM.Model.FactionModel
{
    /// <summary>
    /// An empty static class, so that the namespace is declared and a using directive naming it
    /// resolves.
    /// </summary>
    public static class FactionModelNamespace { }
}

namespace garvoVo.Logic.TXM.Model.Enum
{
    /// <summary>
    /// An empty class that declares this namespace for the files that import it.
    /// </summary>
    public static class EnumNamespace { }
}

namespace garvoVo.Logic.TXM.Model.Settings
{
    /// <summary>
    /// An empty class that declares this namespace.
    /// </summary>
    public static class SettingsNamespace { }
}

namespace garvoVo.Logic.TXM.Model.TurnSteps
{
    /// <summary>
    /// An empty class that declares this namespace.
    /// </summary>
    public static class TurnStepsNamespace { }
}

namespace garvoVo.Logic.TXM.Model.Interactions
{
    /// <summary>
    /// An empty class that declares this namespace.
    /// </summary>
    public static class InteractionsNamespace { }
}

namespace garvoVo.Logic.TXM.Model.User
{
    /// <summary>
    /// An empty class that declares this namespace.
    /// </summary>
    public static class UserNamespace { }
}
