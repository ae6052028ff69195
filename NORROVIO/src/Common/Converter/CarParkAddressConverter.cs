/*
 * Builds a one-line car park label by joining the title and both postcode parts with single
 * spaces. Anything that is not a CarParkModel, null included, gives an empty string.
 */
using System;
using System.Globalization;

using NORROVIO.Models;

using Xamarin.Forms;

namespace NORROVIO.Common.Converter
{
    public class CarParkAddressConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var carParkModel = value as CarParkModel;
            if (carParkModel != null)
            {
                return carParkModel.CarParkTitle + " " + carParkModel.PostcodePart1 + " " + carParkModel.PostcodePart2;
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Empty;
        }
    }
}
