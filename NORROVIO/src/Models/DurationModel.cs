using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Xamarin.Forms;

namespace NORROVIO.Models
{
    /// <summary>
    /// Holds one selectable parking duration with its rates, discounts and applied promotions. Only
    /// ShowBorder raises PropertyChanged, so a bound view sees changes to that property alone.
    /// </summary>
    public class DurationModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the Duration
        /// </summary>
        public int Duration { get; set; }

        /// <summary>
        /// Gets or sets the Days
        /// </summary>
        public int Days { get; set; }

        /// <summary>
        /// Gets or sets the Hours
        /// </summary>
        public int Hours { get; set; }


        /// <summary>
        /// Gets or sets the Minutes
        /// </summary>
        public int Minutes { get; set; }

        /// <summary>
        /// Gets or sets the Display Rate
        /// </summary>
        public decimal DisplayRate { get; set; }

        /// <summary>
        /// Gets or sets the Rate
        /// </summary>
        public decimal Rate { get; set; }

        /// <summary>
        /// Gets or sets the DiscountedRate
        /// </summary>
        public decimal DiscountedRate { get; set; }

        /// <summary>
        /// Gets or sets the Total Discount Amount
        /// </summary>
        public decimal TotalDiscountAmount { get; set; }

        /// <summary>
        /// Gets or sets the flag to Saver Applied
        /// </summary>
        public bool SaverApplied { get; set; }

        /// <summary>
        /// Gets or sets the flag to identify Tariff Disabled
        /// </summary>
        public bool TariffDisabled { get; set; }

        /// <summary>
        /// Gets or sets the TariffRate
        /// </summary>
        public string TariffRate { get; set; }

        /// <summary>
        /// Gets or sets the Promotions Applied
        /// </summary>
        public List<CustomerPromotion> PromotionsApplied { get; set; }

        /// <summary>
        /// Gets or sets the Start Time
        /// </summary>
        public string StartTime { get; set; }

        /// <summary>
        /// Gets or sets the End Time
        /// </summary>
        public string EndTime { get; set; }

        /// <summary>
        /// Backing field for ShowBorder. It starts false, so no step unit shows a border until one
        /// is set.
        /// </summary>
        private bool showBorder;
        /// <summary>
        /// Gets or set the show border of step units
        /// </summary>
        public bool ShowBorder
        {
            set
            {
                // The equality check keeps PropertyChanged from firing when the value is
                // unchanged, so repeated sets cause no redundant UI refresh.
                if (showBorder != value)
                {
                    showBorder = value;
                    OnPropertyChanged();
                }

            }
            get
            {
                return showBorder;
            }
        }

        /// <summary>
        /// This is a public event implemented to notify when a user changed from model.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This private method is to update the property value from model.
        /// </summary>
        /// <param name="name"></param>
        private void OnPropertyChanged([CallerMemberName] string name = "")
        {
            // The null-conditional call makes raising the event a no-op when no view has
            // subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
