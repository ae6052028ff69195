using System.Collections.Generic;

namespace NORROVIO.Models
{
    /// <summary>
    /// The sign-up payload. marketingAllowed is a string, not a bool, and CustomParameters may be
    /// null.
    /// </summary>
    public class RegistrationModel
    {
        /// <summary>
        /// Gets or sets the CompanyId
        /// </summary>
        public string CompanyId { get; set; }

        /// <summary>
        /// Gets or sets the CompanyCustomerId
        /// </summary>
        public string CompanyCustomerId { get; set; }

        /// <summary>
        /// Gets or sets the Email
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Gets or sets ClientUserId
        /// </summary>
        public string ClientUserId { get; set; }

        /// <summary>
        /// Gets or sets the Password
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets the FirstName
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// Gets or sets the LastName
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// Gets or sets the MobileNumber
        /// </summary>
        public string MobileNumber { get; set; }

        /// <summary>
        /// Gets or sets the VechileNo1
        /// </summary>
        public string VechileNo1 { get; set; }

        /// <summary>
        /// Gets or sets the SaverCode
        /// </summary>
        public string SaverCode { get; set; }

        /// <summary>
        /// Gets or sets the ActivationCode
        /// </summary>
        public string ActivationCode { get; set; }

        /// <summary>
        /// Gets or sets the MarketingAllowed
        /// </summary>
        public string marketingAllowed { get; set; }

        /// <summary>
        /// Gets or sets the CustomParameters
        /// </summary>
        public Dictionary<string, string> CustomParameters { get; set; }
    }

    /// <summary>
    /// Holds the registration result. StartDateTime and EndDateTime become DateTime.MinValue when
    /// missing.
    /// </summary>
    public class RegistrationResponse
    {
        [Newtonsoft.Json.JsonPropertyAttribute("companyId")]
        public string CompanyId { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("companyCustomerId")]
        public string CompanyCustomerId { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("customerId")]
        public string CustomerId { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("recognitionCarrierId")]
        public string RecognitionCarrierId { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("recognitionCarrierType")]
        public string RecognitionCarrierType { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("startDateTime")]
        public System.DateTime StartDateTime { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("endDateTime")]
        public System.DateTime EndDateTime { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("state")]
        public string State { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("statusMessage")]
        public string StatusMessage { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("displayMessage")]
        public string DisplayMessage { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("requestStatus")]
        public string RequestStatus { get; set; }
    }
}
