/*
 * Presents the file manager to the SimpleTap add-on host as a tile in the bottom-right corner with
 * a semi-transparent black fill. Initialize only reports success, and Uninitialize, HideUI and
 * AdjustUI do nothing. The real work happens in ShowUI, which configures the container until
 * configuration succeeds, resolves the service, control factory and logger, and then initializes
 * the service before building the control. The host is told to close through ClosingUI, either
 * when the service is not ready or when the built control raises CloseRequired. Any exception on
 * this path is logged if a logger exists and produces a null control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Evritra.SimpleTap.AddOns;
using DaltaVex.FileManager.Service;
using DaltaVex.FileManager.UI;
using DaltaVex.DI;
using DaltaVex.Util;
using DaltaVex.FileManager.Util;

namespace DaltaVex.SimpleTapAddons.FileManager
{
    public class FileManagerTile : IPluggableTile, IAddOnInit
    {
        private IFileManagerService fileManagerService;
        private IControlFactory controlFactory;
        private ILogger<FileManagerTile> logger;
        /// <summary>
        /// Set only after Configure finishes, so a failure part-way leaves it false and the next
        /// ShowUI call repeats the whole configuration, including DependencyLoader.Load.
        /// </summary>
        private bool configured = false;

        public FileManagerTile()
        {   
        }

        /// <summary>
        /// The flag still starts false here, so the first ShowUI still runs Configure and replaces
        /// these injected objects with ones resolved from the container.
        /// </summary>
        internal FileManagerTile(IFileManagerService fileManagerService, IControlFactory controlFactory, ILogger<FileManagerTile> logger)
        {
            this.fileManagerService = fileManagerService;
            this.controlFactory = controlFactory;
            this.logger = logger;
        }

        public event ClosingUIEventHandler ClosingUI;

        public bool IsApplicable
        {
            get
            {
                return true;
            }
        }

        public Evritra.SimpleTap.AddOns.Container UIContainer
        {
            get { return Evritra.SimpleTap.AddOns.Container.Tile; }
        }

        public Position UIPosition
        {
            get { return Position.BottomRight; }
        }

        public object TileContent
        {
            get
            {
                return null;
            }
        }

        public Brush UIFill
        {
            get
            {
                var brush = new SolidColorBrush(Colors.Black);
                // A new brush is built on every read: black at 80% opacity.
                brush.Opacity = 0.8;
                return brush;
            }
        }

        public Brush UIStroke
        {
            get
            {
                return null;
            }
        }

        public double UIStrokeThickness
        {
            get
            {
                return double.NaN;
            }
        }

        public bool Initialize(IAddOnHost host, System.Collections.Specialized.StringDictionary stringTable)
        {
            return true;
        }

        public void Uninitialize()
        {
        }

        public System.Windows.Controls.Control ShowUI(System.Windows.Rect canvasRect, System.Windows.Rect tileRect)
        {
            try
            {
                if (!configured)
                {
                    Configure();
                }

                // Any status other than ReadyForOperation is treated as failure: no control is built and
                // the host is asked to close its main window.
                if (fileManagerService.Initialize() == DaltaVex.FileManager.Service.Responses.ServiceStatus.ReadyForOperation)
                {
                    IControl addOnControl = controlFactory.NewInstance();

                    // The handler forwards the control's close request as ClosingUI with
                    // CloseMainWindow set, and it is skipped when no subscriber is attached.
                    addOnControl.CloseRequired += (sender, args) =>
                    {
                        if (ClosingUI != null)
                        {
                            ClosingUI(this, new ClosingUIEventArgs() { CloseMainWindow = true });
                        }
                    };

                    // If the factory's IControl is not a WPF Control, the as cast yields null, and
                    // the host receives the same result as a failure.
                    return addOnControl as Control;
                }
                else
                {
                    if (ClosingUI != null)
                    {
                        ClosingUI(this, new ClosingUIEventArgs() { CloseMainWindow = true });
                    }
                    return null;
                }
            }
            catch(Exception exception)
            {
                // The logger is still null when Configure throws before resolving it through the
                // default constructor, and in that case the failure goes unlogged.
                if (logger != null)
                {
                    logger.Error(() => "Failed building the tile UI.", exception);
                }
                return null;
            }
        }

        public void HideUI()
        {
        }
        
        public void AdjustUI(Rect tileRect, Rect tileUIRect)
        {
        }

        private void Configure()
        {
            DependencyLoader.Load();
            
            // Registered after every layer assembler has run and before the service is resolved
            // below.
            DaltaVex.DI.Container.Instance.RegisterType<IConfigurationProvider, FileManagerConfigurationProvider>();

            fileManagerService = DaltaVex.DI.Container.Instance.Resolve<IFileManagerService>();
            controlFactory = DaltaVex.DI.Container.Instance.Resolve<IControlFactory>();
            logger = DaltaVex.DI.Container.Instance.Resolve<ILogger<FileManagerTile>>();

            configured = true;
        }
    }
}
