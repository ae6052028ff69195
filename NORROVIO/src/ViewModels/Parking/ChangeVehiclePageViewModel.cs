/*
 * Lets the user choose a vehicle for parking and switch its auto-pay on or off. It then routes
 * onward based on the vehicle's auto-pay flag and the selected car park's payment methods.
 * Construction clears the current and previous vehicle selection in SessionManager. OnNavigatedTo
 * keeps the incoming parameters, reads OriginPage and ShowAutoPay, and loads the vehicle list from
 * the session after refreshing customer details. Selecting a vehicle highlights only that entry
 * and writes it into SessionManager.Instance.SelectedVehicle, which ChangeVehicle later reads.
 * Auto-pay changes check the customer's card state first and, when allowed, send the whole vehicle
 * list to the VRM update service.
 */
using NORROVIO.Helper;
using NORROVIO.Models;
using NORROVIO.Models.Enums;
using NORROVIO.Utilities;
using Newtonsoft.Json;
using Prism.Navigation;
using System;
using System.Linq;
using Xamarin.Forms;

namespace NORROVIO.ViewModels.Parking
{
    public class ChangeVehiclePageViewModel : BaseViewModel
    {
        #region Private Veriable

        private ObservalCollectionExtension<CustomerVehicle> vehicleList;

        private CustomerVehicle selectedVehicleItem;

        private bool showAddAnotherVehicle, showAutoPay;

        private string originPage;

        #endregion

        #region Public Property

        public ObservalCollectionExtension<CustomerVehicle> VehicleList
        {
            get
            {
                return vehicleList;
            }
            set
            {
                vehicleList = value;

                RaisePropertyChanged(nameof(VehicleList));
                RaisePropertyChanged(nameof(IsNoVehicleMessageVisible));
            }
        }

        /// <summary>
        /// True both before any list is loaded (null) and for an empty list; because it has no
        /// backing field, the VehicleList setter raises its change notification.
        /// </summary>
        public bool IsNoVehicleMessageVisible => VehicleList == null || VehicleList.Count == 0;

        public CustomerVehicle SelectedVehicleItem
        {
            get
            {
                return selectedVehicleItem;
            }
            set
            {
                selectedVehicleItem = value;
                // Setting null skips the highlight and session update, so clearing the selection
                // leaves row borders and SessionManager.Instance.SelectedVehicle as they were.
                if (selectedVehicleItem != null)
                    selectedVehicles();
                RaisePropertyChanged(nameof(SelectedVehicleItem));
            }
        }

        public bool ShowAddAnotherVehicle
        {
            get
            {
                return showAddAnotherVehicle;
            }
            set
            {
                showAddAnotherVehicle = value;

                RaisePropertyChanged(nameof(ShowAddAnotherVehicle));
            }
        }

        public bool ShowAutoPay
        {
            get
            {
                return showAutoPay;
            }
            set
            {
                showAutoPay = value;

                RaisePropertyChanged(nameof(ShowAutoPay));
            }
        }

        public string OriginPage
        {
            get
            {
                return originPage;
            }
            set
            {
                originPage = value;

                RaisePropertyChanged(nameof(OriginPage));
            }
        }

        public Command ChangeVehicleCommand { get; set; }

        /// <summary>
        /// The failure shown by the vehicle update's error popup.
        /// </summary>
        public APIResponseModel ErrorResponse { get; set; } = new APIResponseModel();

        public Command<string> AutoPayCommand { get; set; }

        public Command<string> EnableAutoPayCommand { get; set; }

        #endregion

        #region Constructor

        public ChangeVehiclePageViewModel(INavigationService navigationService)
           : base(navigationService)
        {
            ChangeVehicleCommand = new Command<string>(HandleChangeVehicle);
            AutoPayCommand = new Command<string>(HandleAutoPay);
            EnableAutoPayCommand = new Command<string>(enableAutoPay);

            // Clears both session vehicle slots before the page loads; HandleDataLoad re-selects
            // PreviousSelectedVehicle only if it has been set again by then.
            refeshSelectedVehicles();
        }

        #endregion

        #region Private Method 

        private void refeshSelectedVehicles()
        {
            SelectedVehicleItem = null;

            SessionManager.Instance.PreviousSelectedVehicle = null;
            SessionManager.Instance.SelectedVehicle = null;
        }

