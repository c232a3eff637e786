namespace DalriVik.SimpleTapAddOns.Model
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Web browser utility.
    /// </summary>
    public static class WebBrowserUtility
    {
        /// <summary>
        /// Defines the BindableSource
        /// </summary>
        public static readonly DependencyProperty BindableSourceProperty =
                                                                        DependencyProperty.RegisterAttached(
                                                                        "BindableSource",
                                                                        typeof(string),
                                                                        typeof(WebBrowserUtility),
                                                                        new UIPropertyMetadata(
                                                                            null,
                                                                            BindableSourcePropertyChanged));

        /// <summary>
        /// The obj
        /// </summary>
        /// <param name="obj">The obj<see cref="DependencyObject"/></param>
        /// <returns>The <see cref="string"/></returns>
        public static string GetBindableSource(DependencyObject obj)
        {
            return (string)obj.GetValue(BindableSourceProperty);
        }

        /// <summary>
        /// The obj
        /// </summary>
        /// <param name="obj">The obj<see cref="DependencyObject"/></param>
        /// <param name="value">The value<see cref="string"/></param>
        public static void SetBindableSource(DependencyObject obj, string value)
        {
            obj.SetValue(BindableSourceProperty, value);
        }

        /// <summary>
        /// The BindableSourcePropertyChanged
        /// </summary>
        /// <param name="o">The o<see cref="DependencyObject"/></param>
        /// <param name="e">The e<see cref="DependencyPropertyChangedEventArgs"/></param>
        public static void BindableSourcePropertyChanged(
            DependencyObject o,
            DependencyPropertyChangedEventArgs e)
        {
            // The attached property can be set on any element, but only a WebBrowser reacts. On
            // other objects the value is stored and has no further effect.
            var browser = o as WebBrowser;

            if (browser != null)
            {
                var resource = e.NewValue as string;
                // A null value clears Source. Any other string must be an absolute URI with its
                // scheme, because a relative or malformed string makes the Uri constructor throw
                // UriFormatException.
                browser.Source = resource != null ? new Uri(resource) : null;
            }
        }
    }
}
