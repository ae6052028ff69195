/*
 * Holds a car park record read from JSON and derives display text from it. The three description
 * properties pick a resource string by matching EquipmentType and, for some types, the flags in
 * PaymentMethod. CarParkSearchResult pairs a searched map position with the car parks found.
 * PaymentMethods supplies the QRCode, PayOnArrival and AutoPay flags. The derived properties have
 * no setters, so incoming JSON cannot override them, while serialization writes out the computed
 * text.
 */
using System.Collections.Generic;

using Newtonsoft.Json;
using Xamarin.Forms.Maps;

using NORROVIO.Utilities;

namespace NORROVIO.Models
{
    /// <summary>
    /// CarPark model class is to store CarPark locations.
    /// </summary>
    public class CarParkModel
    {
        [Newtonsoft.Json.JsonPropertyAttribute("id")]
        public string id { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("carParkHeadingID")]
        public int carParkHeadingID { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("carParkCode")]
        public string CarParkCode { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("carParkTitle")]
        public string CarParkTitle { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("preBook")]
        public string PreBook { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("amendedDate")]
        public string AmendedDate { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("addressLine1")]
        public string AddressLine1 { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("addressLine2")]
        public string AddressLine2 { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("addressLine3")]
        public string AddressLine3 { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("addressLine4")]
        public string AddressLine4 { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("addressLine5")]
        public string AddressLine5 { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("postcodePart1")]
        public string PostcodePart1 { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("postcodePart2")]
        public string PostcodePart2 { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("numberOfSpaces")]
        public int NumberOfSpaces { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("equipmentType")]
        public string EquipmentType { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("maxHeight")]
        public string MaxHeight { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("carParkType")]
        public string CarParkType { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("openHours")]
        public string OpenHours { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("openHoursText")]
        public string OpenHoursText { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("acceptsCreditCards")]
        public string AcceptsCreditCards { get; set; }

        /// <summary>
        /// Counts and yes/no style values such as this one arrive as strings, so parse them before
        /// treating them as numbers or flags.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("numberOfDisabledBays")]
        public string NumberOfDisabledBays { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("lifts")]
        public string Lifts { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("vehicleEntries")]
        public string VehicleEntries { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("vehicleExits")]
        public string VehicleExits { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("widerBays")]
        public string WiderBays { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("saferParking")]
        public string SaferParking { get; set; }

        /// <summary>
        /// Latitude and Longitude are stored as separate doubles, and nothing here checks their
        /// range.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("latitude")]
        public double Latitude { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("longitude")]
        public double Longitude { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("gateway")]
        public string Gateway { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("season")]
        public string Season { get; set; }

        /// <summary>
        /// PaymentMethods (a string) and PaymentMethod (an object) map to different JSON keys, and
        /// only the object form feeds the description getters below.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("paymentMethods")]
        public string PaymentMethods { get; set; }

        /// <summary>
        /// Must be non-null before AutoPayEnabledDesc or AutoPayDesc is read for a PayMondoTicket
        /// or NORROVIOMonthlyParking car park, because those branches dereference it. For other
        /// equipment types the &amp;&amp; short-circuits and it is never touched.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("paymentMethod")]
        public PaymentMethods PaymentMethod { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("electricalChargingPoints")]
        public string ElectricalChargingPoints { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("disabledParkingAward")]
        public string DisabledParkingAward { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("carParkItemTitle")]
        public string CarParkItemTitle { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("urlLink")]
        public string UrlLink { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("seasonTicketPrice")]
        public string SeasonTicketPrice { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("parkpass")]
        public string Parkpass { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("TariffDetails")]
        public string TariffDetails { get; set; }

        /// <summary>
        /// Distance is a plain double with no unit fixed here, and it stays 0 when the key is
        /// absent.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("distance")]
        public double Distance { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("mobilePaymentServiceId")]
        public string MobilePaymentServiceId { get; set; }

        /// <summary>
        /// Stays false when the key is missing from the JSON.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("canExtend")]
        public bool CanExtend { get; set; }

