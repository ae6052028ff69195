/*
 * Picks a color resource from the application's resource dictionary, using a bool and a string
 * parameter that names the element, either "background" or "NotSelectedGreyTextColor". True and
 * false each map those two parameters to different resources. Any other parameter falls through to
 * NotSelectedTab.
 */
using System;

using Xamarin.Forms;

namespace NORROVIO.Common.Converter
{
    public class BoolToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-bool or null value counts as false and takes the else branch.
            if (value is bool && (bool)value)
            {
                if (parameter != null && parameter.ToString() == "background")
                {
                    return Application.Current.Resources["NotSelectedTab"];
                }

                if (parameter != null && parameter.ToString() == "NotSelectedGreyTextColor")
                {
                    return Application.Current.Resources["IconsGrey"];
                }
            }
            else
            {
                if (parameter != null && parameter.ToString() == "background")
                {
                    return Application.Current.Resources["TabContainerBackGroundColor"];
                }

                if (parameter != null && parameter.ToString() == "NotSelectedGreyTextColor")
                {
                    return Application.Current.Resources["TabContainerBackGroundColor"];
                }
            }

            return Application.Current.Resources["NotSelectedTab"];
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
