/*
 * Returns a customer promotion together with a message and numeric status code.
 */
namespace NORROVIO.Models
{
    public class PromotionResponse
    {
        public CustomerPromotion customerPromotion { get; set; }

        public string message { get; set; }

        public int statusCode { get; set; }
    }
}
