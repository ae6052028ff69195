/*
 * One saved vehicle of a customer, mapped by Newtonsoft.Json to camelCase keys such as vrm and
 * vrmId, with flags for default use, auto-pay and border display.
 */
namespace NORROVIO.Models
{
    public class CustomerVehicle
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "vrm")]
        public string VRM { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "friendlyName")]
        public string FriendlyName { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "defaultEnabled")]
        public bool DefaultEnabled { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "autoPayEnabled")]
        public bool AutoPayEnabled { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "vehicleType")]
        public string VehicleType { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "vrmId")]
        public string VRMId { get; set; }

        /// <summary>
        /// ShowBorder carries a JSON name too, so it is serialized and read like the other fields.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "showBorder")]
        public bool ShowBorder { get; set; }

    }
}
