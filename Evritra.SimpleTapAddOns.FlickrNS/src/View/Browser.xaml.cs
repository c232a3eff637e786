using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Evritra.SimpleTapAddOns.FlickrNS.ViewModel;

namespace Evritra.SimpleTapAddOns.FlickrNS.View
{
    /// <summary>
    /// Shows the address a LoginViewModel or BrowseViewModel holds in BrowserURL, and tells the
    /// sign-in screen each page it reaches.
    /// </summary>
    public partial class Browser : UserControl
    {
        public Browser()
        {
            InitializeComponent();
            DataContextChanged += Browser_DataContextChanged;
        }

        private void Browser_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            INotifyPropertyChanged old = e.OldValue as INotifyPropertyChanged;
            if (old != null) old.PropertyChanged -= ViewModel_PropertyChanged;
            INotifyPropertyChanged current = e.NewValue as INotifyPropertyChanged;
            if (current != null) current.PropertyChanged += ViewModel_PropertyChanged;
            Show();
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "BrowserURL") Show();
        }

        private void Show()
        {
            if (DataContext == null) return;
            string address = (string)DataContext.GetType().GetProperty("BrowserURL").GetValue(DataContext, null);
            if (!string.IsNullOrEmpty(address)) browser.Source = new Uri(address);
        }

        private void browser_Navigated(object sender, NavigationEventArgs e)
        {
            LoginViewModel login = DataContext as LoginViewModel;
            if (login != null) login.BrowserNavigated(e.Uri);
        }
    }
}
