// Stand-in for namespaces that project files only import (no type of theirs is used): one marker
// class each
namespace BabyFood.Scripts.ServerSide.Services { }
namespace BabyFood.Scripts.ServerSide.Services.SessionInformation { internal static class NamespaceMarker { } }
namespace BaseProject { internal static class NamespaceMarker { } }
namespace Calnero.Level { internal static class NamespaceMarker { } }
namespace Core { }
namespace Core.Constants { internal static class NamespaceMarker { } }
namespace Core.Signal { internal static class NamespaceMarker { } }
namespace Engine { internal static class NamespaceMarker { } }
namespace Flux.UIComponents { internal static class NamespaceMarker { } }
namespace FluxCore.AbTest { internal static class NamespaceMarker { } }
namespace FluxCore.Api { internal static class NamespaceMarker { } }
namespace FluxCore.CommandData { internal static class NamespaceMarker { } }
namespace FluxCore.Core { }
namespace FluxCore.Core.Managers.ExchangeManager { internal static class NamespaceMarker { } }
namespace FluxCore.Core.Surrogates { internal static class NamespaceMarker { } }
namespace FluxCore.Data.timemanager { internal static class NamespaceMarker { } }
namespace FluxCore.Localization { internal static class NamespaceMarker { } }
namespace FluxCore.Sounds { internal static class NamespaceMarker { } }
namespace FluxCore.Utils { internal static class NamespaceMarker { } }
namespace FluxCore.log { internal static class NamespaceMarker { } }
namespace FluxFramework { }
namespace FluxFramework.LeoTween { internal static class NamespaceMarker { } }
namespace Google2u { internal static class NamespaceMarker { } }
namespace ManorCafe.Util { internal static class NamespaceMarker { } }
namespace Match3.Awards { internal static class NamespaceMarker { } }
namespace Match3.ConfigUtils { internal static class NamespaceMarker { } }
namespace Match3.Powerups { internal static class NamespaceMarker { } }
namespace Match3.Service.Sound { internal static class NamespaceMarker { } }
namespace Match3.Views { internal static class NamespaceMarker { } }
namespace MissionsDecomposing { internal static class NamespaceMarker { } }
namespace MobileInput { internal static class NamespaceMarker { } }
namespace MoneyTowerLogger { internal static class NamespaceMarker { } }
namespace NCDF { internal static class NamespaceMarker { } }
namespace PR.MapManagement { internal static class NamespaceMarker { } }
namespace Prime31 { internal static class NamespaceMarker { } }
namespace PuzzleCafe.Util { internal static class NamespaceMarker { } }
namespace QuadaTro { internal static class NamespaceMarker { } }
namespace Rewind { internal static class NamespaceMarker { } }
namespace SgLib { internal static class NamespaceMarker { } }
namespace TMPro { internal static class NamespaceMarker { } }
namespace Tween { }
namespace Tween.Command { internal static class NamespaceMarker { } }
namespace Utilities { internal static class NamespaceMarker { } }
namespace ZalvevoInterface.Monetization { internal static class NamespaceMarker { } }
namespace ZalvevoMatch { }
namespace ZalvevoMatch.PowerUps { internal static class NamespaceMarker { } }
namespace backend { internal static class NamespaceMarker { } }
namespace com.calnero.UI { }
namespace com.calnero.UI.Popup { internal static class NamespaceMarker { } }
namespace com.calnero.analytics.api { internal static class NamespaceMarker { } }
namespace com.calnero.core { }
namespace com.calnero.exceptions { internal static class NamespaceMarker { } }
namespace com.calnero.helpers { internal static class NamespaceMarker { } }
namespace com.calnero.managers.assetLoaderManager { internal static class NamespaceMarker { } }
namespace com.calnero.managers.contents.music { internal static class NamespaceMarker { } }
namespace com.calnero.managers.eventManager.events { internal static class NamespaceMarker { } }
namespace com.calnero.managers.inventoryManager.dataModels { internal static class NamespaceMarker { } }
namespace com.calnero.managers.playfabManager { }
namespace com.calnero.managers.playfabManager.dataModels { internal static class NamespaceMarker { } }
namespace com.calnero.managers.popupManager.concrete { internal static class NamespaceMarker { } }
namespace com.calnero.managers.puzzleManager { internal static class NamespaceMarker { } }
namespace com.calnero.managers.sceneManager { internal static class NamespaceMarker { } }
namespace com.calnero.managers.timeManager { internal static class NamespaceMarker { } }
namespace com.calnero.managers.uiManager.abstractions { internal static class NamespaceMarker { } }
namespace com.calnero.middle { internal static class NamespaceMarker { } }
namespace com.calnero.puzzlecafe.Installer { internal static class NamespaceMarker { } }
namespace com.calnero.serializer { internal static class NamespaceMarker { } }
namespace com.calnero.service { internal static class NamespaceMarker { } }
namespace com.calnero.tracer { internal static class NamespaceMarker { } }
namespace com.calnero.utils.Tween { internal static class NamespaceMarker { } }
namespace com.dravinex.core.Extension { internal static class NamespaceMarker { } }