        /// <summary>
        /// Guest users skip the customer detail refresh and use whatever vehicles the session
        /// already holds; without a connection nothing is loaded and a no-internet alert is shown.
        /// </summary>
        private async void HandleDataLoad()
        {
            if (SettingHelper.IsConnected())
            {
                if (!App.IsGuestUser)
                {
                    await GetMppCustomerDetail();
                }

                if (SessionManager.Instance.VehicleDetail != null)
                {
                    // OrderByDescending on the boolean DefaultEnabled puts vehicles with it set to
                    // true ahead of the rest, otherwise keeping their session order.
                    VehicleList = new ObservalCollectionExtension<CustomerVehicle>(SessionManager.Instance.CustomerVehicle.OrderByDescending(m => m.DefaultEnabled));
                    // The add-another option is hidden once there are more than three vehicles:
                    // with three it is still shown, with four it is hidden.
                    if (VehicleList.Count > 3)
                        ShowAddAnotherVehicle = false;
                    else
                        ShowAddAnotherVehicle = true;

                    RaisePropertyChanged(nameof(ShowAddAnotherVehicle));
                }

                if (SessionManager.Instance.PreviousSelectedVehicle != null)
                {
                    SelectedVehicleItem = SessionManager.Instance.PreviousSelectedVehicle;
                }

            }
            else
            {
                PopupHelper.InternetConnectionAlert(MppResources.ResourcesLibrary.Instance.GetResourceString("AlertTitleNoInternet"), BaseViewModelCommand);
            }
        }

        /// <summary>
        /// The command parameter is used as the VRM of the vehicle whose auto-pay is being changed.
        /// </summary>
        private void enableAutoPay(string btn)
        {
            ManageAutoPay(btn);
        }
        /// <summary>
        /// The vrm argument picks the vehicle whose AutoPayEnabled flag decides the card-check
        /// path; when no vehicle matches, FirstOrDefault yields false and the disable-popup path is
        /// taken.
        /// </summary>
        private async void ManageAutoPay(string vrm = "")
        {
            IsBusy = true;

            var cardStatus = CustomerHasValidCard();
            // Only Expired and No_Card are handled here; any other card status goes straight to
            // the service update. For those two, a vehicle with auto-pay on has its flag set back
            // to false and the method returns without calling the service, while a vehicle with
            // auto-pay off gets a popup and still falls through to the update.
            switch (cardStatus)
            {
                case CardStatus.Expired:
                    if (!VehicleList.Where(m => m.VRM == vrm).Select(m => m.AutoPayEnabled).FirstOrDefault())
                    {
                        AutoPayDisableExpiredCardPopup();
                    }
                    else
                    {
                        UpdateAutoPayEnableForVehicle(vrm, false);
                        AutoPayEnableExpiredCardPopup();

                        IsBusy = false;
                        return;
                    }
                    break;
                case CardStatus.No_Card:
                    if (!VehicleList.Where(m => m.VRM == vrm).Select(m => m.AutoPayEnabled).FirstOrDefault())
                    {
                        AutoPayDisableNoCardPopup();
                    }
                    else
                    {
                        UpdateAutoPayEnableForVehicle(vrm, false);
                        AutoPayEnableNoCardPopup();

                        IsBusy = false;
                        return;
                    }
                    break;
            }

            // update all vehicles
            var customerVehicle = new CustomerVehicleRequest()
            {
                customerId = SessionManager.Instance.CustomerDetail.CustomerId,
                vehicles = VehicleList.ToList()
            };

            // The whole list, with every vehicle's current flags, is serialized and sent, not just
            // the vehicle being changed.
            string requestBody = JsonConvert.SerializeObject(customerVehicle);
            var request = await ServiceHelper.UpdateVRMService(requestBody);

            if (request.HelperResponseState == ServiceResponseState.Success)
            {
                // The session copy is replaced only when the service returns a body; in both cases
                // the selection and every row highlight are cleared afterwards.
                if (request.HelperResponseObject != null)
                {
                    SessionManager.Instance.CustomerVehicle = VehicleList.ToList();
                }

                SessionManager.Instance.SelectedVehicle = null;
                SelectedVehicleItem = null;

                if (VehicleList != null)
                {
                    foreach (var item in VehicleList)
                    {
                        item.ShowBorder = false;
                        VehicleList.ReportItemChange(item);
                    }
                }

                IsBusy = false;
            }
            else if (request.HelperResponseState == ServiceResponseState.Fail)
            {
                // A failed response is assumed to carry a model; a null one throws at the
                // ResponseCode check below.
                var model = request.HelperResponseObject;

                IsBusy = false;
                // A vehicle registration already in use for auto-pay gets its own popup and the
                // local flag is turned back off; any other failure code shows a generic error
                // alert.
                if (model.ResponseCode == UpdateVRMResponseCode.AUTOPAY_VRM_IN_USE)
                {
                    AutoPayEnableVRMInUsePopUp();
                    UpdateAutoPayEnableForVehicle(vrm, false);
                }
                else
                {
                    PopupHelper.ValidateAlertPopup(AppResources.SomethingWentWrongMsg,
                      MppResources.ResourcesLibrary.Instance.GetResourceString("AlertTitleError"),
                      BaseViewModelCommand,
                      MppResources.ResourcesLibrary.Instance.GetResourceString("PopupOKPrompt"), null, null, Constant.AlertOkButton);
                }
            }
            else if (request.HelperResponseState == ServiceResponseState.None)
            {
                IsBusy = false;
                PopupHelper.ServiceNotAvailableAlert(MppResources.ResourcesLibrary.Instance.GetResourceString("AlertTitleNoServiceAvailable"), BaseViewModelCommand);
            }
            else
            {
                IsBusy = false;
                PopupHelper.ServiceNotAvailableAlert(MppResources.ResourcesLibrary.Instance.GetResourceString("AlertTitleNoServiceAvailable"), BaseViewModelCommand);
            }
        }

