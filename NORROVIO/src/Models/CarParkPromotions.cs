/*
 * Wraps a promotion list; each promotion holds only the start and end of the customer's calculated
 * saver entitlement.
 */
using System;
using System.Collections.Generic;

namespace NORROVIO.Models
{
    public class CarParkPromotions
    {
        public List<CarParkPromotionsPromotion> Promotions { get; set; }
    }

    public class CarParkPromotionsPromotion
    {
        public DateTime SaverCalculatedCustomerEntitlementStartDate { get; set; }
        public DateTime SaverCalculatedCustomerEntitlementEndDate { get; set; }
    }
}
