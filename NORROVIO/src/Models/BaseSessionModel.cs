/*
 * Flat record of one parking transaction: identifiers, car park details, amount, status, vehicle
 * registration and timing.
 */
namespace NORROVIO.Models
{
    public class BaseSessionModel
    {
        public string TransactionId { get; set; }

        public string ParkingSessionId { get; set; }

        public bool CanExtend { get; set; }

        public string TransactionType { get; set; }

        public string Description { get; set; }

        public double Amount { get; set; }

        public string Status { get; set; }

        public string CarParkCode { get; set; }

        public string CarParkName { get; set; }

        public string CarParkType { get; set; }

        public string PaymentType { get; set; }

        public string Postcode { get; set; }

        /// <summary>
        /// Start, end and TimeLeft are strings, like every field except Amount and CanExtend, so
        /// parsing them falls to the reader.
        /// </summary>
        public string TransactionDateTime { get; set; }

        public string TransactionEndDateTime { get; set; }

        public string TimeLeft { get; set; }

        public string VRN { get; set; }
    }
}
