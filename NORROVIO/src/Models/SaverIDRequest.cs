/*
 * Request pairing a saver id and activation code with a customer.
 */
namespace NORROVIO.Models
{
    public class SaverIDRequest
    {
        public string SaverId { get; set; }

        public string ActivationCode { get; set; }

        public string CustomerId { get; set; }

    }
}
