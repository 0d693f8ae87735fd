// Stand-in for namespaces the game imports but uses nothing from (RAGE Analytics, Stores, Bad Word Filter sub-namespaces, Android Native multiplayer, DOTween core): one internal marker type each so the namespace exists.
namespace RAGE.Analytics { internal static class NamespaceMarker { } }
namespace Stores { internal static class NamespaceMarker { } }
namespace Crosstales.BWF.Data { internal static class NamespaceMarker { } }
namespace Crosstales.BWF.Filter { internal static class NamespaceMarker { } }
namespace Crosstales.BWF.GUI { internal static class NamespaceMarker { } }
namespace Crosstales.BWF.Manager { internal static class NamespaceMarker { } }
namespace Crosstales.BWF.Provider { internal static class NamespaceMarker { } }
namespace SA.Android.GMS.Multiplayer { internal static class NamespaceMarker { } }
namespace DG.Tweening.Core { internal static class NamespaceMarker { } }
