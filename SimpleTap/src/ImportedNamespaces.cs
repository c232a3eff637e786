// Namespaces the files import but use no type from (older names of this program's parts and of the
// device APIs). They are declared here, empty, so that the imports resolve.
// Evritra.TELREVEX.Core.File and Evritra.SimpleTapResources.File are declared only in this
// assembly: in SimpleTapResources a File namespace would hide System.IO.File.

namespace AddOns { }
namespace AddonInfo { }
namespace WBM { }
namespace Evritra.Systems { }
namespace Evritra.Api.CoreAudio { }
namespace Evritra.Api.KeyboardLight { }
namespace Evritra.SimpleTap.CloudSyncTile { }
namespace Evritra.SimpleTap.Common { }
namespace Evritra.SimpleTap.Controls.Interfaces { }
namespace Evritra.SimpleTap.Indicators { }
namespace Evritra.SimpleTap.Ipc { }
namespace Evritra.SimpleTap.NotifyIcon { }
namespace Evritra.SimpleTap.PresentationMode { }
namespace Evritra.SimpleTap.Prototypes { }
namespace Evritra.SimpleTap.Resources { }
namespace Evritra.SimpleTap.SafelyRemove { }
namespace Evritra.SimpleTap.TileActions { }
namespace Evritra.SimpleTap.UI.QuickApp { }
namespace Evritra.SimpleTap.Watchers { }
namespace Evritra.SimpleTapResources.File { }
namespace Evritra.SimpleTapTile { }
namespace Evritra.TELREVEX.Core.File { }
namespace Evritra.TELREVEX.Brightness { }
namespace Evritra.TELREVEX.DisplayBrightness { }
namespace Evritra.TELREVEX.Keyboard { }
namespace Evritra.TELREVEX.Lock { }
namespace Evritra.TELREVEX.Sws.CoreAudioApi { }
namespace Evritra.TELREVEX.Sws.DisplayBrightnessApi { }
namespace Evritra.TELREVEX.Sws.KeyboardLightApi { }
namespace Evritra.TELREVEX.Sws.Lock { }
namespace Evritra.TELREVEX.Sws.TouchScreenApi { }
namespace Evritra.TELREVEX.Sws.WirelessApi { }
namespace Evritra.TELREVEX.System.Info { }
namespace Evritra.TELREVEX.TouchScreen { }
namespace Evritra.TELREVEX.Volume { }
namespace Evritra.TELREVEX.Wireless { }
