// Stand-in for outside packages: namespaces the game imports but takes nothing from.
namespace LBLibraryUnityUGUI { internal static class NamespaceMarker { } }
namespace DG.Tweening { internal static class NamespaceMarker { } }
namespace UnityEngine.UI { internal static class NamespaceMarker { } }
