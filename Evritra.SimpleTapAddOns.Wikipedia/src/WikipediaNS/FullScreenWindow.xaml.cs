/*
 * Hosts a full-screen browser window with back, forward, refresh and close buttons, plus Escape to
 * close. Each navigation turns off the browser's script error dialogs and shows a wait cursor.
 * Each finished load syncs the history buttons with the browser's history and sets a click handler
 * on the new page, so links open in this same browser. The browser is removed from its grid and
 * disposed when the window unloads. Each handler logs its own exceptions instead of letting them
 * escape, except the unload handler.
 */
namespace Evritra.SimpleTapAddOns.WikipediaNS
{
using Evritra.SimpleTap.UI.Contracts;
using mshtml;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Evritra.TELREVEX.Core.Logging;

    /// <summary>
    /// Interaction logic for FullScreenWindow.xaml
    /// </summary>
    public partial class FullScreenWindow : Window
    {
        /// <summary>
        /// Full opacity marks a history button as usable, and 0.1 dims its icon to show it is not;
        /// the buttons and their images are changed together in pairs.
        /// </summary>
        const double opacityOne = 1.0;
        const double opacitydecimalOne = 0.1;
        public FullScreenWindow()
        {
            try
            {
                // The history icons start dimmed because a new browser has no history.
                // ShowingButtonStatus sets their real state after the first load completes.
                InitializeComponent();
                imgBack.Opacity = opacitydecimalOne;
                imgForward.Opacity = opacitydecimalOne;
                btnBack.ToolTip = Wikipedia_Impl.RetrieveCultureInfo("BackButton");
                btnForward.ToolTip = Wikipedia_Impl.RetrieveCultureInfo("NextButton");
                btnRefresh.ToolTip = Wikipedia_Impl.RetrieveCultureInfo("RefreshButton");
                btnclose.ToolTip = Wikipedia_Impl.RetrieveCultureInfo("Close");
                // PreviewKeyDown tunnels from the window down to its children, so the window sees
                // Escape first. Marking it handled stops the key from going on to them.
                this.PreviewKeyDown += (sender, e) =>
                {
                    if (e.Key == Key.Escape)
                    {
                        Close();
                        e.Handled = true;
                    }
                };
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }

        private void Btnclose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }

        #region Events
        private void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // When back is possible, the icon is brightened before going back. Otherwise only
                // the icon is dimmed, and the button keeps its enabled state until
                // ShowingButtonStatus runs on the next load.
                if (newWebBrowser.CanGoBack == true)
                {
                    if ((btnBack.IsEnabled == false))
                    {
                        btnBack.IsEnabled = true;
                        imgBack.Opacity = opacityOne;
                    }
                    // GoBack starts a new navigation, so Navigating and LoadCompleted run again
                    // and reset both history buttons.
                    newWebBrowser.GoBack();
                }
                else
                {
                    imgBack.Opacity = opacitydecimalOne;
                }
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }

