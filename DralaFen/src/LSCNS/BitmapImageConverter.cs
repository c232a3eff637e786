using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Evritra.SimpleTapAddOns.LSCNS
{
    /// <summary>
    /// Gives the add-on's image named by the parameter, from its own Images folder.
    /// </summary>
    public class BitmapImageConverter : IValueConverter
    {
        private const string ImagePath = "pack://application:,,,/DralaFen;component/Images/";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new BitmapImage(new Uri(ImagePath + parameter));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