        /// <summary>
        /// Gets or sets Equipment Description
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("equipmentDesc")]
        public string EquipmentDesc
        {
            // Chooses text by exact EquipmentType match. == is ordinal and case-sensitive, so a
            // value that differs only in letter case falls to the last branch.
            get
            {
                if (EquipmentType == EquipmentTypes.NORROVIOMonthlyParking)
                {
                    return Strings.MonthlyParkingEquipmentDesc;
                }
                else if (EquipmentType == EquipmentTypes.PayMondoTicket)
                {
                    return Strings.ClipperEquipmentDesc;
                }
                else if (EquipmentType == EquipmentTypes.NORROVIONcursions)
                {
                    // Gives the same text as the fallback, so NORROVIONcursions and unknown types
                    // show alike.
                    return Strings.NANoteMessage;
                }
                else
                {
                    return Strings.NANoteMessage;
                }
            }
        }

        /// <summary>
        /// Gets or sets AutoPayEnabledDesc
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("autoPayEnabledDesc")]
        public string AutoPayEnabledDesc
        {
            // Branches are tried in order and the first match wins. Example: PayMondoTicket with
            // PayOnArrival true and AutoPay false fails the first test (PayOnArrival is set), the
            // second (AutoPay is unset) and the third (wrong type), so it returns LBL_NoAction.
            get
            {
                if ((EquipmentType == EquipmentTypes.PayMondoTicket) && (!PaymentMethod.PayOnArrival))
                {
                    return Strings.EnablePayOnArrival;
                }
                else if ((EquipmentType == EquipmentTypes.PayMondoTicket) && (PaymentMethod.PayOnArrival) && (PaymentMethod.AutoPay))
                {
                    // Reached only for PayMondoTicket with both PayOnArrival and AutoPay set.
                    return Strings.EnableAutoPay;
                }
                else if ((EquipmentType == EquipmentTypes.NORROVIOMonthlyParking) && (PaymentMethod.AutoPay))
                {
                    // Monthly parking needs only AutoPay here, and PayOnArrival is not consulted
                    // for this type.
                    return Strings.EnableAutoPay;
                }
                else
                {
                    return Strings.LBL_NoAction;
                }
            }
        }

        /// <summary>
        /// Gets or sets AutoPayDesc
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("autoPayDesc")]
        public string AutoPayDesc
        {
            // For PayMondoTicket the first two branches cover both PayOnArrival values, so that
            // type never reaches the fallback and AutoPay is ignored for it. Example: PayOnArrival
            // true with AutoPay false still returns Strings.AutoPay.
            get
            {
                if ((EquipmentType == EquipmentTypes.PayMondoTicket) && (!PaymentMethod.PayOnArrival))
                {
                    return Strings.PayOnArrival;
                }
                else if ((EquipmentType == EquipmentTypes.PayMondoTicket) && (PaymentMethod.PayOnArrival))
                {
                    return Strings.AutoPay;
                }
                else if ((EquipmentType == EquipmentTypes.NORROVIOMonthlyParking) && (PaymentMethod.AutoPay))
                {
                    // Monthly parking without AutoPay falls through to NANoteMessage.
                    return Strings.AutoPay;
                }
                else
                {
                    return Strings.NANoteMessage;
                }
            }
        }
    }

    /// <summary>
    /// Groups the map position the search started from with the car parks found for it.
    /// </summary>
    public class CarParkSearchResult
    {
        public Position SearchLocation { get; set; }
        /// <summary>
        /// Starts as an empty list, so callers can add or enumerate without a null check unless it
        /// is replaced with null.
        /// </summary>
        public List<CarParkModel> CarParkLocations { get; set; } = new List<CarParkModel>();
    }

    /// <summary>
    /// Payment flags for one car park. Each bool stays false when its key is missing from the JSON.
    /// </summary>
    public class PaymentMethods
    {
        /// <summary>
        /// Gets or sets QRCode
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("qrCode")]
        public bool QRCode { get; set; }

        /// <summary>
        /// Gets or sets PayOnArrival
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("payOnArrival")]
        public bool PayOnArrival { get; set; }

        /// <summary>
        /// Gets or sets AutoPay
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("autoPay")]
        public bool AutoPay { get; set; }
    }
}
