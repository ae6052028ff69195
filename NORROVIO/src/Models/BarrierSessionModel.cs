using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using NORROVIO.Utilities;

namespace NORROVIO.Models
{
    /// <summary>
    /// BarrierSessionModel model class is to hold the parking session data for Barrier carpark vertical.
    /// </summary>
    public class BarrierSessionModel : BaseSessionModel, INotifyPropertyChanged
    {
        private bool isFavourite;

        /// <summary>
        /// Gets or sets the flag to identify if a CarPark is favourite or not.
        /// </summary>
        public bool IsFavourite
        {
            get
            {
                return isFavourite;
            }
            set
            {
                isFavourite = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the flag to show session detail or not.
        /// </summary>
        public bool IsShowSessionDetail { get; set; }

        /// <summary>
        /// These amounts are double, while PDSessionModel uses decimal for the same kinds of money.
        /// </summary>
        public double InitialAmount { get; set; }

        public double TotalDiscountAmount { get; set; }

        public string ExpiresIn { get; set; }

        public bool FailedPaymentAlerts { get; set; }

        /// <summary>
        /// Gets or sets the CarPark Title.
        /// </summary>
        public string CarParkTitle { get { return string.Format("{0}  {1}", CarParkName, Postcode); } }

        /// <summary>
        /// Gets or sets the flag to identify if a Service Type or CarPark Type is Multi-story, Multi-surface or On-street.
        /// </summary>
        public string CarParkType
        {
            get
            {
                // Matching is case-insensitive. This reads CarPark.EquipmentType directly, so
                // CarPark must be set before the getter runs.
                if (string.Compare(CarPark.EquipmentType, EquipmentTypes.PayMondoTicket, true) == 0)
                {
                    return CarParkTypes.OnstreetParking;
                }
                if (string.Compare(CarPark.EquipmentType, EquipmentTypes.NORROVIONcursions, true) == 0)
                {
                    return CarParkTypes.Multisurfaceparking;
                }
                if (string.Compare(CarPark.EquipmentType, EquipmentTypes.NORROVIOMonthlyParking, true) == 0)
                {
                    return Constants.MONTHLYPARKING;
                }
                // Any other equipment type maps to an empty string.
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the formatted text of TransactionDateTime
        /// </summary>
        public string FormatedEntryDateTime { get { return TransactionDateTime.ToFormattedDateTime(); } }

        /// <summary>
        /// Gets or sets the formatted text of TransactionEndDateTime
        /// </summary>
        public string FormatedExitDateTime { get { return TransactionEndDateTime.ToFormattedDateTime(); } }

        /// <summary>
        /// Gets or sets the formatted text for Duration
        /// </summary>
        public string FormatedDuration { get { return TransactionDateTime.ToFormattedDuration(TransactionEndDateTime); } }

        /// <summary>
        /// Gets or sets the formatted text for showing the time left value
        /// </summary>
        public string FormatedTimeLeft { get { return TimeLeft.ToFormattedTimeLeft(); } }

        /// <summary>
        /// Set directly, not derived from TransactionEndDateTime.
        /// </summary>
        public DateTime SessionEndDateTime { get; set; }

        /// <summary>
        /// Gets or sets the toggle text to show-hide session detail.
        /// </summary>
        public string ToggleSessionDetailText { get; set; } = Strings.DetailsButtonText;

        /// <summary>
        /// Gets or sets the CarPark instance
        /// </summary>
        public CarParkModel CarPark { get; set; }

        /// <summary>
        /// Gets or sets the flag to identify if a session is extendable or not.
        /// </summary>
        public bool IsExtendable
        {
            get
            {
                return isExtendable;
            }
            set
            {
                isExtendable = value;
                RaisePropertyChanged();
            }
        }

        private bool isExtendable = true;

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This public method raises the event to notify that the property was changed.
        /// </summary>
        /// <param name="name">Property name.</param>
        public void RaisePropertyChanged([CallerMemberName]string name = "")
        {
            // Public so that code outside the class can force a refresh of the computed
            // properties, which raise nothing on their own.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
