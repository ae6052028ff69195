/*
 * Maps a selected flag to a font size: true reads the MediumTabFontSize resource, false reads
 * SmallTabFontSize, and null returns null. Both resources must be OnPlatform<double> values, and
 * GetOnPlatformValue picks the number for the running platform.
 */
using System;

using Xamarin.Forms;

namespace NORROVIO.Common.Converter
{
    public class DurationSelectedItemFontSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            // A non-null value must be a bool, or the cast throws.
            var newVal = (bool)value;

            if (newVal)
            {
                return GetOnPlatformValue((OnPlatform<double>)Application.Current.Resources["MediumTabFontSize"]);
            }
            else
            {
                return GetOnPlatformValue((OnPlatform<double>)Application.Current.Resources["SmallTabFontSize"]);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Only Android and iOS are read; on any other platform the result stays 0.
        /// </summary>
        private double GetOnPlatformValue(OnPlatform<double> resourceValue)
        {
            double tempCalculatedValue = 0;
            switch (Device.RuntimePlatform)
            {
                case "Android":
                    tempCalculatedValue = resourceValue.Android;
                    break;
                case "iOS":
                    tempCalculatedValue = resourceValue.iOS;
                    break;
            }

            return tempCalculatedValue;
        }
    }
}
