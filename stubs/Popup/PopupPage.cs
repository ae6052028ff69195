// Stand-in for Rg.Plugins.Popup: PopupPage, the base class of the app's popups
// (NORROVIO.Utilities.InputAlertDialogBase<T> derives from it and overrides OnBackgroundClicked;
// PopupHelper sets CloseWhenBackgroundIsClicked and BackgroundInputTransparent before pushing).
// Nothing draws it over other pages here: the host program taps the background through
// SendBackgroundClick. The back button closes it unless it overrides OnBackButtonPressed to say no.
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        private bool _closeWhenBackgroundIsClicked = true;
        private bool _backgroundInputTransparent;

        /// <summary>Whether a tap outside the content closes the popup (default true).</summary>
        public bool CloseWhenBackgroundIsClicked
        {
            get => _closeWhenBackgroundIsClicked;
            set
            {
                if (_closeWhenBackgroundIsClicked == value)
                    return;
                _closeWhenBackgroundIsClicked = value;
                OnPropertyChanged();
            }
        }

        /// <summary>Whether taps on the background pass through to the page below.</summary>
        public bool BackgroundInputTransparent
        {
            get => _backgroundInputTransparent;
            set
            {
                if (_backgroundInputTransparent == value)
                    return;
                _backgroundInputTransparent = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Called when the background outside the content is tapped; returning true closes the
        /// popup. The default answer is CloseWhenBackgroundIsClicked.
        /// </summary>
        protected virtual bool OnBackgroundClicked()
        {
            return CloseWhenBackgroundIsClicked;
        }

        /// <summary>
        /// Called when the Android back button is pressed while this popup is on top; returning
        /// false lets the platform close the popup (the default), true keeps it open.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return false;
        }

        /// <summary>
        /// Taps the popup's background (the host program's way in): calls OnBackgroundClicked and,
        /// when it returns true, removes this popup from PopupNavigation.Instance's stack.
        /// Returns what OnBackgroundClicked returned.
        /// </summary>
        public bool SendBackgroundClick()
        {
            var close = OnBackgroundClicked();
            if (close)
                PopupNavigationImpl.Default.RemoveIfPresent(this);
            return close;
        }
    }
}
