// Stand-ins for plug-in namespaces the game imports and uses nothing from; a namespace needs one type to exist in an assembly.
namespace cn.sharesdk.unity3d { internal static class NamespaceMarker { } }
namespace EasyAR { internal static class NamespaceMarker { } }
namespace GoogleARCore { internal static class NamespaceMarker { } }
namespace HuaweiARUnitySDK { internal static class NamespaceMarker { } }
namespace HedgehogTeam.EasyTouch { internal static class NamespaceMarker { } }
namespace SmallHedge.SoundManager { internal static class NamespaceMarker { } }
namespace HotFixFramework { internal static class NamespaceMarker { } }
namespace DTKPlugin { internal static class NamespaceMarker { } }
namespace GMap.NET.Util { internal static class NamespaceMarker { } }
namespace getMethods { internal static class NamespaceMarker { } }
namespace UVTools { internal static class NamespaceMarker { } }
namespace QRCode { internal static class NamespaceMarker { } }
namespace UnityEngine.ParticleSystemJobs { internal static class NamespaceMarker { } }
namespace BestHTTP.Caching { internal static class NamespaceMarker { } }