        private void BtnForward_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Mirrors BtnBack_Click for forward history: the icon is brightened before going
                // forward, and dimmed alone when there is nothing ahead.
                if (newWebBrowser.CanGoForward == true)
                {
                    if ((btnForward.IsEnabled == false))
                    {
                        btnForward.IsEnabled = true;
                        imgForward.Opacity = opacityOne;
                    }
                    newWebBrowser.GoForward();
                }
                else
                {
                    imgForward.Opacity = opacitydecimalOne;
                }
            }

            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }

        private void BtnRefresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                newWebBrowser.Refresh();
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }

        }

        /// <summary>
        /// Setting Processed to true tells the browser the new-window request is already handled,
        /// so it opens no separate window.
        /// </summary>
        void WbEvents_NewWindow(string URL, int Flags, string TargetFrameName, ref object PostData, string Headers, ref bool Processed)
        {
            Processed = true;
        }

        private void NewWebBrowser_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            try
            {
                // This runs on every navigation because the underlying browser object may not
                // exist until the control first navigates; until then HideScriptErrors finds
                // nothing to set.
                this.HideScriptErrors(this.newWebBrowser, true);
                // Mouse.SetCursor is a temporary override, and WPF replaces it the next time it
                // updates the cursor.
                System.Windows.Input.Mouse.SetCursor(System.Windows.Input.Cursors.Wait);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }

        }

        #region HidingScriptErrors
        private void HideScriptErrors(WebBrowser wb, bool Hide)
        {
            try
            {
                // WebBrowser keeps its COM browser in a non-public field, so it is read by
                // reflection. If the field is missing, or still null, the method does nothing.
                FieldInfo fiComWebBrowser = typeof(WebBrowser).GetField("_axIWebBrowser2", BindingFlags.Instance | BindingFlags.NonPublic);
                if (fiComWebBrowser != null)
                {
                    object objComWebBrowser = fiComWebBrowser.GetValue(wb);
                    if (objComWebBrowser != null)
                        objComWebBrowser.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, objComWebBrowser, new object[] { Hide });
                }

            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }
        #endregion
        #region Click links in webbrowser
        /// <summary>
        /// The interface is matched to the COM IServiceProvider by its GUID. As an IUnknown-based
        /// interface, its single method must stay first in order.
        /// </summary>
        [ComImport]
        [Guid("6d5140c1-7436-11ce-8034-00aa006009fa")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IServiceProvider
        {
            [return: MarshalAs(UnmanagedType.IUnknown)]
            object QueryService(ref Guid guidService, ref Guid riid);
        }

        /// <summary>
        /// The service ID named for the browser application, in the form QueryService takes as its
        /// guidService argument.
        /// </summary>
        private static readonly Guid SID_SWebBrowserApp = new Guid("0002DF05-0000-0000-C000-000000000046");

        /// <summary>
        /// Brings the history buttons up to date and keeps clicked links in this window: each new
        /// page is a new document, so the click handler is set again on every load.
        /// </summary>
        private void NewWebBrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            try
            {
                // The history state changes with every navigation, so the buttons are refreshed
                // here before the new document is handled.
                ShowingButtonStatus();
                HTMLDocument document = newWebBrowser.Document as HTMLDocument;
                if (document != null)
                {
                    document.onclick = new HTMLDocumentEvents2_onclickEventHandler((eventObj) =>
                    {
                        // Only a click on the anchor itself is taken; a click on an image inside a
                        // link falls through to the browser.
                        HTMLAnchorElement anchor = eventObj.srcElement as HTMLAnchorElement;
                        if (anchor != null)
                        {
                            // HttpUtility.UrlDecode turns escapes back into characters:
                            // "Caf%C3%A9" becomes "Café". A null href gives null, which the check
                            // below skips.
                            string url = HttpUtility.UrlDecode(anchor.href);
                            // Setting the target makes the anchor point at the current frame
                            // instead of any window its page named.
                            anchor.target = Constants.StrSelf;
                            if (url != null)
                            {
                                // English links go to the decoded address, the other languages
                                // to the link as written.
                                if (Wikipedia_UI.comboboxSelectedValue.ToString() == Constants.Enus)
                                    newWebBrowser.Navigate(new Uri(url));
                                else
                                    newWebBrowser.Navigate(anchor.href);
                                // False cancels the link's own action, so the article stays in
                                // this window.
                                return false;
                            }
                        }
                        return false;
                    });
                }
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }

        #region Showing Events

        /// <summary>
        /// Sets each button and its icon together: enabled at full opacity when the browser can
        /// move that way, disabled and dimmed when it cannot. For example, after the first page
        /// loads, both are disabled.
        /// </summary>
        private void ShowingButtonStatus()
        {
            try
            {
                if (newWebBrowser.CanGoBack == true)
                {
                    btnBack.IsEnabled = true;
                    imgBack.Opacity = opacityOne;
                }
                else
                {
                    btnBack.IsEnabled = false;
                    imgBack.Opacity = opacitydecimalOne;
                }
                if (newWebBrowser.CanGoForward == true)
                {
                    btnForward.IsEnabled = true;
                    imgForward.Opacity = opacityOne;
                }

                else
                {
                    btnForward.IsEnabled = false;
                    imgForward.Opacity = opacitydecimalOne;
                }
            }

            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }
        #endregion
        #endregion

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {

            // The browser is taken out of the visual tree first, so the grid holds no element that
            // has been disposed. Disposing it then releases the hosted browser control. Unlike the
            // other handlers, this one has no try/catch.
            myGrid.Children.Remove(newWebBrowser);
            newWebBrowser.Dispose();
        }

        #endregion

    }
}
