/*
 * Derives one property of the session detail screen from a BarrierSessionModel, with the parameter
 * naming the property: the extend button's text, whether the session can be extended, whether it
 * can be cancelled, and the extend button's foreground color. Status and transaction type are
 * compared ignoring case against fixed strings. A null session gets fixed defaults: null text,
 * false for both checks and the SelectedTab color.
 */
using Xamarin.Forms;

namespace NORROVIO.Common.Converter
{
    using NORROVIO.Common;
    using NORROVIO.Models;

    public class SessionDetailToButtonTextConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var parVal = (string)parameter;
            if (object.Equals(value, null))
            {
                if (string.Compare(parVal, "extendButtonColor", true) == 0)
                {
                    return null;
                }

                if (string.Compare(parVal, "canExtendSession", true) == 0)
                {
                    return false;
                }

                if (string.Compare(parVal, "canCancelSession", true) == 0)
                {
                    return false;
                }

                if (string.Compare(parVal, "extendForgroundColor", true) == 0)
                {
                    return Application.Current.Resources["SelectedTab"];
                }
            }

            // A non-null value must be a BarrierSessionModel, or the cast throws.
            var selectedInProgressSession = (BarrierSessionModel)value;
            if (string.Compare(parVal, "extendButtonColor", true) == 0)
            {
                // Running sessions, InProgress or OVERDUE, show ExtendableSession for transaction
                // type "E", ExtendSession for "S", and empty text otherwise.
                if (string.Compare(selectedInProgressSession.Status, "InProgress", true) == 0 || string.Compare(selectedInProgressSession.Status, "OVERDUE", true) == 0)
                {
                    if (string.Compare(selectedInProgressSession.TransactionType, "E", true) == 0)
                    {
                        return Strings.ExtendableSession;
                    }
                    else if (string.Compare(selectedInProgressSession.TransactionType, "S", true) == 0)
                    {
                        return Strings.ExtendSession;
                    }

                    return string.Empty;
                }
                else if (string.Compare(selectedInProgressSession.Status, "Complete", true) == 0 || string.Compare(selectedInProgressSession.Status, "COMPLETED", true) == 0)
                {
                    if (string.Compare(selectedInProgressSession.TransactionType, "S", true) == 0)
                    {
                        return Strings.ExtendSession;
                    }

                    return string.Empty;
                }

                return string.Empty;
            }
            else if (string.Compare(parVal, "canExtendSession", true) == 0)
            {
                // Overdue sessions cannot be extended. Completed ones can, unless the payment type
                // is the free mode key or the transaction type is "E". Every other status,
                // InProgress included, returns true.
                if (string.Compare(selectedInProgressSession.Status, "Overdue", true) == 0)
                {
                    return false;
                }
                else if (string.Compare(selectedInProgressSession.Status, "Complete", true) == 0 || string.Compare(selectedInProgressSession.Status, "COMPLETED", true) == 0)
                {
                    if (selectedInProgressSession.PaymentType == Strings.FreeRPGModeKey)
                    {
                        return false;
                    }

                    // For example, a COMPLETED session with type "S" and any other payment type
                    // gives true, while the same session with type "E" gives false.
                    return string.Compare(selectedInProgressSession.TransactionType, "E", true) == 0 ? false : true;
                }
                else
                {
                    return true;
                }
            }
            else if (string.Compare(parVal, "canCancelSession", true) == 0)
            {
                if (string.Compare(selectedInProgressSession.Status, "InProgress", true) == 0 || string.Compare(selectedInProgressSession.Status, "OVERDUE", true) == 0)
                {
                    // Only a running session of transaction type "S" can be cancelled.
                    return string.Compare(selectedInProgressSession.TransactionType, "S", true) == 0;
                }
                else
                {
                    return false;
                }
            }
            else if (string.Compare(parVal, "extendForgroundColor", true) == 0)
            {
                // Completed sessions, and ones whose CanExtend and IsExtendable are both true, get
                // SelectedTab; the rest get NotSelectedTab.
                if (string.Compare(selectedInProgressSession.Status, "Complete", true) == 0 || string.Compare(selectedInProgressSession.Status, "COMPLETED", true) == 0)
                {
                    return Application.Current.Resources["SelectedTab"];
                }
                else if (selectedInProgressSession.CanExtend && selectedInProgressSession.IsExtendable)
                {
                    return Application.Current.Resources["SelectedTab"];
                }
                else
                {
                    return Application.Current.Resources["NotSelectedTab"];
                }
            }

            // Unknown parameters give null.
            return null;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return string.Empty;
        }
    }
}
