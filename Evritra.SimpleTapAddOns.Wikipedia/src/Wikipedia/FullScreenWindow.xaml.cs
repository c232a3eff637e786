/*
 * Hosts a WPF WebBrowser in a window with back, forward, refresh and close buttons, and keeps link
 * clicks inside that same browser. The constructor localizes the tooltips through
 * Wikipedia_Impl.RetrieveCultureInfo, dims the arrow images and closes the window on Escape. Each
 * navigation first sets Silent on the ActiveX browser that the WPF control wraps, to hide script
 * error dialogs, and then shows a wait cursor. Once a page loads, a click handler on its HTML
 * document sends anchor clicks through Navigate. Most handlers catch their own exceptions and pass
 * them to CLog.writeException with a label naming the handler, so failures are logged instead of
 * reaching WPF.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Controls.Primitives;
using mshtml;
using System.Reflection;
using System.Runtime.InteropServices;
using Evritra.SimpleTap.AddOns;

namespace Evritra.SimpleTapAddOns.Wikipedia
{
    /// <summary>
    /// Interaction logic for FullScreenWindow.xaml
    /// </summary>
    public partial class FullScreenWindow : Window
    {
        private Wikipedia_Impl WikipediaTile = null;
        ClosingUIEventArgs objArgs = new ClosingUIEventArgs();
        Wikipedia_Impl wikiImpl = new Wikipedia_Impl();

        public FullScreenWindow(Wikipedia_Impl WikipediaTileSample)
        {
            InitializeComponent();
            WikipediaTile = WikipediaTileSample;
            // Both arrow images start at 0.1 opacity, the same dimmed value ShowingButtonStatus
            // uses when a direction is unavailable, since a new browser has no history yet.
            imgBack.Opacity = 0.1;
            imgForward.Opacity = 0.1;
            btnBack.ToolTip = Wikipedia_Impl.RetrieveCultureInfo("BackButton");
            btnForward.ToolTip = Wikipedia_Impl.RetrieveCultureInfo("NextButton");
            btnRefresh.ToolTip = Wikipedia_Impl.RetrieveCultureInfo("RefreshButton");
            btnclose.ToolTip = Wikipedia_Impl.RetrieveCultureInfo("Close");
            // PreviewKeyDown tunnels down from the window before the focused element's own key
            // handlers run; marking Escape handled stops it from going any further once the window
            // is closing.
            this.PreviewKeyDown += delegate(object sender, System.Windows.Input.KeyEventArgs e)
            {
                if (e.Key == System.Windows.Input.Key.Escape)
                {
                    this.Close();
                    e.Handled = true;
                }
            };
 
        }

        private void btnclose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch(Exception Ex)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException(Ex.Message, "btnclose_Click Event", Ex, 0, null, null);
            }
        }
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The button itself is not disabled here: with no back history only the image is
                // dimmed and the click does nothing. With history, a disabled button is re-enabled
                // and brightened before going back.
                if (newWebBrowser.CanGoBack)
                {
                    if (btnBack.IsEnabled == false)
                    {
                        btnBack.IsEnabled = true;
                        imgBack.Opacity = 1;
                    }
                    newWebBrowser.GoBack();

                }
                else
                {
                    imgBack.Opacity = 0.1;
                }
                
            }
            catch (Exception ex)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException(ex.Message, "btnBack_Click Event", ex, 0, null, null);
            }
        }
        private void btnForward_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Mirrors btnBack_Click, using the forward history and imgForward.
                if (newWebBrowser.CanGoForward)
                {
                    if (btnForward.IsEnabled == false)
                    {
                        btnForward.IsEnabled = true;
                        imgForward.Opacity = 1;
                    }
                    newWebBrowser.GoForward();
                }
                else
                {
                    imgForward.Opacity = 0.1;
                }

                
            }
            catch (Exception ex)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException(ex.Message, "btnForward_Click Event", ex, 0, null, null);
            }
        }
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                newWebBrowser.Refresh();
            }
            catch (Exception ex)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException(ex.Message, "btnRefresh_Click Event", ex, 0, null, null);
            }
        }

        /// <summary>
        /// Every new-window request is marked as processed without opening anything, and the URL,
        /// flags, target, headers and post data are ignored.
        /// </summary>
        private void wbEvents_NewWindow(string URL, int Flags, string TargetFrameName, ref object PostData, string Headers, ref bool Processed)
        {
            Processed = true;
        }

        private void newWebBrowser_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            try
            {
                // Silencing is repeated on each navigation because HideScriptErrors returns
                // without any change while the ActiveX object is not yet available.
                HideScriptErrors(newWebBrowser, true);
                Mouse.SetCursor(Cursors.Wait);

            }
            catch (Exception ex)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException(ex.Message, "newWebBrowser_Navigating", ex, 0, null, null);
            }
            
        }
       

        #region webbrowser support
        private void HideScriptErrors(WebBrowser wb, bool Hide)
        {
            //Suppress the script errors by getting the underlying ActiveX object that the WebBrowser control is a wrapper for.
            try
            {
                // _axIWebBrowser2 is a non-public field of the WPF WebBrowser, so it can only be
                // read by reflection. If the field is missing or still null, the method returns
                // quietly and script errors keep their default behaviour.
                FieldInfo fiComWebBrowser = typeof(WebBrowser).GetField("_axIWebBrowser2", BindingFlags.Instance | BindingFlags.NonPublic);

                if (fiComWebBrowser == null)
                    return;

                object objComWebBrowser = fiComWebBrowser.GetValue(wb);

                if (objComWebBrowser == null)
                    return;

                //Call the Silent property with the desired value.
                objComWebBrowser.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, objComWebBrowser, new object[] { Hide });
            }
            catch (Exception ex)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException(ex.Message, "HideScriptErrors", ex, 0, null, null);
            }
        }
        #endregion

        #region  BrowserNavigations
        /// <summary>
        /// Syncs both arrow buttons with the browser history. A direction that CanGoBack or
        /// CanGoForward allows is enabled at full opacity; otherwise it is disabled and dimmed to
        /// 0.1.
        /// </summary>
        private void ShowingButtonStatus()
        {
            try
            {
                if (newWebBrowser.CanGoBack)
                {
                    btnBack.IsEnabled = true;
                    imgBack.Opacity = 1;
                }
                else
                {
                    btnBack.IsEnabled = false;
                    imgBack.Opacity = 0.1;
                }
                if (newWebBrowser.CanGoForward)
                {
                    btnForward.IsEnabled = true;
                    imgForward.Opacity = 1;
                }
                else
                {
                    btnForward.IsEnabled = false;
                    imgForward.Opacity = 0.1;
                }

            }
            catch (Exception ex)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException(ex.Message, "ShowingButtonPositions", ex, 0, null, null);
            }
        }
        #endregion
        #region LinkclickHandling

        /// <summary>
        /// We cannot just 'implement' a regular DLL interface in .Net - it has to be imported as a COM object
        /// </summary>
        [ComImport(),
            Guid("6d5140c1-7436-11ce-8034-00aa006009fa"),
            InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IServiceProvider
        {
            /// <summary>
            /// Marshalling as IUnknown hands back the service as an untyped COM object, which must
            /// be cast to the interface named by riid.
            /// </summary>
            [return: MarshalAs(UnmanagedType.IUnknown)]
            object QueryService(ref Guid guidService, ref Guid riid);

        }
        static readonly Guid SID_SWebBrowserApp = new Guid("0002DF05-0000-0000-C000-000000000046");

        private void newWebBrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            try
            {
                // Document is typed as object, so the as-cast yields null when the content is not
                // an mshtml HTML document, and then no click handler is attached.
                var g = this.newWebBrowser.Document as mshtml.HTMLDocument;
                Console.WriteLine(g);
                if (g != null)
                {
                    // Each LoadCompleted hooks the newly loaded document, so every page gets its
                    // own handler, and assigning onclick replaces any earlier one on that
                    // document.
                    g.onclick = new HTMLDocumentEvents2_onclickEventHandler((arg) =>
                    {
                        
                        // srcElement is the innermost element clicked. A click on a child of a
                        // link, such as an image inside it, fails this cast and falls through to
                        // the final return.
                        mshtml.HTMLAnchorElement anchor = arg.srcElement as mshtml.HTMLAnchorElement;
                        if (anchor != null )
                        {
                            
                            // Only the en branch uses the decoded string. For example, %20 in the
                            // href becomes a space before the Uri is built.
                            string url = HttpUtility.UrlDecode(anchor.href);

                            // Forcing target to _self keeps the link from asking for a new window
                            // or a named frame.
                            anchor.target = "_self";
                            
                            if (url != null)
                            {
                                // With "en" the decoded URL is wrapped in a Uri; any other
                                // combobox value navigates with the href exactly as the document
                                // holds it.
                                if (Wikipedia_UI.comboboxSelectedValue.ToString() == "en")
                                {
                                    newWebBrowser.Navigate(new Uri(url));
                                }
                                else
                                {
                                    newWebBrowser.Navigate(anchor.href);   
                                }
                                
                                // Returning false after Navigate cancels the default link
                                // action, keeping the article in this window instead of opening a
                                // new one.
                                return false;
                            }
                          }
                        
                        // Clicks on anything that is not an anchor also return false, so the
                        // document's default click action is cancelled for them as well.
                        return false;

                    
                    });
                }
            }
            catch (Exception ex)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException(ex.Message, "newWebBrowser_LoadCompleted", ex, 0, null, null);
            }
  }
        #endregion
    }
}
