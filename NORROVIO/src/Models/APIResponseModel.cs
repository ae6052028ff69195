/*
 * Reply envelopes for Newtonsoft.Json: APIResponseModel holds flat message strings, and
 * APIV2ResponseModel holds a ResponseCode whose type the caller chooses.
 */
using System.Collections.Generic;

namespace NORROVIO.Models
{
    public class APIResponseModel
    {
        [Newtonsoft.Json.JsonProperty("message")]
        public string Message { get; set; }

        [Newtonsoft.Json.JsonProperty("errorMessage")]
        public string ErrorMessage { get; set; }

        [Newtonsoft.Json.JsonProperty("displayMessage")]
        public string DisplayMessage { get; set; }

        [Newtonsoft.Json.JsonProperty("statusMessage")]
        public string StatusMessage { get; set; }

        /// <summary>
        /// No JsonProperty here, so the JSON key is RequestStatus itself.
        /// </summary>
        public string RequestStatus { get; set; }
    }

    /// <summary>
    /// ResponseCodes is a type parameter; object-typed Messages and Data deserialize as JToken
    /// values or primitives.
    /// </summary>
    public class APIV2ResponseModel<ResponseCodes>
    {
        [Newtonsoft.Json.JsonProperty("messages")]
        public List<object> Messages { get; set; }
        public ResponseCodes ResponseCode { get; set; }
        public object Data { get; set; }

    }
}
