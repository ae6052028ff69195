/*
 * SQLite row linking a customer ID to a QR code under an auto-increment key.
 */
using SQLite;

namespace NORROVIO.Models
{
    public class CustomerQR
    {
        public CustomerQR() { }

        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public string CustomerID { get; set; }

        public string QRCode { get; set; }

    }
}
