/*
 * Maps an equipment type string to an icon text, with the parameter choosing the icon family:
 * disability or electric vehicle. "LANDSCAPE-50" gives the lower variant, "LANDSCAPE-25" the small
 * variant, and any other type a blank variant of that family, all compared ignoring case. Null or
 * empty input, or any other parameter, returns null.
 */
using Xamarin.Forms;

namespace NORROVIO.Common.Converter
{
    public class EquipmentTypeToIconTextConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var sTaken = (string)value;
            if (string.IsNullOrEmpty(sTaken))
            {
                return null;
            }

            var parVal = (string)parameter;
            if (string.Compare(parVal, "DisabilitySymbol", true) == 0)
            {
                // The checks are nested negations: not 50 and not 25 gives the blank text, not 50
                // but 25 gives the small text, and 50 gives the lower text.
                if (string.Compare(sTaken, "LANDSCAPE-50", true) != 0)
                {
                    if (string.Compare(sTaken, "LANDSCAPE-25", true) != 0)
                    {
                        return Strings.BlankNone;
                    }
                    else
                    {
                        return Strings.DisabilitySmall;
                    }
                }
                else
                {
                    return Strings.DisabilityLower;
                }
            }
            else if (string.Compare(parVal, "ElectricVehicleSymbol", true) == 0)
            {
                if (string.Compare(sTaken, "LANDSCAPE-50", true) != 0)
                {
                    if (string.Compare(sTaken, "LANDSCAPE-25", true) != 0)
                    {
                        return Strings.BlankNoneElectricVehicle;
                    }
                    else
                    {
                        return Strings.ElectricVehicleSmall;
                    }
                }
                else
                {
                    return Strings.ElectricVehicleLower;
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
