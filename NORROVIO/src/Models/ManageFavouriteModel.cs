/*
 * Row state for a favourite car park that tracks swiping. Setting SwipeWidth raises its own change
 * notification and then derives IsSwiping from whether the width is positive, so bindings to both
 * stay in step. IsSwiped and IsSwiping raise PropertyChanged on every set, even when the value is
 * unchanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace NORROVIO.Models
{
    public class ManageFavouriteModel : INotifyPropertyChanged
    {
        public string CarParkAddress { get; set; }

        public CarParkModel CarPark { get; set; }

        private bool isSwiped = false;

        /// <summary>
        /// Stored and notified as given; nothing here ties it to SwipeWidth.
        /// </summary>
        public bool IsSwiped
        {
            set
            {
                isSwiped = value;
                OnPropertyChanged();
            }
            get
            {
                return isSwiped;
            }
        }

        private bool isSwiping = false;

        public bool IsSwiping
        {
            set
            {
                isSwiping = value;
                OnPropertyChanged();
            }
            get
            {
                return isSwiping;
            }
        }

        private double swipeWidth;
        public double SwipeWidth
        {
            get { return swipeWidth; }
            // Example: setting 12 makes IsSwiping true; setting 0 or -5 makes it false. Either way
            // two notifications follow, one for SwipeWidth and one for IsSwiping.
            set
            {
                swipeWidth = value;
                OnPropertyChanged();
                if (swipeWidth > 0)
                {
                    IsSwiping = true;
                }
                else
                {
                    IsSwiping = false;
                }
            }
        }

        #region INotifyPropertyChanged
        private void OnPropertyChanged([CallerMemberName]string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
