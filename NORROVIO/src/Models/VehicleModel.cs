namespace NORROVIO.Models
{
    /// <summary>
    /// Holds a vehicle registration number, its default flag and a plain ShowBorder flag. This
    /// ShowBorder raises no change notification, unlike the one in DurationModel.
    /// </summary>
    public class VehicleModel
    {
        /// <summary>
        /// Gets or sets the VRN
        /// </summary>
        public string VRN { get; set; }

        /// <summary>
        /// Gets or sets the flag to identify if a  Vehicle Registration Number is set as default or not.
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// Gets or sets flag to Show Border of Step Units
        /// </summary>
        public bool ShowBorder { get; set; }
    }
}
