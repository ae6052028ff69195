/*
 * Plain data classes for a tariff lookup: a request naming customer, company, car park code, start
 * and end times as strings and saver reference ids, and a response with a success flag, a message
 * and rates, each giving a period, its duration in days, hours and minutes, amounts and promotions
 * applied.
 */
using System.Collections.Generic;


namespace NORROVIO.Models
{
    public class Duration
    {
        public int days { get; set; }
        public int hours { get; set; }
        public int minutes { get; set; }
    }

    public class Rate
    {
        public string date_from { get; set; }
        public string date_to { get; set; }
        /// <summary>
        /// The full, discount and discounted amounts are stored as given; nothing here derives one
        /// from the others.
        /// </summary>
        public decimal amount { get; set; }
        public decimal totalDiscountAmount { get; set; }
        public decimal discountedAmount { get; set; }
        public Duration duration { get; set; }
        public string quoteId { get; set; }
        public string locationId { get; set; }
        public int rate_id { get; set; }
        public int rate_server_id { get; set; }
        public object rate_name { get; set; }
        public int product_id { get; set; }
        public int product_server_id { get; set; } 
        public bool tariffDisabled { get; set; }
        public bool saverApplied { get; set; }
        public string tariffRate { get; set; }
        public List<CustomerPromotion> promotionsApplied { get; set; }
    }

    public class TariffModel
    {
        public bool Success { get; set; }
        public object Message { get; set; }
        public List<Rate> rates { get; set; }
    }

    public class TariffRequestModel
    {
        public string CustomerId { get; set; }
        public string CompanyId { get; set; }
        public string Carparkcode { get; set; }
        public string StartDateTime { get; set; }
        public string EndDateTime { get; set; }
        public List<string> SaverReferenceIds { get; set; }
    }
}
