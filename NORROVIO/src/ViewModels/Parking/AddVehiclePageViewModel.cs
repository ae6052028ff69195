/*
 * Backs the add-vehicle page. It checks the typed registration, adds it to the account's known
 * vehicles and sends the whole list as a patch, then goes back when the call succeeds. Every popup
 * button raised here comes back through AddVehicleCommand as a string key, so
 * HandleAddVehicleButtonClicked is the one dispatcher, and a ConnectionRetry key reruns the whole
 * save. SessionManager state is shared with other pages: VehicleDetail is read before the save and
 * replaced by the server's list after it, and SelectedVehicle is either set to the new
 * registration or cleared when the user leaves.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using NORROVIO.Models;
using NORROVIO.Helper;
using Prism.Navigation;
using NORROVIO.Utilities;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using NORROVIO.Views.Parking;
using static NORROVIO.Constants;
using NORROVIO.ViewModels.Payment;

namespace NORROVIO.ViewModels.Parking
{
	public class AddVehiclePageViewModel : BaseViewModel
    {
        private CustomerVehicle selectedVehicleItem;
        public CustomerVehicle SelectedVehicleItem
        {
            get { return selectedVehicleItem; }
            set { selectedVehicleItem = value; RaisePropertyChanged(CurrentPage.Properties.SelectedVehicleItem); }
        }
        private string vehicleNo;
        public string VehicleNo
        {
            get { return vehicleNo; }
            set { vehicleNo = value; RaisePropertyChanged(CurrentPage.Properties.VehicleNo); }
        }
        public Command AddVehicleCommand { get; set; }
        /// <summary>
        /// Set only in the Fail branch of AddVehicleDetail, so that the popup text can be built
        /// from the failure response.
        /// </summary>
        public APIResponseModel HelperFailureObject { get; set; }
        public AddVehiclePageViewModel(INavigationService navigationService) : base(navigationService)
        {
            // Each popup button passes its key string as the command parameter.
            AddVehicleCommand = new Command<string>(HandleAddVehicleButtonClicked);
        }
        /// <summary>
        /// Navigates back without awaiting, then sends the reload message. Unlike GoBack, this
        /// leaves SessionManager.SelectedVehicle as it is.
        /// </summary>
        public void HandleGoBackButton()
        {
            NavigationService.GoBackAsync();
            MessagingCenter.Send(CommonConstants.ReloadWebview, CommonConstants.ReloadWebviewMessage);
        }
        private void HandleAddVehicleButtonClicked(string value)
        {
            switch (value)
            {
                // RemainHere and Ok need no action here.
                case PopupButtons.RemainHere:
                case PopupButtons.Ok:
                    break;
                case PopupButtons.ConnectionRetry:
                    AddVehicleDetail();
                    break;
                case PopupButtons.LeavePage:
                    GoBack();
                    break;
                case PopupButtons.CloseValidation:
                    CloseValidatorAlert();
                    break;
                // A tap outside the popup closes it the same way as the close button.
                case PopupButtons.CloseValidationTappedOutside:
                    CloseValidatorAlert();
                    break;
            }
        }

        private void GoBack()
        {
            // Clears the session's selected vehicle so that leaving this page leaves no selection
            // behind.
            SessionManager.Instance.SelectedVehicle = null;
            NavigationService.GoBackAsync();
        }

        private async void AddVehicleDetail()
        {
            // Nothing is sent unless validation passes. When offline, the connection alert is
            // shown before IsBusy is set.
            if (await ValidateVehicleNo())
            {
                if (!SettingHelper.IsConnected()) { PopupHelper.InternetConnectionAlert(AlertError.NoInternetConnection, BaseViewModelCommand); return; }
                IsBusy = true;

                // The account's vehicles with the entered registration after them, as VRN slot patches.
                if (SessionManager.Instance.VehicleDetail == null && !App.IsGuestUser)
                    await GetMppCustomerDetail();
                // The session list is copied, so it is not changed until the server replies. For
                // example, with no known vehicles Count is 0 and the new one is marked default;
                // with two known vehicles it is added third and not default.
                var vehicles = new List<VehicleModel>(SessionManager.Instance.VehicleDetail ?? new List<VehicleModel>());
                vehicles.Add(new VehicleModel { VRN = VehicleNo, IsDefault = vehicles.Count == 0 });
                // The patch covers all vehicles, not only the new one.
                string patchModelJson = Newtonsoft.Json.JsonConvert.SerializeObject(Extensions.GetVRNPatchList(vehicles));


                IsBusy = true;
                ServiceHelperAPIResponseModel helperAPIResponse = await ServiceHelper.GetAccountDetailService(patchModelJson);
                if (helperAPIResponse.HelperResponseState == ServiceResponseState.Success)
                {
                    YourDetailResponse res = (YourDetailResponse)helperAPIResponse.HelperSuccessObject;
                    // The session list is replaced only when the result carries the vehicle list
                    // key. Otherwise the page still goes back, and the session is left unchanged.
                    if (res.Result.CustomParameters.ContainsKey(StringConstants.VehicleListKey))
                    {
                        List<VehicleModel> vehicleDetail = new List<VehicleModel>();
                        vehicleDetail = Extensions.ToList(res.Result.CustomParameters);
                        SessionManager.Instance.VehicleDetail = vehicleDetail;
                        // The new registration becomes the selected vehicle with DefaultEnabled
                        // true, whatever IsDefault was computed above.
                        SessionManager.Instance.SelectedVehicle = new CustomerVehicle { VRM = VehicleNo, DefaultEnabled = true };
                    }
                    await NavigationService.GoBackAsync();
                    IsBusy = false;
                }
                else
                {
                    if (helperAPIResponse.HelperResponseState == ServiceResponseState.Fail)
                    {
                        HelperFailureObject = helperAPIResponse.HelperFailureObject;
                        IsBusy = false;
                        // Uses ErrorMessage, or DisplayMessage when ErrorMessage is empty. The
                        // NotNow button sends CloseValidationTappedOutside back here.
                        await PopupHelper.ValidateAlertPopup(!string.IsNullOrEmpty(HelperFailureObject.ErrorMessage) ? HelperFailureObject.ErrorMessage : HelperFailureObject.DisplayMessage, AlertMessages.ErrorMessage, AddVehicleCommand, button1Text: AlertMessages.NotNow, command1Param: PopupButtons.CloseValidationTappedOutside);
                    }
                    else
                    {
                        // A None state is reported as the service being unavailable.
                        if (helperAPIResponse.HelperResponseState == ServiceResponseState.None)
                        {
                            IsBusy = false;
                            PopupHelper.ServiceNotAvailableAlert(AlertError.NoInternetConnection, BaseViewModelCommand);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns false after showing a popup, or true when the registration can be sent. A null
        /// or empty value ("") shows AutoPayEnableVRMInUsePopUp. A value that fails
        /// Validator.isValidVRM shows the vehicle number error, whose NotNow button sends
        /// CloseValidation.
        /// </summary>
        private async Task<bool> ValidateVehicleNo()
        {
            if (string.IsNullOrEmpty(VehicleNo))
            {
                AutoPayEnableVRMInUsePopUp();
                return false;
            }
            else if (!Validator.isValidVRM(VehicleNo))
            {
                await PopupHelper.ValidateAlertPopup(AlertMessages.VehicleNoErrorMsg, AlertMessages.ErrorMessage, AddVehicleCommand, button1Text: AlertMessages.NotNow, command1Param: PopupButtons.CloseValidation);
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
