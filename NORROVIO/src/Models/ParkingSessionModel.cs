using NORROVIO.Utilities;

namespace NORROVIO.Models
{
    /// <summary>
    /// ParkingSessionModel model class is to hold the parking session data for Barrier or Mobile parking vertical..
    /// </summary>
    public class ParkingSessionModel : BaseSessionModel
    {
        /// <summary>
        /// Gets or sets the flag to identify if a CarPark is favourite or not.
        /// </summary>
        public bool IsFavourite { get; set; }

        /// <summary>
        /// Gets or sets the flag to show session detail or not.
        /// </summary>
        public bool IsShowSessionDetail { get; set; }

        public string ExpiresIn { get; set; }

        /// <summary>
        /// Gets or sets the toggle text to show-hide session detail.
        /// </summary>
        public string ToggleSessionDetailText { get; set; } = Strings.DetailsButtonText;
    }
}
