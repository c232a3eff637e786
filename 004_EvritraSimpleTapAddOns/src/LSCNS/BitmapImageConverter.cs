using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Evritra.SimpleTapAddOns.LSCNS
{
    /// <summary>
    /// Gives the image named by the parameter from the folder the value names, or from the
    /// add-on's own Images folder when the value is not a folder path.
    /// </summary>
    public class BitmapImageConverter : IValueConverter
    {
        private const string ImagePath = "pack://application:,,,/DralaFen;component/Images/";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new BitmapImage(new Uri((value as string ?? ImagePath) + parameter, UriKind.RelativeOrAbsolute));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
