/*
 * Returns a tab color from the application resources for a selected flag, with the parameter
 * choosing the element. "ImageColor" gives SelectedTab or NotSelectedTab, and "TextColor" gives
 * SelectedTab or IconsGrey, both compared ignoring case. Null input returns null, and any other
 * parameter gives Transparent.
 */
using Xamarin.Forms;

namespace NORROVIO.Common.Converter
{
    public class BooltoSelectedTabColor : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            if (value == null)
            {
                return null;
            }

            // A non-null value must be a bool, or the cast throws.
            bool valu = (bool)value;
            if (string.Compare((string)parameter, "ImageColor", true) == 0)
            {
                return valu ? (Color)Application.Current.Resources["SelectedTab"] : (Color)Application.Current.Resources["NotSelectedTab"];
            }
            else if (string.Compare((string)parameter, "TextColor", true) == 0)
            {
                return valu ? (Color)Application.Current.Resources["SelectedTab"] : (Color)Application.Current.Resources["IconsGrey"];
            }

            return Color.Transparent;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
