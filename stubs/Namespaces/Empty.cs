// Stand-in for namespaces of outside code that the game only imports: each holds a placeholder so that `using` compiles.
namespace Kampai.Utils { internal static class NamespaceMarker { } }
namespace Shared.Tuple { internal static class NamespaceMarker { } }
namespace Simple_Unity_UI.Scripts { internal static class NamespaceMarker { } }
