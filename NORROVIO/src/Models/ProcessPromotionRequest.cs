/*
 * Carries customer promotions to apply against a charge amount for processing.
 */
using System.Collections.Generic;
namespace NORROVIO.Models
{
    public class ProcessPromotionRequest
    {
        public List<CustomerPromotion> CustomerPromotions { get; set; }

        public decimal ChargeAmount { get; set; }
    }
}
