/*
 * Names a customer and the saver to remove from that customer.
 */
namespace NORROVIO.Models
{
    public class RemoveSaverRequest
    {
        public string CustomerId { get; set; }
        public string SaverId { get; set; }
    }
}
