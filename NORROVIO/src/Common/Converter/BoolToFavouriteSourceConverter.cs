/*
 * Turns a bool into the favourite or unfavourite string from Strings; the value is cast directly,
 * so it must be a bool.
 */
namespace NORROVIO.Common.Converter
{
    using System;
    using NORROVIO.Common;
    using Xamarin.Forms;

    public class BoolToFavouriteSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((bool)value)
            {
                return Strings.Favourite;
            }
            else
            {
                return Strings.Unfavourite;
            }
        }

        /// <summary>
        /// Converting back always yields an empty string, whatever the input.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return string.Empty;
        }
    }
}
