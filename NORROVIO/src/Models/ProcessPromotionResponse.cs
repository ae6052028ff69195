/*
 * Result of processing a promotion: the promotion applied, the charge before and after discount, a
 * status value and a message.
 */
namespace NORROVIO.Models
{
    public class ProcessPromotionResponse
    {
        public CustomerPromotion promotionApplied { get; set; }

        public decimal originalCharge { get; set; }

        public decimal discountedCharge { get; set; }

        public ProcessPromotionStatus ProcessPromotionStatus { get; set; }

        public string message { get; set; }
    }
}
