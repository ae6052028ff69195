/*
 * Shape of a parking purchase result. It holds the ids of the transaction, its parent and the
 * session, the customer and vehicle, the time window, the quote and charge with currency, and
 * status texts.
 */
using System;

namespace NORROVIO.Models
{
    public class ParkingPurchaseResponseModel
    {
        public string transactionId { get; set; }
        public string parentTransactionId { get; set; }
        public string parkingSessionId { get; set; }
        public string companyTransactionId { get; set; }
        public string companyId { get; set; }
        public string customerId { get; set; }
        public string companyCustomerId { get; set; }
        public string VRM { get; set; }
        /// <summary>
        /// When this is read from data that lacks the field, it stays DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime startDateTime { get; set; }
        public DateTime endDateTime { get; set; }
        public string locationId { get; set; }
        public string quoteId { get; set; }
        public double chargeAmount { get; set; }
        public string currency { get; set; }
        public DateTime createdOn { get; set; }
        public DateTime modifiedOn { get; set; }
        public string statusMessage { get; set; }
        public string displayMessage { get; set; }
        public string requestStatus { get; set; }
    }
}
