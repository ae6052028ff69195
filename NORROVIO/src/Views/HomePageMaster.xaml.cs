/*
 * Side menu page code-behind: a tap in any of its six menu lists runs the bound view model's
 * MenuItemClicked command, and the back button first closes an open validation alert popup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using NORROVIO.Models;
using NORROVIO.ViewModels;
using NORROVIO.Helper;

namespace NORROVIO.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePageMaster : ContentPage
    {
        public ListView ListView;

        /// <summary>
        /// The message BaseViewModel.OpenMasterPage sends to open the side menu.
        /// </summary>
        public const string OpenCommand = "OpenMasterpagePopUp";

        /// <summary>
        /// Null when BindingContext is not a HomePageMasterViewModel.
        /// </summary>
        public NORROVIO.ViewModels.HomePageMasterViewModel ViewModel => BindingContext as HomePageMasterViewModel;

        public HomePageMaster()
        {
            InitializeComponent();
            // All six lists share one handler, so every menu behaves the same.
            MainMenuListView.ItemSelected += ItemSelected;
            AccountMenuListView.ItemSelected += ItemSelected;
            BarrierDetailListView.ItemSelected += ItemSelected;
            PersonalDetailListView.ItemSelected += ItemSelected;
            AboutAppListView.ItemSelected += ItemSelected;
            PaymentDetailListView.ItemSelected += ItemSelected;
        }

        void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection below raises ItemSelected again with a null item; this check
            // ends that second call.
            if (e.SelectedItem != null && e.SelectedItem is NORROVIO.Models.MenuItem)
            {
                var item = e.SelectedItem as NORROVIO.Models.MenuItem;
                ViewModel.MenuItemClicked.Execute(item);
                ((ListView)sender).SelectedItem = null; //de-select
            }
        }

        protected override bool OnBackButtonPressed()
        {
            if (PopupHelper.validateAlertPopup != null)
            {
                PopupHelper.CloseValidateAlertPopup();
                // Returning true consumes the back press, so the page stays.
                return true;
            }

            return base.OnBackButtonPressed();
        }
    }
}
