namespace NORROVIO.Models
{
    /// <summary>
    /// Holds the card number and expiry date as plain strings with no format enforced.
    /// </summary>
    public class PaymentMethodModel
    {
        /// <summary>
        /// Gets or sets the Credit Card Number.
        /// </summary>
        public string CardNumber { get; set; }

        /// <summary>
        /// Gets or sets the Expire Date.
        /// </summary>
        public string ExpireDate { get; set; }
    }
}
