/*
 * Acts as the add-on entry point for the host through IAddOnInit and IPluggableTile. Initialize
 * keeps the host and publishes its string table in the static TileInfoCollection, which the static
 * RetrieveCultureInfo reads for any caller, including AutoCompleteTextBox when it builds its
 * request address. A lookup made before Initialize logs the failure and returns an empty string.
 * ShowUI builds a Wikipedia_UI bound to this instance, and HideUI or a handled close stores
 * Wikipedia_UI.comboboxSelectedValue in the current user's registry.
 */
using Evritra.SimpleTap.AddOns;
using Evritra.TELREVEX.Core.Logging;
using System;
using System.Collections.Specialized;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;

namespace Evritra.SimpleTapAddOns.Wikipedia
{
    public class Wikipedia_Impl : IPluggableTile, IAddOnInit
    {
        public event ClosingUIEventHandler ClosingUI;

        private ClosingUIEventArgs args = new ClosingUIEventArgs();
        private IAddOnHost m_host;
        public static StringDictionary TileInfoCollection;

        #region IAddOnInit Members

        public bool Initialize(IAddOnHost host, StringDictionary stringTable)
        {
            try
            {
                m_host = host;
                // The new dictionary is replaced at once by the host's table, so the static field
                // refers to the table passed in, and a later Initialize call overwrites it for all
                // instances.
                TileInfoCollection = new StringDictionary();
                TileInfoCollection = stringTable;

                m_host.MainWindowShown += new EventHandler(OnMainWindowShown);
                m_host.MainWindowHidden += new EventHandler(OnMainWindowHidden);
            }
            catch (Exception e)
            {
                CLog.writeException(Constants.unhandledExceptionString, Constants.initializeMethod, e);
            }
            // Reports success even when setup threw and was logged.
            return true;
        }

        /// <summary>
        /// Removing new delegate instances detaches the ones added in Initialize, since delegates
        /// compare equal by target and method.
        /// </summary>
        public void Uninitialize()
        {
            if (m_host != null)
            {
                m_host.MainWindowShown -= new EventHandler(OnMainWindowShown);
                m_host.MainWindowHidden -= new EventHandler(OnMainWindowHidden);
            }
        }

        #endregion

        #region IPluggableTitle

        public bool IsApplicable
        {
            get { return true; }
        }

        #region UI content

        public object TileContent
        {
            get { return null; }
        }



        /// <summary>
        /// Generates UI Content to be displayed
        /// </summary>
        /// <returns>UI content object</returns>
        public Control ShowUI(System.Windows.Rect containerRect, System.Windows.Rect tileRect)
        {
            // Stays null if construction throws, so the host receives null after the exception is
            // logged.
            Wikipedia_UI wikipedia_UI = null;
            try
            {
                wikipedia_UI = new Wikipedia_UI(this);  //wikipedia_UI object created
            }
            catch (Exception e)
            {
                CLog.writeException(Constants.unhandledExceptionString, Constants.showUIMethod, e);
            }
            return wikipedia_UI;
        }

        public Container UIContainer
        {
            get { return Container.Desktop; }
        }

        public Position UIPosition
        {
            get { return Position.Left; }
        }

        public Brush UIFill
        {
            get { return null; }
        }

        public Brush UIStroke
        {
            get { return null; }
        }

        public double UIStrokeThickness
        {
            get { return double.NaN; }
        }

        public void AdjustUI(System.Windows.Rect tileRect, System.Windows.Rect tileUIRect)
        {
        }

        #endregion

        /// <summary>
        /// Hide UI and save the setting
        /// </summary>
        public void HideUI()
        {
            // Persists the current setting each time the UI is hidden.
            SaveSetting();
        }

        private void OnMainWindowShown(object sender, EventArgs args)
        {
        }

        private void OnMainWindowHidden(object sender, EventArgs args)
        {
        }

        /// <summary>
        /// The setting is saved only when a ClosingUI subscriber exists, and only after that
        /// subscriber has been notified.
        /// </summary>
        public void OnClosingUI(ClosingUIEventArgs args)
        {
            if (ClosingUI != null)
            {
                ClosingUI(this, args);
                SaveSetting();
            }
        }

        #endregion

        /// <summary>
        /// Event for MouseUp on the Close Menu to close the Add-on.
        /// </summary>
        private void OnMouseUpClose(object sender, MouseButtonEventArgs e)
        {
            // Reuses the single args instance, so every ClosingUI handler sees the flag set here.
            args.CloseMainWindow = false;
            this.OnClosingUI(args);
        }



        /// <summary>
        /// Method that retrieves a value from the tile's string table
        /// </summary>
        public static string RetrieveCultureInfo(string nodeName)
        {
            // Returns an empty string for an empty table or a missing key, matched
            // case-insensitively. Before Initialize the table is null; the resulting exception is
            // caught and logged, giving the same empty result.
            string retrieveData = string.Empty;
            try
            {
                if (TileInfoCollection.Count > 0)
                {
                    if (TileInfoCollection.ContainsKey(nodeName))
                    {
                        retrieveData = TileInfoCollection[nodeName].ToString();
                    }
                }
            }
            catch (Exception e)
            {
                CLog.writeException(Constants.noCultureInfo, Constants.retrieveCultureInfoMethod, e);
            }
            return retrieveData;
        }

        private void SaveSetting()
        {
            // Reads a static member of Wikipedia_UI, so the value saved is whatever was last
            // stored there.
            string l_autoCompleteTextBoxSuggestionCount = Wikipedia_UI.comboboxSelectedValue.ToString();
            string subKey = @"Software\Evritra\SimpleTap\Add-ons\Evritra\Wikipedia\Settings\";
            // Opens the settings key for writing and creates it when absent, then stores the value
            // as a string under the name "setting" and closes the key.
            RegistryKey key = Registry.CurrentUser.OpenSubKey(subKey, true);

            if (key == null)
                key = Registry.CurrentUser.CreateSubKey(subKey);

            key.SetValue("setting", l_autoCompleteTextBoxSuggestionCount);
            key.Close();
        }
    } // End of class
} // End of namespace
