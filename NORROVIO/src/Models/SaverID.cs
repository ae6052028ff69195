/*
 * Describes a saver: several id strings, name, code, description, discount value and type as text,
 * a numeric status, an entitlement end, and the car parks it covers.
 */
using System;
using System.Collections.Generic;

namespace NORROVIO.Models
{
    public class SaverID
    {
        public string Id { get; set; }

        public string CustomerSaverID { get; set; }

        public string SaverId { get; set; }

        public string Name { get; set; }

        public string Code { get; set; }

        public string Description { get; set; }

        public string DiscountValue { get; set; }

        public int Status { get; set; }

        public string DiscountType { get; set; }

        public DateTime EntitlementEndDate { get; set; }

        /// <summary>
        /// Stays null when the source data has no car park list.
        /// </summary>
        public List<CarParkPromotions> Carparks { get; set; }
    }
}