        private void UpdateAutoPayEnableForVehicle(string vrm, bool enabled)
        {
            // FirstOrDefault returns null for an unknown vrm, and no flag is changed then.
            var currentVehicle = VehicleList.Where(m => m.VRM == vrm).FirstOrDefault();
            if (currentVehicle != null)
                currentVehicle.AutoPayEnabled = enabled;

            // The displayed list is rebuilt from SessionManager.Instance.CustomerVehicle, and
            // assigning it through the property raises change for both the list and
            // IsNoVehicleMessageVisible.
            VehicleList = new ObservalCollectionExtension<CustomerVehicle>(SessionManager.Instance.CustomerVehicle);
        }

        /// <summary>
        /// Clears ShowBorder on every row and reports each change so the view redraws it, then sets
        /// the border on the row whose VRM matches the selection; matching by VRM lets a selection
        /// taken from the session still highlight the matching list entry.
        /// </summary>
        private void selectedVehicles()
        {
            if (VehicleList != null)
            {
                foreach (var item in VehicleList)
                {
                    item.ShowBorder = false;
                    VehicleList.ReportItemChange(item);
                }


                var selectedItem = VehicleList.FirstOrDefault(m => m.VRM == SelectedVehicleItem.VRM);
                if (selectedItem != null)
                    selectedItem.ShowBorder = true;

                VehicleList.ReportItemChange(selectedItem);

                RaisePropertyChanged(nameof(VehicleList));
            }
            // Runs even when the list is null, so the session always receives the chosen vehicle.
            SessionManager.Instance.SelectedVehicle = SelectedVehicleItem;
        }

        private void AddAnotherVehicle()
        {
            // A fresh parameter set replaces the one kept from OnNavigatedTo, telling the
            // add-vehicle page to start with no vehicle and not in edit mode.
            NavigationPageParameters = new NavigationParameters();
            NavigationPageParameters.Add(Constant.SelectedVehicle, null);
            NavigationPageParameters.Add(Constant.EditVehicleParameterName, false);
            NavigationService.NavigateAsync(PageName.AddVehiclePage, NavigationPageParameters);
        }

        public void HandleGoBack()
        {
            // Restores the vehicle held before this page's changes, so a pick that was not
            // confirmed is dropped.
            SessionManager.Instance.SelectedVehicle = SessionManager.Instance.PreviousSelectedVehicle;
            NavigationService.GoBackAsync();
        }

