using System;
using System.Windows;
using System.Windows.Controls;
using Evritra.SimpleTap.AddOns;
using Evritra.TELREVEX.Core.Logging;
using Microsoft.Win32;

namespace Evritra.SimpleTapAddOns.WikipediaNS
{
    /// <summary>
    /// The add-on's panel: a search box with suggestions as you type, the Wikipedia language, and
    /// a search button that opens the article full screen.
    /// </summary>
    public partial class Wikipedia_UI : UserControl
    {
        /// <summary>
        /// The chosen language code: Wikipedia_Impl saves it, FullScreenWindow reads it.
        /// </summary>
        public static object comboboxSelectedValue;

        private Wikipedia_Impl m_wikipediaImpl;

        public Wikipedia_UI(Wikipedia_Impl wikipediaImpl)
        {
            InitializeComponent();
            m_wikipediaImpl = wikipediaImpl;
            lblSearchTerm.Text = Wikipedia_Impl.RetrieveCultureInfo(Constants.StrSearchTerm);
            lblLanguageSelection.Text = Wikipedia_Impl.RetrieveCultureInfo(Constants.StrLanguageSelection);
            btnSearch.Content = Wikipedia_Impl.RetrieveCultureInfo(Constants.StrSearch);
            autoCompleteTextBox.TargetControl = txtSearch;
            GetLanguages();
        }

        /// <summary>
        /// The languages are the string table's comma-separated CountryCode list; the one saved
        /// last time is chosen again, else English, else the first.
        /// </summary>
        private void GetLanguages()
        {
            foreach (string code in Wikipedia_Impl.RetrieveCultureInfo(Constants.StrCountryCode).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                cmbLanguage.Items.Add(code.Trim());

            string saved = null;
            using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(Constants.Xpath))
            {
                if (regKey != null)
                    saved = regKey.GetValue(Constants.StrSetting) as string;
            }
            cmbLanguage.SelectedItem = saved ?? Constants.Enus;
            if (cmbLanguage.SelectedIndex < 0)
                cmbLanguage.SelectedIndex = 0;
        }

        private void CmbLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboboxSelectedValue = cmbLanguage.SelectedValue;
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Search();
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }

        /// <summary>
        /// Opens Wikipedia's search for the typed term in the chosen language, which goes straight
        /// to the article when one has that title. With no reply from there, the window shows the
        /// string table's NetConnectionMsg instead. The panel then closes.
        /// </summary>
        private void Search()
        {
            string url = Constants.StrNavigateUriPart1 + comboboxSelectedValue + Constants.StrNavigateUriPart2
                + Constants.StrNavigateUriPart3 + Uri.EscapeDataString(txtSearch.Text) + Constants.StrNavigateUriPart4;

            FullScreenWindow fullScreenWindow = new FullScreenWindow();
            fullScreenWindow.Owner = Window.GetWindow(this);
            if (new WikipediaWebRequest(url, Constants.StrGet).GetResponse().Length > 0)
                fullScreenWindow.newWebBrowser.Navigate(new Uri(url));
            else
                fullScreenWindow.newWebBrowser.NavigateToString(Constants.StrHtmlInnerTextFirst + Wikipedia_Impl.RetrieveCultureInfo(Constants.StrNetConnectionMessage) + Constants.StrHtmlInnerTextSecond);
            fullScreenWindow.Show();

            m_wikipediaImpl.OnClosingUI(new ClosingUIEventArgs());
        }
    }
}
