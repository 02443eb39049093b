// Stand-in for outside packages: namespaces the game imports but takes nothing from.
namespace LBLibraryUnityUGUI { internal static class NamespaceMarker { } }
namespace ContainerCore { internal static class NamespaceMarker { } }
namespace ContainerCore.Main { internal static class NamespaceMarker { } }
namespace ContainerCore.Levels { internal static class NamespaceMarker { } }
namespace zenrario.core.base_classes { internal static class NamespaceMarker { } }
namespace RenbeRex { internal static class NamespaceMarker { } }
