/*
 * Backs the auto-pay page for the car park selected in ParkMapListManager. It lists the account's
 * vehicles that have auto-pay turned on. OnNavigatingTo stores the navigation parameters and the
 * car park and works out the favourite flag; OnNavigatedTo then loads the vehicles, fetching them
 * first if the session has none. Popup buttons send string keys through AutoPayCommand to
 * HandleAutoPayButtonClicked, which closes alerts, toggles the favourite, or opens the car park
 * detail or add-vehicle page. The stored parameters are forwarded to the detail page, unless
 * AddMultipleVRN has replaced them.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using static NORROVIO.Constants;
using NORROVIO.Helper;
using NORROVIO.Models;
using NORROVIO.Utilities;
using Newtonsoft.Json;
using Prism.Navigation;
using Xamarin.Forms;

namespace NORROVIO.ViewModels.Payment
{
    public class AutoPayPageViewModel : BaseViewModel
    {
        private CarParkModel selectedCarPark;
        public CarParkModel SelectedCarPark
        {
            get { return selectedCarPark; }
            set { selectedCarPark = value; RaisePropertyChanged(CurrentPage.Properties.SelectedCarPark); }
        }
        private bool isFavorite;
        public bool IsFavorite
        {
            get { return isFavorite; }
            set { isFavorite = value; RaisePropertyChanged(CurrentPage.Properties.IsFavorite); }
        }
        private bool autoPayEnabled;
        public bool AutoPayEnabled
        {
            get { return autoPayEnabled; }
            set
            {
                autoPayEnabled = value;
                RaisePropertyChanged(CurrentPage.Properties.AutoPayEnabled);
            }
        }
        /// <summary>
        /// Holds only the vehicles with auto-pay enabled, and is replaced as a whole on each load.
        /// </summary>
        private ObservalCollectionExtension<CustomerVehicle> vehicleList;
        public ObservalCollectionExtension<CustomerVehicle> VehicleList
        {
            get { return vehicleList; }
            set { vehicleList = value; RaisePropertyChanged(CurrentPage.Properties.VehicleList); }
        }
        public Command AutoPayCommand { get; set; }
        public AutoPayPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            AutoPayCommand = new Command<string>(HandleAutoPayButtonClicked);
        }
        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
            // Kept so that NavigateToCarParkDetail can forward these parameters.
            NavigationPageParameters = parameters;
            SelectedCarPark = ParkMapListManager.Instance.SelectedCarPark;
            // SelectedCarPark must already be set when this page opens, because its CarParkCode is
            // read here. The flag is true when any favourite has the same code.
            IsFavorite = SessionManager.Instance.Favorites.Any(r => r.CarParkCode == SelectedCarPark.CarParkCode);
        }
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            LoadMppCustomerData();
        }
        private async void LoadMppCustomerData()
        {
            // When offline, an alert is shown and VehicleList keeps its previous value.
            if (!SettingHelper.IsConnected()) { PopupHelper.InternetConnectionAlert(AlertError.NoInternetConnection, BaseViewModelCommand); return; }
            if (SessionManager.Instance.CustomerVehicle == null)
            {
                await GetMppCustomerDetail();
            }
            // Checked again because the fetch above may leave the session list null; in that case
            // nothing on the page changes.
            if (SessionManager.Instance.CustomerVehicle != null)
            {
                var customerVehicles = SessionManager.Instance.CustomerVehicle.Where(x => x.AutoPayEnabled);
                VehicleList = new ObservalCollectionExtension<CustomerVehicle>(customerVehicles);
                // For example, if three vehicles include one with auto-pay, the list holds one
                // vehicle and AutoPayEnabled is true; if none have it, the list is empty and the
                // flag is false.
                AutoPayEnabled = VehicleList.Count > 0 ? true : false;
            }
        }
        private void HandleAutoPayButtonClicked(string value)
        {
            switch (value)
            {
                case PopupButtons.LeavePage:
                    CloseValidatorAlert();
                    NavigateBackToMainPage();
                    break;
                // Continue is the key sent by the NotNow button of the popup from
                // ShowAutoPayPopup.
                case PopupButtons.Continue:
                    CloseValidatorAlert();
                    NavigateToCarParkDetail();
                    break;
                case PopupButtons.CloseValidation:
                    CloseValidatorAlert();
                    break;
                case PopupButtons.CloseValidationTappedOutside:
                    CloseValidatorAlert();
                    break;
                case PopupButtons.Favorite:
                    HandleFavorite();
                    break;
                case PopupButtons.AutoPayInfo:
                    ShowAutoPayInfo();
                    break;
                // Try again shows the auto-pay information popup again.
                case ValidationButtons.TryAgainButtonTitle:
                    ShowAutoPayPopup();
                    break;
                case PopupButtons.AddVehicle:
                    AddMultipleVRN();
                    break;
            }
        }

        private void NavigateToCarParkDetail()
        {
            // Clears any vehicle selection before opening the detail page with the stored
            // parameters.
            SessionManager.Instance.SelectedVehicle = null;
            NavigationService.NavigateAsync(PageNavigationConstants.CarParkDetailPage, NavigationPageParameters);
        }
        private void AddMultipleVRN()
        {
            // These fresh parameters replace the stored ones, so a later Continue forwards these
            // flags instead of the parameters the page arrived with.
            NavigationPageParameters = new NavigationParameters();
            NavigationPageParameters.Add(StringConstants.IsFromWhere, true);
            NavigationPageParameters.Add(StringConstants.IsMultipleVRNKey, StringConstants.IsFromAutoPay);
            NavigationService.NavigateAsync(PageNavigationConstants.AddVehiclePage, NavigationPageParameters);
        }

        private async void ShowAutoPayPopup()
        {
            await PopupHelper.ValidateAlertPopup(AlertMessages.AutoPayMessage, AlertMessages.InformationTitle, AutoPayCommand, button1Text: AlertMessages.NotNow, command1Param: PopupButtons.Continue);
        }

        private void GoBack()
        {
            SessionManager.Instance.SelectedVehicle = null;
            NavigationService.GoBackAsync();
        }
        public async void HandleFavorite()
        {
            // UpdateFavorite receives the current flag and car park, and its result becomes the
            // new flag.
            IsFavorite = await UpdateFavorite(IsFavorite, SelectedCarPark);
        }
    }
}
