/*
 * Chooses a symbol string for a bool flag, with the string parameter naming which flag it is:
 * session type, rate, bus type, disability, DNPR, payment type or marginal parking mode. A false
 * value gives the transparent variant of that flag's symbol. For the session type, rate and bus
 * type flags, a true value also gives the transparent variant when App.IsGuestUser is set; the
 * other flags ignore the guest state. Null input or an unknown parameter returns null.
 */
using Xamarin.Forms;

namespace NORROVIO.Common.Converter
{
    public class BooltoEnableParkingSessionTypeConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // The cast assumes a non-null value is a bool. The parameter is cast to string and
            // compared ignoring case, so a null parameter matches no branch and yields null.
            var valu = (bool)value;
            var parVal = (string)parameter;

            if (string.Compare(parVal, "ParkingSessionType", true) == 0)
            {
                if (!valu)
                {
                    return Strings.SwissSymbolTransparent;
                }

                // Guest users get the transparent symbol even when the flag is true.
                if (!App.IsGuestUser)
                {
                    return Strings.SwissSymbol;
                }
                else
                {
                    return Strings.SwissSymbolTransparent;
                }
            }
            else if (string.Compare(parVal, "ParkingSessionRate", true) == 0)
            {
                if (!valu)
                {
                    return Strings.HalfHoursDarkSymbolTransparent;
                }

                if (!App.IsGuestUser)
                {
                    return Strings.HalfHoursDarkSymbol;
                }
                else
                {
                    return Strings.HalfHoursDarkSymbolTransparent;
                }
            }
            else if (string.Compare(parVal, "BusParkingSessionType", true) == 0)
            {
                if (!valu)
                {
                    return Strings.BusSymbolTransparent;
                }

                if (!App.IsGuestUser)
                {
                    return Strings.BusSymbol;
                }
                else
                {
                    return Strings.BusSymbolTransparent;
                }
            }
            else if (string.Compare(parVal, "DisabilityMode", true) == 0)
            {
                // Here the guest state is not checked, so a guest with the flag set gets the full
                // disability symbol.
                if (!valu)
                {
                    return Strings.DisabilityDarkSymbolTransparent;
                }

                return Strings.DisabilityDarkSymbol;
            }
            else if (string.Compare(parVal, "DNPRMode", true) == 0)
            {
                if (!valu)
                {
                    return Strings.AutoDarkSymbolTransparent;
                }

                return Strings.AutoDarkSymbolTransparent;
            }
            else if (string.Compare(parVal, "ParkingSessionPaymentType", true) == 0)
            {
                // The payment type and marginal mode branches depend only on the value.
                if (!valu)
                {
                    return Strings.ParkingCreditSymbolTransparent;
                }
                else
                {
                    return Strings.ParkingCreditSymbol;
                }
            }
            else if (string.Compare(parVal, "ABPMarginalParkingModeKey", true) == 0)
            {
                if (!valu)
                {
                    return Strings.TimeIconTransparent;
                }
                else
                {
                    return Strings.TimeIcon;
                }
            }

            return null;
        }



        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
