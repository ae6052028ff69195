/*
 * Extends the map pin with car-park, equipment and payment details, a selection flag and a
 * distance, so that each pin carries the data for its location; all of these are plain
 * auto-properties with no logic.
 */
using NORROVIO.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace NORROVIO.Controls
{
    public class MapPinControl : Pin
    {
        public string CarParkType { get; set; }
        public string EquipmentType { get; set; }

        public PaymentMethods PaymentMethods { get; set; }
        
        public string EquipmentDesc { get; set; }

        public string AutoPayEnabledDesc { get; set; }

        public string CarParkCode { get; set; }

        public string MobilePaymentLocationId { get; set; }

        public bool Selected { get; set; }

        public double Distance { get; set; }
    }
}
