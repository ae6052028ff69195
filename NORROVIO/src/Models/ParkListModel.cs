/*
 * Flat list-row record for a parking location: type, address, numeric codes, distance and
 * equipment type.
 */
namespace NORROVIO.Models
{
    public class ParkListModel
    {
        public string ParkingType { get; set; }
        public string ParkingAddress { get; set; }
        public int LocationCode { get; set; }
        public int MobilePaymentServiceId { get; set; }
        public double ParkingDistance { get; set; }
        public string EquipmentType { get; set; }
    }
}
