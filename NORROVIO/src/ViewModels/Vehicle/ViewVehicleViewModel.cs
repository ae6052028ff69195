/*
 * Backs the screen that lists the signed-in customer's vehicles. It loads them from the session,
 * fetching customer details first when none are cached, and sorts them by VRMId. From there the
 * user can open a vehicle for update, add one, remove one or switch auto-pay on one. Each change
 * sends the whole vehicle list with the customer id through ServiceHelper.UpdateVRMService, and
 * the session's CustomerVehicle list is updated only on a successful reply. Popup buttons post a
 * string back through ViewVehicleCommand, and ViewItemSelected acts on that string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NORROVIO.Helper;
using NORROVIO.Models;
using NORROVIO.Models.Enums;
using NORROVIO.Utilities;
using Prism.Navigation;
using Xamarin.Forms;

namespace NORROVIO.ViewModels.Vehicle
{
    public class ViewVehicleViewModel : BaseViewModel
    {
        #region Properties
        
        private ObservalCollectionExtension<CustomerVehicle> vehicleList;
        public ObservalCollectionExtension<CustomerVehicle> VehicleList
        {
            get => vehicleList;

            set
            {
                vehicleList = value;
                RaisePropertyChanged(AppResources.VehicleList);
            }
        }

        private CustomerVehicle selectedVehicleItem;
        /// <summary>
        /// Setting a non-null vehicle navigates straight to the update page; setting null only
        /// raises the change.
        /// </summary>
        public CustomerVehicle SelectedVehicleItem
        {
            get => selectedVehicleItem;

            set
            {
                selectedVehicleItem = value;
                if (selectedVehicleItem != null)
                {
                    SelectedVehicle();
                }
                RaisePropertyChanged(AppResources.SelectedVehicleItem);
            }
        }

        /// <summary>
        /// Holds the vehicle picked for removal between the confirmation popup opening and its
        /// Remove button calling SaveVehicle.
        /// </summary>
        private CustomerVehicle RemoveVehicleItem { get; set; }

        public APIResponseModel Response { get; set; } = new APIResponseModel();

        public Command ViewVehicleCommand { get; set; }
        public Command ViewVehicleRemoveCommand { get; set; }
        public Command<string> EnableAutoPayCommand { get; set; }
        public Command GoBackCommand { get; set; }

        private bool showAddAnotherVehicle;
        /// <summary>
        /// Drives the "add another vehicle" option; it is recomputed as count &lt;= 3, so 3
        /// vehicles show it and 4 hide it.
        /// </summary>
        public bool ShowAddAnotherVehicle
        {
            get => showAddAnotherVehicle;

            set
            {
                showAddAnotherVehicle = value;
                RaisePropertyChanged(AppResources.ShowAddAnotherVehicle);
            }
        }

        private bool autoPayJourney = false;
        /// <summary>
        /// Set from the AutoPayJourney navigation parameter when that key is present; otherwise it
        /// stays false.
        /// </summary>
        public bool AutoPayJourney
        {
            get
            {
                return autoPayJourney;
            }
            set
            {
                autoPayJourney = value;
                RaisePropertyChanged(AppResources.AutoPayJourney);
            }
        }

        #endregion
        
        public ViewVehicleViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            // Popup buttons are given this command with their value string, so every popup choice
            // arrives in ViewItemSelected.
            ViewVehicleCommand = new Command<string>(ViewItemSelected);
            ViewVehicleRemoveCommand = new Command<CustomerVehicle>(RemoveVehicleItemSelected);
            EnableAutoPayCommand = new Command<string>(AutoPaySwitchButtonClick);
            GoBackCommand = new Command(GoBackCommandClick);
        }

        private void GoBackCommandClick(object obj)
        {
            IsBusy = true;
            NavigationService.GoBackAsync();
            IsBusy = false;
        }
        
        private void AutoPaySwitchButtonClick(string vrm)
        {
            AutoPayComplete(vrm);
        }
        
        /// <summary>
        /// Dispatches popup and button values; the removal popup's Remove button sends
        /// RemoveVehicleValue, which runs SaveVehicle, and its Cancel button sends
        /// SaveVehicleValue, which only closes the popup.
        /// </summary>
        private void ViewItemSelected(string occupantSelected)
        {
            switch (occupantSelected)
            {
                case AppResources.ShowAddAnotherVehicleValue:
                    AddVehicle(true);
                    break;

                case AppResources.ShowRemoveVehicleValue:
                    AddVehicle(false);
                    break;

                case AppResources.CloseValidaterPopupAlert:
                    CloseValidatorAlert();
                    break;

                case AppResources.RemoveVehicleValue:
                    SaveVehicle();
                    break;

                case AppResources.SaveVehicleValue:
                    CloseRemoveVehiclePopup();
                    break;

                case AppResources.CancelVehicleValue:
                    CancelVehicle();
                    break;
                case AppResources.ShowAutoPayInfoValue:
                    ShowAutoPayInfo();
                    break;
            }
        }

        /// <summary>
        /// The auto-pay flag for the vehicle is read as already set by the switch. With an expired
        /// or missing card, an enabled flag is turned back off, a popup is shown and the method
        /// returns before any service call. A disabled flag shows the other popup and still saves.
        /// </summary>
        private async void AutoPayComplete(string vrm)
        {
            IsBusy = true;

            //Card status check
            var cardStatus = CustomerHasValidCard();
            if (cardStatus == CardStatus.Expired)
            {
                // FirstOrDefault on a bool gives false when no vehicle has this VRM, so an unknown
                // VRM takes the "not enabled" branch.
                var hasAutoPayForVRM =
                    VehicleList.Where(v => v.VRM == vrm)
                    .Select(c => c.AutoPayEnabled).FirstOrDefault();

                if (!hasAutoPayForVRM)
                {
                    AutoPayDisableExpiredCardPopup();
                }
                else
                {
                    // Disable  and apply a popup
                    SetAPClicked(vrm, false);
                    // This path returns early, so nothing is sent to the service for an enable
                    // attempt without a valid card.
                    AutoPayEnableExpiredCardPopup();
                    IsBusy = false;
                    return;
                }
            }
            else if (cardStatus == CardStatus.No_Card)
            {
                var hasAutoPayForVRM =
                    VehicleList.Where(v => v.VRM == vrm)
                    .Select(c => c.AutoPayEnabled).FirstOrDefault();

                if (!hasAutoPayForVRM)
                {
                    AutoPayDisableNoCardPopup();
                }
                else
                {
                    // Disable  and apply a popup
                    SetAPClicked(vrm, false);
                    AutoPayEnableNoCardPopup();
                    IsBusy = false;
                    return;
                }
            }

            //Service call
            var customerModel = new CustomerVehicleRequest
            {
                customerId = SessionManager.Instance.CustomerDetail.CustomerId,
                vehicles = vehicleList.ToList()
            };
            // The whole list is sent, not just the changed vehicle, so the service receives every
            // vehicle's current auto-pay flag.
            var res = await ServiceHelper.UpdateVRMService(JsonConvert.SerializeObject(customerModel));

            if (res.HelperResponseState == ServiceResponseState.Success)
            {
                // The session copy is replaced only when the reply carries an object; a success
                // with a null object leaves the session unchanged.
                if (res.HelperResponseObject != null)
                {
                    SessionManager.Instance.CustomerVehicle = vehicleList.ToList();
                }

                IsBusy = false;
            }
            else if (res.HelperResponseState == ServiceResponseState.Fail)
            {
                var response = res.HelperResponseObject;
                IsBusy = false;
                // When the VRM already has auto-pay elsewhere, the popup is shown and the switch
                // is reverted by SetAPClicked.
                if (response.ResponseCode == UpdateVRMResponseCode.AUTOPAY_VRM_IN_USE)
                {
                    AutoPayEnableVRMInUsePopUp();
                    SetAPClicked(vrm, false);
                }
                else
                {
                    PopupHelper.ValidateAlertPopup(
                      AppResources.SomethingWentWrongMsg,
                      AppResources.ValidaterPopupTitle, ViewVehicleCommand, AppResources.ValidaterAlertOkBtnValue
                      , null, null, AppResources.CloseValidaterPopupAlert);
                }
            }
            else if (res.HelperResponseState == ServiceResponseState.None)
            {
                IsBusy = false;
                PopupHelper.ServiceNotAvailableAlert(AppResources.Error_ServiceTimeout, BaseViewModelCommand);
            }
            else
            {
                IsBusy = false;
                PopupHelper.ServiceNotAvailableAlert(AppResources.Error_ServiceTimeout, BaseViewModelCommand);
            }
        }

        /// <summary>
        /// Sets the flag on the matching item, then rebuilds VehicleList from the session list. The
        /// displayed collection therefore reflects the session's vehicles rather than the local
        /// edits.
        /// </summary>
        private void SetAPClicked(string vrm, bool val)
        {
            var obj = VehicleList.Where(v => v.VRM == vrm).FirstOrDefault();
            obj.AutoPayEnabled = val;
            VehicleList = new ObservalCollectionExtension<CustomerVehicle>(SessionManager.Instance.CustomerVehicle);
        }

        private void CancelVehicle()
        {
            CloseValidatorAlert();
        }

        /// <summary>
        /// Runs when the removal is confirmed. The popup is closed first, then the removal is
        /// awaited, so the "add another" flag uses the count after removal.
        /// </summary>
        private async void SaveVehicle()
        {
            CloseValidatorAlert();

            await RemoveVehicle();

            ShowAddAnotherVehicle = vehicleList.Count <= 3;
        }

        /// <summary>
        /// Removes RemoveVehicleItem from the displayed list before the call, so the request body
        /// already excludes it.
        /// </summary>
        private async Task RemoveVehicle()
        {
            IsBusy = true;
            VehicleList.Remove(RemoveVehicleItem);

            var customerModel = new CustomerVehicleRequest
            {
                customerId = SessionManager.Instance.CustomerDetail.CustomerId,
                vehicles = VehicleList.ToList()
            };
            var res = await ServiceHelper.UpdateVRMService(JsonConvert.SerializeObject(customerModel));

            if (res.HelperResponseState == ServiceResponseState.Success)
            {
                // The session list is trimmed only on success; on failure the alert is shown and
                // the session keeps the vehicle.
                SessionManager.Instance.CustomerVehicle.Remove(RemoveVehicleItem);
                IsBusy = false;
            }
            else
            {
                IsBusy = false;
                PopupHelper.ServiceNotAvailableAlert(AppResources.Error_ServiceTimeout, BaseViewModelCommand);
            }
        }

        private void CloseRemoveVehiclePopup()
        {
            CloseValidatorAlert();
        }

        /// <summary>
        /// Only records the vehicle and opens the confirmation; nothing is removed until its Remove
        /// button is pressed.
        /// </summary>
        private async void RemoveVehicleItemSelected(CustomerVehicle obj)
        {
            RemoveVehicleItem = obj;

            await PopupHelper.ValidateAlertPopup(AppResources.RemoveVehicleMessage,
                              AppResources.ValidaterPopupTitle, ViewVehicleCommand, AppResources.RemoveVehicle,
                              AppResources.CancelVehicle, null, AppResources.RemoveVehicleValue,
                              AppResources.SaveVehicleValue);
        }

        /// <summary>
        /// The selected-item parameter is always null here; the flag tells the add page whether
        /// this is a new vehicle (true from the add button, false from the remove-value button).
        /// </summary>
        private void AddVehicle(bool isNewVehicle = false)
        {
            // Set paramenter value in navigation 
            NavigationPageParameters = new NavigationParameters();
            NavigationPageParameters.Add(AppResources.VehicleSelectedItem, null);
            NavigationPageParameters.Add(AppResources.NewVehicle, isNewVehicle);

            // call navigate to page
            NavigationService.NavigateAsync(AppResources.AddVehiclePage, NavigationPageParameters);
        }

        /// <summary>
        /// Stops with an alert when offline. Otherwise it fetches customer details only if no
        /// vehicles are cached, and fills the list only if the session holds vehicles after that.
        /// </summary>
        private async void GetVehicles()
        {
            if (!SettingHelper.IsConnected())
            {
                PopupHelper.InternetConnectionAlert(AppResources.Error_ServiceTimeout, BaseViewModelCommand);
                return;
            }

            if (SessionManager.Instance.CustomerVehicle == null)
            {
                await GetMppCustomerDetail();
            }

            if (SessionManager.Instance.CustomerVehicle != null)
            {
                // Sorting by VRMId keeps the list order stable between loads, independent of the
                // order stored in the session.
                var vehicleSortedList = SessionManager.Instance.CustomerVehicle.OrderBy(vrmNo => vrmNo.VRMId);
                VehicleList = new ObservalCollectionExtension<CustomerVehicle>(vehicleSortedList);
                ShowAddAnotherVehicle = vehicleList.Count <= 3;
            }
        }

        /// <summary>
        /// Passes the tapped vehicle object itself to the update page under VehicleSelectedItem.
        /// </summary>
        private void SelectedVehicle()
        {
            // Set paramenter value in navigation 
            NavigationPageParameters = new NavigationParameters();
            NavigationPageParameters.Add(AppResources.VehicleSelectedItem, SelectedVehicleItem);

            // call navigate to page
            NavigationService.NavigateAsync(AppResources.UpdateVehiclePage, NavigationPageParameters);
        }

        #region overriden Methods

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Before any list is loaded the count is taken as 0, so the add option shows.
            ShowAddAnotherVehicle = (vehicleList?.Count ?? 0) <= 3;
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            // GetVehicles is async void and is not awaited, so the lines after it run before the
            // vehicles are loaded.
            GetVehicles();
            base.OnNavigatingTo(parameters);
            // Keeps the incoming parameters, replacing any set earlier by AddVehicle or
            // SelectedVehicle.
            this.NavigationPageParameters = parameters;
            if (parameters.ContainsKey(AppResources.AutoPayJourney))
            {
                AutoPayJourney = parameters.GetValue<bool>(AppResources.AutoPayJourney);
            }


        }

        /// <summary>
        /// Goes back and sends a message under the payments go-back key so that listeners can react
        /// to leaving this screen.
        /// </summary>
        public void HandleGoBack()
        {
            NavigationService.GoBackAsync();
            MessagingCenter.Send(AppResources.ViewVehicleToPaymentsGoBack, AppResources.ViewVehicleToPaymentsGoBackNavigationPageMessageKey);
        }

        #endregion  
    }
}
