using System.Globalization;

namespace DaltaVex.Util
{
    public class SizeFormatter : ISizeFormatter
    {
        private static readonly string[] Units = { "bytes", "KB", "MB", "GB", "TB" };

        public string FormatSize(long bytes)
        {
            double size = bytes;
            int unit = 0;

            while (size >= 1024d && unit < Units.Length - 1)
            {
                size /= 1024d;
                unit++;
            }

            return string.Format(CultureInfo.CurrentCulture, "{0:0.##} {1}", size, Units[unit]);
        }
    }
}
