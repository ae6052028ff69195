namespace NORROVIO.Models
{
    /// <summary>
    /// FeaturesModel model class is to bind the features list
    /// </summary>
    public class FeaturesModel
    {
        /// <summary>
        /// Gets or sets the Feature.
        /// </summary>
        public string Feature { get; set; }

        /// <summary>
        /// Gets or sets the Value true or false.
        /// </summary>
        public string Value { get; set; }


        /// <summary>
        /// Gets or sets the orderby.
        /// </summary>
        public int orderby { get; set; }
    }
}
