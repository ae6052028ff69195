/*
 * Calls the converters' Convert directly with the invariant culture and checks the returned
 * values, so decimal points and results don't depend on the machine's locale.
 */
using System.Collections.Generic;
using System.Globalization;
using NORROVIO.Common.Converter;
using Xunit;

namespace NORROVIO.Tests
{
    public class ConverterTests
    {
        [Fact]
        public void ListHeightIsRowsTimesRowHeight()
        {
            var converter = new CountToHeightConverter();
            var rows = new List<string> { "a", "b", "c", "d" };
            // With no parameter each of the four rows counts 35 (4 × 35 = 140); "50" replaces the
            // row height (4 × 50 = 200), text that isn't a number gives 0, and a null list still
            // gives one row's 35.
            Assert.Equal(140.0, converter.Convert(rows, typeof(double), null, CultureInfo.InvariantCulture));
            Assert.Equal(200.0, converter.Convert(rows, typeof(double), "50", CultureInfo.InvariantCulture));
            Assert.Equal(0.0, converter.Convert(rows, typeof(double), "tall", CultureInfo.InvariantCulture));
            Assert.Equal(35.0, converter.Convert(null, typeof(double), null, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void DistancesUnderOnePointOneKilometresAreShownInMetres()
        {
            var converter = new DistanceToLabelTextConverter();
            // Half a kilometre comes back in metres; 2.35 comes back in kilometres with one
            // decimal.
            Assert.Equal("500 m", converter.Convert(0.5, typeof(string), null, CultureInfo.InvariantCulture));
            Assert.Equal("2.4 km", converter.Convert(2.35, typeof(string), null, CultureInfo.InvariantCulture));
        }
    }
}
