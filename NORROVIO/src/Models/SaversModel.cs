/*
 * Display record for a customer's saver. Both the expiry state and the shown expiry date come from
 * SaverCustomerEntitlementEndDate, not from EntitlementEndDate.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using NORROVIO.Models;
using System.Globalization;

namespace NORROVIO.Models
{
    public class SaversModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string SaverId { get; set; }

        public string SaverName { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Compares with the current UTC time, so the end date should be in UTC. An end equal to
        /// now already counts as expired, and the result changes as time passes without any
        /// notification.
        /// </summary>
        public bool SaverExpired { get { if (SaverCustomerEntitlementEndDate <= DateTime.UtcNow) { return true; } else { return false; } } }

        public DateTime EntitlementEndDate { get; set; }

        public DateTime SaverCustomerEntitlementStartDate { get; set; }

        public DateTime SaverCustomerEntitlementEndDate { get; set; }

        /// <summary>
        /// Uses the invariant culture with a day/month/year pattern, so the text is the same
        /// whatever the device culture.
        /// </summary>
        public string ExpiryDateString { get { return SaverCustomerEntitlementEndDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture); } }
    }
}
