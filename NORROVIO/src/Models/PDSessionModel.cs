using System.Collections.Generic;

namespace NORROVIO.Models
{
    /// <summary>
    /// PDSessionModel model class is to hold the parking session data
    /// </summary>
    public class PDSessionModel
    {
        /// <summary>
        /// Gets or sets the company transaction id
        /// </summary>
        public string companyTransactionId { get; set; }

        /// <summary>
        /// Gets or sets the company id
        /// </summary>
        public string companyId { get; set; }

        /// <summary>
        /// Gets or sets the customer id
        /// </summary>
        public string customerId { get; set; }

        /// <summary>
        /// Gets or sets the company customer id
        /// </summary>
        public string companyCustomerId { get; set; }

        /// <summary>
        /// Gets or sets the VRN/VRM
        /// </summary>
        public string VRM { get; set; }

        /// <summary>
        /// Gets or sets the start date time
        /// </summary>
        public string startDateTime { get; set; }

        /// <summary>
        /// Gets or sets the end date time
        /// </summary>
        public string endDateTime { get; set; }

        /// <summary>
        /// Gets or sets the location id
        /// </summary>
        public string locationId { get; set; }

        /// <summary>
        /// This identifier is a string here, while ParkListModel stores MobilePaymentServiceId as
        /// an int.
        /// </summary>
        public string MobilePaymentServiceId { get; set; }

        /// <summary>
        /// Gets or sets the quote id
        /// </summary>
        public string quoteId { get; set; }

        /// <summary>
        /// Gets or sets the charge amount
        /// </summary>
        public decimal chargeAmount { get; set; }

        /// <summary>
        /// The charge amount before any promotion is applied, kept alongside chargeAmount.
        /// </summary>
        public decimal initialChargeAmount { get; set; }

        /// <summary>
        /// The total discount taken by the entries in promotionsApplied.
        /// </summary>
        public decimal totalDiscountAmount { get; set; }

        /// <summary>
        /// May be null when no promotion has been applied.
        /// </summary>
        public List<CustomerPromotion> promotionsApplied { get; set; }

        /// <summary>
        /// Gets or sets the currency
        /// </summary>
        public string currency { get; set; }

        /// <summary>
        /// Gets or sets the email
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Gets or sets the ParentTransactionId
        /// </summary>
        public string ParentTransactionId { get; set; }

        /// <summary>
        /// Gets or sets the ParkingSessionId
        /// </summary>
        public string ParkingSessionId { get; set; }

        /// <summary>
        /// Gets or sets the guest flag for guest client
        /// </summary>
        public bool isGuest { get; set; }

    }
}
