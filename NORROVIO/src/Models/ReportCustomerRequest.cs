/*
 * Asks for a customer's transactions of one type, capped at a maximum count.
 */
namespace NORROVIO.Models
{
    public class ReportCustomerRequest
    {
        public string CustomerId { get; set; }

        public string TransactionType { get; set; }
        public int SearchResultMaxCount { get; set; }
    }
}
