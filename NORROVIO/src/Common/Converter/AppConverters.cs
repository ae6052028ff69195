using System;
using System.Collections;
using System.Globalization;
using NORROVIO.Models;
using NORROVIO.Utilities;
using Xamarin.Forms;

namespace NORROVIO.Common.Converter
{
    /// <summary>
    /// True for text that is not empty, e.g. to show a popup button only when it has a label.
    /// </summary>
    public class StringtoBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !string.IsNullOrEmpty(value?.ToString());

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !string.IsNullOrEmpty(value?.ToString());
    }

    public class StringtoUpperCaseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value?.ToString().ToUpper(culture);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value;
    }

    /// <summary>
    /// True when a list, or a count, has at least one item.
    /// </summary>
    public class CountToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is ICollection collection ? collection.Count > 0 : value is int count && count > 0;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class InverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool flag && flag);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool flag && flag);
    }

    /// <summary>
    /// The item of a list's tap or selection event, so a command receives the row itself.
    /// </summary>
    public class ItemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is ItemTappedEventArgs tapped ? tapped.Item : value is SelectedItemChangedEventArgs selected ? selected.SelectedItem : value;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// True for a session whose status is the failed-payment status.
    /// </summary>
    public class StatusToFailedPaymentBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            string.Equals(value?.ToString(), NavigationConstants.FailedPaymentStatus, StringComparison.OrdinalIgnoreCase);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// A tariff's name, or its duration when the tariff has no name.
    /// </summary>
    public class TariffNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Rate rate))
            {
                return value?.ToString();
            }
            return rate.rate_name?.ToString() ?? new DurationStringConverter().Convert((rate.duration.days * 24 + rate.duration.hours) * 60 + rate.duration.minutes, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
