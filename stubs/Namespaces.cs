// Stand-in for the namespaces that the game names only in `using` lines (nothing of theirs is used); a namespace exists only with a type in it.
namespace ConnectPointV2 { internal static class NamespaceMarker { } }
namespace PathologicalGames { internal static class NamespaceMarker { } }
namespace Pds { internal static class NamespaceMarker { } }
namespace Frankfort.Threading.NavMesh { internal static class NamespaceMarker { } }
namespace Anima2D { internal static class NamespaceMarker { } }
namespace Matrix.Data { internal static class NamespaceMarker { } }
namespace MatrixUtilities { internal static class NamespaceMarker { } }
namespace BEH.UnityUtils { internal static class NamespaceMarker { } }
namespace UnityEngine.UI { internal static class NamespaceMarker { } }
