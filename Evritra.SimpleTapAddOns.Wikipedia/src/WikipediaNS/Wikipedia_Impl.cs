/*
 * Plugs the Wikipedia tile into the SimpleTap host. It registers with the host, hands out a
 * Wikipedia_UI as the tile's control, and stores a setting in the current user's registry when the
 * UI is hidden or closed. Initialize must run first, since it fills the static TileInfoCollection
 * that RetrieveCultureInfo reads. Other classes here depend on that lookup, such as the
 * auto-complete box when it builds its search address. The saved value comes from a static member
 * of Wikipedia_UI. Failures in the host-facing methods are caught and logged rather than passed
 * on.
 */
using System;
using System.Collections.Specialized;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using Evritra.SimpleTap.AddOns;
using Evritra.TELREVEX.Core.Logging;
using Microsoft.Win32;

namespace Evritra.SimpleTapAddOns.WikipediaNS
{
    public class Wikipedia_Impl : IPluggableTile, IAddOnInit
    {
        IAddOnHost m_host;
        /// <summary>
        /// One args object is reused for every close raised by OnMouseUpClose.
        /// </summary>
        ClosingUIEventArgs args = new ClosingUIEventArgs();
        /// <summary>
        /// Static, so the last Initialize call across all instances sets the table seen by
        /// RetrieveCultureInfo.
        /// </summary>
        public static StringDictionary TileInfoCollection;

        #region Event

        public event ClosingUIEventHandler ClosingUI;

        #endregion

        #region IAddOnInit interface

        public bool Initialize(IAddOnHost host, StringDictionary stringTable)
        {
            try
            {
                this.m_host = host;

                TileInfoCollection = new StringDictionary();
                // The field now refers to the host's stringTable object itself, not a copy.
                TileInfoCollection = stringTable;

                this.m_host.MainWindowShown += OnMainWindowShown;
                this.m_host.MainWindowHidden += OnMainWindowHidden;
            }            
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
            // Reports success in every case, including when a step above threw and was logged.
            return true;
        }

        public void Uninitialize()
        {
            try
            {
                if (this.m_host != null)
                {
                    this.m_host.MainWindowShown -= OnMainWindowShown;
                    this.m_host.MainWindowHidden -= OnMainWindowHidden;
                }
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }

        #endregion

        #region IPluggableTile interface

        public bool IsApplicable { get { return true; } } // Always available

        public object TileContent { get { return null; } } //No Tile content : it is drawn by this add-in itself in ShowUI method

        /// <summary>
        ///  Show Tile UI component when needed
        /// </summary>      
        /// <param name="containerRect">Parent container size</param>
        /// <param name="tileRect">Current Tile Size</param>
        public Control ShowUI(Rect containerRect, Rect tileRect)
        {
            Wikipedia_UI wikipediaUI = null;
            try
            {
                // If construction throws, the exception is logged and null is returned to the
                // host.
                wikipediaUI = new Wikipedia_UI(this);
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
            return wikipediaUI;
        }

        //Assign Container type
        public Container UIContainer { get { return Container.Canvas; } }

        //Assign position way
        public Position UIPosition { get { return Position.Custom; } }

        //Assign background fill type
        public Brush UIFill { get { return null; } }

        //Assign stroke type
        public Brush UIStroke { get { return null; } }

        //Assign thickness
        public double UIStrokeThickness { get { return Double.NaN; } }

        public void AdjustUI(Rect tileRect, Rect tileUIRect)
        {
            
        }

        /// <summary>
        /// Hide the tile UI and save the setting in the registry
        /// </summary>
        public void HideUI()
        {
            try
            {
                SaveSetting();
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }
        #endregion

        #region Private methods

        private void OnMainWindowShown(object sender, EventArgs args)
        {
            
        }

        private void OnMainWindowHidden(object sender, EventArgs args)
        {
           
        }

        //Invoke when trigger close event on UI
        public void OnClosingUI(ClosingUIEventArgs args)
        {
            try
            {
                // The setting is saved only when at least one handler is subscribed; with none,
                // nothing happens.
                if (ClosingUI != null)
                {
                    ClosingUI(this, args);
                    SaveSetting();
                }
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }

        private void OnMouseUpClose(object sender, MouseButtonEventArgs e)
        {
            args.CloseMainWindow = false;
            OnClosingUI(args);
        }

        //Get a localized string from the add-on's string table
        public static string RetrieveCultureInfo(string nodeName)
        {
            string tileString = string.Empty;
            try
            {
                // A null table, before Initialize has run, throws here; the catch logs it and the
                // empty string is returned, just as for a missing key.
                if (TileInfoCollection.Count > 0)
                {
                    if (TileInfoCollection.ContainsKey(nodeName))
                        tileString = TileInfoCollection[nodeName].ToString();
                }
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
            // Callers get an empty string, never null, when no entry is found; a missing
            // SearchUrlPart1 leaves only the other part in the auto-complete address.
            return tileString;
        }



        private void SaveSetting()
        {
            // This is read before the try, so a failure here goes to the caller; HideUI and
            // OnClosingUI both wrap this call in their own try.
            string setting = Wikipedia_UI.comboboxSelectedValue.ToString();
            
            RegistryKey regKey = null;
            try
            {
                // The key is opened writable so SetValue below is allowed, and created when
                // missing.
                regKey = Registry.CurrentUser.OpenSubKey(@"Software\Evritra\SimpleTap\Add-ons\Evritra\Wikipedia\Settings\", true);
                if (regKey == null)
                {
                    regKey = Registry.CurrentUser.CreateSubKey(@"Software\Evritra\SimpleTap\Add-ons\Evritra\Wikipedia\Settings\");
                }
                // Stores the value as a string under the name "setting", replacing any earlier
                // one.
                regKey.SetValue("setting", setting);                
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
            finally
            {
                // The key is closed in finally so its handle is released even when SetValue
                // throws.
                if (regKey != null)
                    regKey.Close();
            }
        }

        #endregion
    }
}
