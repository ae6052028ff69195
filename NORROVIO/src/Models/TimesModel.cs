namespace NORROVIO.Models
{
    /// <summary>
    /// Holds one day's opening times as text, for example Day "Monday" with Value "8.00-18.00".
    /// </summary>
    public class TimesModel
    {
        /// <summary>
        /// Gets or sets the Day e.g. Monday, Tuesday
        /// </summary>
        public string Day { get; set; }

        /// <summary>
        /// Gets or sets the Value the Time for a Day e.g. 8.00-18.00
        /// </summary>
        public string Value { get; set; }
    }
}