        private void ChangeVehicle()
        {
            // Coming from the booking page to a car park without pay-on-arrival returns at once,
            // before the selection is even checked.
            if (OriginPage == PageName.BookingPage && !ParkMapListManager.Instance.SelectedCarPark.PaymentMethod.PayOnArrival)
            {
                NavigationService.GoBackAsync();
                return;
            }


            if (SessionManager.Instance.SelectedVehicle == null)
            {
                ChangeVehicleNoSelectedVehiclePopUp();
                return;
            }

            if (SessionManager.Instance.SelectedVehicle != null)
            {
                var selectedCarPark = ParkMapListManager.Instance.SelectedCarPark;
                var selectedVehicle = SessionManager.Instance.SelectedVehicle;

                // Example: a vehicle with auto-pay on at a car park that supports auto-pay goes
                // back when ShowAutoPay was passed as true from the booking page; otherwise it
                // opens the booking page with the parameters this page received.
                if (selectedVehicle.AutoPayEnabled && selectedCarPark.PaymentMethod.AutoPay)
                {
                    if (ShowAutoPay && OriginPage == PageName.BookingPage)
                    {
                        NavigationService.GoBackAsync();
                    }
                    else
                    {
                        NavigationService.NavigateAsync(PageName.BookingPage, NavigationPageParameters);
                    }
                }
                else if (!selectedVehicle.AutoPayEnabled && !selectedCarPark.PaymentMethod.PayOnArrival)
                {
                    // When both conditions hold, the code goes back instead of navigating to the
                    // booking page.
                    if (ShowAutoPay && OriginPage == PageName.BookingPage)
                    {
                        NavigationService.GoBackAsync();
                    }
                    else
                    {
                        NavigationService.NavigateAsync(PageName.BookingPage, NavigationPageParameters);
                    }
                }
                else if (selectedCarPark.PaymentMethod.PayOnArrival)
                {
                    if (!ShowAutoPay && OriginPage == PageName.PayOnArrivalPage)
                    {
                        NavigationService.GoBackAsync();
                    }
                    else
                    {
                        NavigationService.NavigateAsync(PageName.PayOnArrivalPage, NavigationPageParameters);
                    }
                }
                else
                {
                    // Reached only when the vehicle has auto-pay on, the car park does not accept
                    // auto-pay and it does not offer pay-on-arrival.
                    SiteHasNoPaymentMethodPopup();
                }
            }
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // Kept so that ChangeVehicle forwards the same parameters to the booking or
            // pay-on-arrival page.
            NavigationPageParameters = parameters;

            // The keys are the property names themselves, so callers must pass "OriginPage" and
            // "ShowAutoPay"; a missing key leaves the previous value in place.
            if (parameters.ContainsKey(nameof(OriginPage)))
            {
                OriginPage = parameters.GetValue<string>(nameof(OriginPage));
            }

            if (parameters.ContainsKey(nameof(ShowAutoPay)))
            {
                ShowAutoPay = parameters.GetValue<bool>(nameof(ShowAutoPay));
            }

            HandleDataLoad();
        }
        #endregion

        #region Public Method 

        /// <summary>
        /// Maps the page's button identifiers to actions; unknown identifiers are ignored.
        /// </summary>
        private void HandleChangeVehicle(string btn)
        {
            switch (btn)
            {
                case Constant.GoBack:
                    HandleGoBack();
                    break;
                case Constant.ChangeVehicle:
                    ChangeVehicle();
                    break;
                case Constant.AddAnotherVehicle:
                    AddAnotherVehicle();
                    break;
                case Constant.AlertOkButton:
                    CloseValidatorAlert();
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Routes the auto-pay popup buttons; unrecognised identifiers do nothing.
        /// </summary>
        private void HandleAutoPay(string btn)
        {
            switch (btn)
            {
                case Constant.AutoPayEnableConfirm:
                    ManageAutoPay(Constant.AlertConfirmButton);
                    break;
                case Constant.AlertLearnMore:
                    ShowAutoPayInfo();
                    break;
                case Constant.AlertOkButton:
                    CloseValidatorAlert();
                    break;
                default: break;
            }
        }
        #endregion
    }
}
