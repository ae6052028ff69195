/*
 * Formats a minute count as a duration label for a maximum stay. Zero minutes gives a dash, and
 * exactly one day gives a max-dash string. Otherwise the label starts with a maximum prefix and
 * lists the non-zero days, hours and minutes, separated by spaces.
 */
using Xamarin.Forms;

namespace NORROVIO.Common.Converter
{
    public class DurationStringConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }
            // The value's text is parsed as whole minutes, so a non-numeric value throws; for
            // example 90 becomes 1 hour and 30 minutes.
            var timeSpan = System.TimeSpan.FromMinutes(int.Parse(value.ToString()));

            if (timeSpan.Hours == 0 && timeSpan.Minutes == 0 && timeSpan.Days == 0)
            {
                return Strings.DashSymbol;
            }
            else if (timeSpan.Days == 1 && timeSpan.Hours == 0 && timeSpan.Minutes == 0)
            {
                return Strings.MaxDashSymbol;
            }

            // Example: 90 gives the prefix, "1", a space, "30" and the minutes suffix; 2880 gives
            // the prefix, "2" and the days suffix.
            var tempString = Strings.MaximumSpaceSymbol;

            // A count of 1 gets no suffix; days, hours and minutes each get their own.
            if (timeSpan.Days > 0)
            {
                tempString += string.Format("{0}", timeSpan.Days);
                if (timeSpan.Days != 1)
                {
                    tempString += Strings.DaysSuffix;
                }

                // A space is added only when a later unit follows, so the label never ends in a
                // space.
                if (timeSpan.Hours > 0 || timeSpan.Minutes > 0)
                {
                    tempString += Strings.SpaceString;
                }
            }
            if (timeSpan.Hours > 0)
            {
                tempString += string.Format("{0}", timeSpan.Hours);
                if (timeSpan.Hours != 1)
                {
                    tempString += Strings.HoursSuffix;
                }

                if (timeSpan.Minutes > 0)
                {
                    tempString += Strings.SpaceString;
                }
            }
            if (timeSpan.Minutes > 0)
            {
                tempString += string.Format("{0}", timeSpan.Minutes);
                if (timeSpan.Minutes != 1)
                {
                    tempString += Strings.MinutesSuffix;
                }
            }
            return tempString;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
