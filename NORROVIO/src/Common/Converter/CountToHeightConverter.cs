using Xamarin.Forms;

namespace NORROVIO.Common.Converter
{
    public class CountToHeightConverter : IValueConverter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CountToHeightConverter"/> class.
        /// </summary>
        public CountToHeightConverter()
        {
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <returns>The convert.</returns>
        /// <param name="value">Value.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Default row height when no parameter is given.
            var itemHeight = 35.0;
            if (parameter != null)
            {
                // A parameter that does not parse sets the height to 0, not the 35 default.
                double.TryParse(parameter.ToString(), out itemHeight);
            }

            // The height grows with the row count, e.g. 4 items at 35 gives 140; an empty list
            // gives 0.
            if (value is System.Collections.IList collection)
            {
                return collection.Count * itemHeight;
            }

            // Values that are not a list, including null, give one row's height.
            return itemHeight;
        }

        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <returns>The back.</returns>
        /// <param name="value">Value.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
