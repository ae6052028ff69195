/*
 * Decides whether a session detail element is visible, from a BarrierSessionModel and a parameter
 * naming the element. Null input hides every element. Otherwise an element is shown unless one of
 * the rules below hides it, checked in order, with status and parameter compared ignoring case.
 */
using Xamarin.Forms;

namespace NORROVIO.Common.Converter
{
    using NORROVIO.Models;

    public class ShowHideDetailConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var parVal = (string)parameter;
            if (object.Equals(value, null))
            {
                return false;
            }
            var sessionCompletionData = (BarrierSessionModel)value;
            // An InProgress session hides the extend message, the no-pay button message and the
            // balance due label.
            if (string.Compare(sessionCompletionData.Status, "InProgress", true) == 0)
            {
                if (string.Compare(parVal, "statusCompletedWithExtendMessage", true) == 0)
                {
                    return false;
                }
                else if (string.Compare(parVal, "showNoPayButtonMessage", true) == 0)
                {
                    return false;
                }
                else if (string.Compare(parVal, "showBalanceDueLabel", true) == 0)
                {
                    return false;
                }
            }

            // An OVERDUE session hides the no-pay button message and the balance due label but,
            // unlike InProgress, still shows the extend message.
            if (string.Compare(sessionCompletionData.Status, "OVERDUE", true) == 0)
            {
                if (string.Compare(parVal, "showNoPayButtonMessage", true) == 0)
                {
                    return false;
                }

                if (string.Compare(parVal, "showBalanceDueLabel", true) == 0)
                {
                    return false;
                }
            }

            // The information tile is hidden whenever the session has no discount, whatever its
            // status.
            if (string.Compare(parVal, "showBlueInformationTile", true) == 0 && sessionCompletionData.TotalDiscountAmount == 0)
            {
                return false;
            }

            if (string.Compare(sessionCompletionData.Status, "COMPLETED", true) == 0 && string.Compare(parVal, "showBalanceDueLabel", true) == 0)
            {
                return false;
            }

            return true;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return string.Empty;
        }
    }
}
