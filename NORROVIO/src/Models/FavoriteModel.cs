namespace NORROVIO.Models
{
    /// <summary>
    /// Links a favourite by car park code to an optional full CarParkModel, which may be null.
    /// </summary>
    public class FavoriteModel
    {
        /// <summary>
        /// Gets or sets the CarPark Code
        /// </summary>
        public string CarParkCode { get; set; }

        /// <summary>
        /// Gets or sets the CarPark instance
        /// </summary>
        public CarParkModel CarPark { get; set; }
    }
}
