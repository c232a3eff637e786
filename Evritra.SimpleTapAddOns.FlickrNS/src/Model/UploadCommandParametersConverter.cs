/*
 * Packs eight values from a multi-binding into an UploadCommandParameters object, working in one
 * direction only.
 */
using System;
using System.Windows.Data;

namespace Evritra.SimpleTapAddOns.FlickrNS.Model
{
    public class UploadCommandParametersConverter:IMultiValueConverter
     {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Positions are fixed: 0 title, 1 description, 2 image path, 3 to 5 the public,
                // friend and family bools, 6 tags, 7 class name. Fewer values, a null entry or a
                // non-bool at 3 to 5 throws, is logged, and yields null.
                var UploadParameters = new UploadCommandParameters
                {
                    Title = values[0].ToString(),
                    Description = values[1].ToString(),
                    Image = values[2].ToString(),
                    Is_Public = (bool)values[3],
                    Is_Friend = (bool)values[4],
                    Is_Family = (bool)values[5],
                    Tags = values[6].ToString(),
                    ClassName=values[7].ToString()
                };
                return UploadParameters;
            }
            catch (Exception ex)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException(ex.Message, "Convert", ex);
                return null;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Writing back from the target to the sources is not supported.
            throw new NotImplementedException();
        }
    }
}
