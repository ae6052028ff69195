using Xamarin.Forms;

namespace NORROVIO.Common.Converter
{
    /// <summary>
    /// Formats a distance in kilometres rounded to one decimal: in metres below 1.1 km, else in
    /// kilometres.
    /// </summary>
    public class DistanceToLabelTextConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value that does not parse leaves 0, which shows with the metre suffix; a null
            // value throws here.
            double.TryParse(value.ToString(), out var newVal);
            newVal = System.Math.Round(newVal, 1);

            // Rounding comes first, so 1.04 becomes 1 and shows as 1000 m, while 1.06 becomes
            // 1.1 and takes the km suffix.
            if (newVal < 1.1)
            {
                return (newVal * 1000).ToString() + Strings.MetreSuffix;
            }
            else
            {
                return newVal.ToString() + Strings.KmSuffix;
            }
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((value.GetType().IsPrimitive || value != null))
            {
                if ((bool)value)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
