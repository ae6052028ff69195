/*
 * Maps a payment state string to one of two symbol strings for binding: a yellow symbol for a
 * completed state, a grey one otherwise, and null for null or empty input.
 */
using Xamarin.Forms;

namespace NORROVIO.Common.Converter
{
    public class AvailablePaymentStatetoImageConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var sTaken = (string)value;
            if (string.IsNullOrEmpty(sTaken))
            {
                return null;
            }

            // Both spellings match ignoring case, so "complete" and "COMPLETED" both give the
            // yellow symbol.
            if (string.Compare(sTaken, "Complete", true) == 0 || string.Compare(sTaken, "COMPLETED", true) == 0)
            {
                return Strings.YellowVipSymbol;
            }

            return Strings.GreyVipSymbol;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
