/*
 * Backs a vehicle screen that lists the customer's vehicles, switches AutoPay per vehicle and adds
 * a vehicle, using SessionManager's vehicle lists as the shared state. OnNavigatedTo loads
 * VehicleList from the session, fetching customer details first when none are held.
 * EnableAutoPayCommand runs ExecuteAddEdit, which checks the stored card state and then sends the
 * whole vehicle list to ServiceHelper.UpdateCustomerInfoVRM. AddEditVehicleCommand runs
 * OnButtonTapped, which dispatches on a string key; its add path runs IsValid and then AddVehicle,
 * which sends the session list plus one new vehicle. Each async path sets IsBusy and shows its own
 * result popups.
 */
using NORROVIO.Helper;
using NORROVIO.Models;
using NORROVIO.Models.Enums;
using NORROVIO.Utilities;
using Newtonsoft.Json;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace NORROVIO.ViewModels.Vehicle
{
    public class AutoPayViewModel : BaseViewModel
    {
        ObservalCollectionExtension<CustomerVehicle> vehicleList;
        string vehicleNo;
        bool setAsDefault;
        bool isAutoPay;
        string title = StringLibrary.yz();
        /// <summary>
        /// This is the starting value of RightText, and MerchantOnPropertyChanged compares
        /// RightText against the same StringLibrary.oAC() value, ignoring case, to choose between
        /// add and edit mode.
        /// </summary>
        string rightText = StringLibrary.oAC();
        bool showAddAnotherVehicle;
        VehicleModel CurrentVRM;
        string PreviousVRN = string.Empty;
        string previousVehicleNo = string.Empty;

        /// <summary>
        /// Setting this replaces the whole collection and raises a change notification.
        /// SetAutoPayState and LoadVehicles rely on this to refresh the bound list.
        /// </summary>
        public ObservalCollectionExtension<CustomerVehicle> VehicleList
        {
            set { vehicleList = value; RaisePropertyChanged(StringLibrary.ExQ()); }
            get { return vehicleList; }
        }
        public string VehicleNo
        {
            set { vehicleNo = value; RaisePropertyChanged(StringLibrary.aAj()); }
            get { return vehicleNo; }
        }
        public bool SetAsDefault
        {
            set { setAsDefault = value; RaisePropertyChanged(StringLibrary.aAO()); }
            get { return setAsDefault; }
        }
        public bool IsAutoPay
        {
            set { isAutoPay = value; RaisePropertyChanged(StringLibrary.Jzo()); }
            get { return isAutoPay; }
        }
        public string Title
        {
            set { title = value; RaisePropertyChanged(StringLibrary.Act()); }
            get { return title; }
        }
        public string RightText
        {
            set { rightText = value; RaisePropertyChanged(StringLibrary.aAB()); }
            get { return rightText; }
        }

        public bool ShowAddAnotherVehicle
        {
            set { showAddAnotherVehicle = value; RaisePropertyChanged(StringLibrary.Amb()); }
            get { return showAddAnotherVehicle; }
        }

        public Command AddEditVehicleCommand { get; set; }
        public Command EnableAutoPayCommand { get; set; }

        /// <summary>
        /// Both commands take a string parameter. The popups below are handed
        /// AddEditVehicleCommand, the same command that runs OnButtonTapped.
        /// </summary>
        public AutoPayViewModel(INavigationService navigationService) : base(navigationService)
        {
            AddEditVehicleCommand = new Command<string>(OnButtonTapped);
            EnableAutoPayCommand = new Command<string>(ExecuteAddEdit);
        }

        /// <summary>
        /// Sets the flag on the first listed vehicle with a matching VRM, then rebuilds VehicleList
        /// from the session list so the view is notified. The new value shows after the rebuild
        /// only if the session list holds the same CustomerVehicle objects.
        /// </summary>
        private void SetAutoPayState(string vrm, bool state)
        {
            VehicleList.Where(x => x.VRM == vrm).FirstOrDefault().AutoPayEnabled = state;
            VehicleList = new ObservalCollectionExtension<CustomerVehicle>(SessionManager.Instance.CustomerVehicle);
        }

        async void ExecuteAddEdit(string vrm)
        {
            IsBusy = true;
            // CardStatus.Expired and CardStatus.None get a check before the update. Any other
            // state goes straight to the service call.
            var validCheckState = CustomerHasValidCard();
            if (validCheckState == CardStatus.Expired)
            {
                // If the vehicle's AutoPay flag is currently true, it is set back to false and the
                // method returns before any service call, with IsBusy cleared.
                if (VehicleList.Where(x => x.VRM == vrm).Select(x => x.AutoPayEnabled).FirstOrDefault())
                {
                    //show popup
                    SetAutoPayState(vrm, false);
                    AutoPayEnableExpiredCardPopup();
                    IsBusy = false;
                    return;
                }
                // With the flag false, only this popup is shown, and execution falls through so
                // the list is still sent below.
                AutoPayDisableExpiredCardPopup();
            }
            else if (validCheckState == CardStatus.None)
            {
                if (VehicleList.Where(x => x.VRM == vrm).Select(x => x.AutoPayEnabled).FirstOrDefault())
                {
                    //show popup
                    SetAutoPayState(vrm, false);
                    AutoPayEnableNoCardPopup();
                    IsBusy = false;
                    return;
                }
                AutoPayDisableNoCardPopup();
            }
            //update vrm is AutoPay from this screen
            string jsonVehicleRequestModel = JsonConvert.SerializeObject(new CustomerVehicleRequest() { customerId = SessionManager.Instance.CustomerDetail.CustomerId, vehicles = VehicleList.ToList() });
            var vehicleResponse = await ServiceHelper.UpdateCustomerInfoVRM(jsonVehicleRequestModel);
            if (vehicleResponse.HelperResponseState == ServiceResponseState.Success)
            {
                if (vehicleResponse.HelperResponseObject != null)
                {
                    SessionManager.Instance.CustomerVehicle = VehicleList?.ToList();
                }
                IsBusy = false;
            }
            else if (vehicleResponse.HelperResponseState == ServiceResponseState.Fail)
            {
                // On failure the response object is read as
                // APIV2ResponseModel<UpdateVRMResponseCode>. AUTOPAY_VRM_IN_USE shows its popup
                // and then resets the local flag to false.
                APIV2ResponseModel<UpdateVRMResponseCode> Ret = vehicleResponse.HelperResponseObject as APIV2ResponseModel<UpdateVRMResponseCode>;
                IsBusy = false;
                if (Ret.ResponseCode == UpdateVRMResponseCode.AUTOPAY_VRM_IN_USE)
                {
                    AutoPayEnableVRMInUsePopUp();
                    SetAutoPayState(vrm, false);
                }
                else
                {
                    // For other codes, the API's ErrorMessage is shown, or DisplayMessage when
                    // ErrorMessage is null or empty.
                    PopupHelper.ValidateAlertPopup(string.IsNullOrEmpty(ApiDefinations.ErrorMessage) ? ApiDefinations.DisplayMessage : ApiDefinations.ErrorMessage, StringLibrary.uc(), AddEditVehicleCommand, "", null, null, StringLibrary.Sno(), null, null, null);
                }

            }
            else
            {
                // Any state other than Success or Fail gets the service-not-available alert.
                IsBusy = false;
                PopupHelper.ServiceNotAvailableAlert(StringLibrary.aDg(), BaseViewModelCommand);
            }

        }

        async void LoadVehicles()
        {
            // Without a connection, the alert is shown and the list is left as it was.
            if (!SettingHelper.IsConnected())
            {
                PopupHelper.InternetConnectionAlert(StringLibrary.aDg(), BaseViewModelCommand);
                return;
            }
            // Customer details are fetched only when the session has no vehicle details. If they
            // are still null afterwards, VehicleList and ShowAddAnotherVehicle are not set.
            if (SessionManager.Instance.VehicleDetail == null)
            {
                await GetMppCustomerDetail();
            }
            if (SessionManager.Instance.VehicleDetail != null)
            {
                VehicleList = new ObservalCollectionExtension<CustomerVehicle>(SessionManager.Instance.CustomerVehicle);

                // Adding is offered only below four vehicles. For example, 3 vehicles gives true
                // and 4 gives false.
                ShowAddAnotherVehicle = VehicleList.Count < 4 ? true : false;
            }
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // LoadVehicles is async void and is not awaited, so navigation completes before the
            // list is filled.
            LoadVehicles();
        }

        void OnButtonTapped(string text)
        {
            switch (text)
            {
                // Each key is a StringLibrary constant compared with the command parameter. A key
                // matching no case does nothing.
                case StringLibrary.aIj:
                    MerchantOnPropertyChanged();
                    break;
                case StringLibrary.cR:
                    NavigateBack();
                    break;
                case StringLibrary.zig:
                case StringLibrary.aEf:
                    CloseValidatorAlert();
                    break;
                case StringLibrary.axf:
                    CloseValidatorAlert();
                    break;
                case StringLibrary.ayD:
                    CloseValidatorAlert();
                    break;
                case StringLibrary.yB:
                    CloseValidatorAlert();
                    // GoBackAsync is not awaited, so any exception it raises is not observed here.
                    NavigationService.GoBackAsync();
                    break;
                case StringLibrary.zql:
                    ShowAutoPayInfo();
                    break;
            }
        }

        async void MerchantOnPropertyChanged()
        {
            // isAdd is true while RightText still equals its starting value. It selects how
            // IsValid checks for duplicates.
            bool isAdd = (string.Compare(RightText, StringLibrary.oAC(), true) == 0) ? true : false;
            if (await IsValid(isAdd))
            {
                IsBusy = true;
                bool isSuccess = false;
                if (isAdd)
                {
                    // Both branches add the vehicle through AddVehicle and differ only in the flag
                    // passed.
                    isSuccess = await AddVehicle(true);
                }
                else
                {
                    isSuccess = await AddVehicle(false);
                }
                // The page navigates back only when the update succeeded. On failure, AddVehicle
                // has already shown its popup and the page stays open.
                if (isSuccess)
                {
                    await NavigationService.GoBackAsync();
                }
            }
        }

        /// <summary>
        /// Returns true only for ServiceResponseState.Success. Fail and None show a popup and
        /// return false.
        /// </summary>
        private async Task<bool> AddVehicle(bool isAdd)
        {
            IsBusy = true;
            List<CustomerVehicle> vehicleList = new List<CustomerVehicle>();
            // A new list is built from the session list, so the session list is not changed unless
            // the update succeeds.
            vehicleList.AddRange(SessionManager.Instance.CustomerVehicle);
            // The new vehicle takes its plate and flags from VehicleNo, SetAsDefault and IsAutoPay
            // as bound on the page.
            vehicleList.Add(new CustomerVehicle() { VRM = VehicleNo, DefaultEnabled = SetAsDefault, AutoPayEnabled = IsAutoPay });
            string jsonVehicleRequestModel = JsonConvert.SerializeObject(new CustomerVehicleRequest() { customerId = SessionManager.Instance.CustomerDetail.CustomerId, vehicles = vehicleList });

            var vehicleResponse = await ServiceHelper.UpdateCustomerInfoVRM(jsonVehicleRequestModel);
            if (vehicleResponse.HelperResponseState == ServiceResponseState.Success)
            {
                if (vehicleResponse.HelperResponseObject != null)
                {
                    // The session list is replaced only when the response object is not null, yet
                    // the method still returns true when it is null.
                    SessionManager.Instance.CustomerVehicle = vehicleList;
                }
                IsBusy = false;
                return true;
            }
            else if (vehicleResponse.HelperResponseState == ServiceResponseState.Fail)
            {
                IsBusy = false;
                // The popup is awaited before returning false, so the caller resumes only after it
                // completes.
                await PopupHelper.ValidateAlertPopup(string.IsNullOrEmpty(ApiDefinations.ErrorMessage) ? ApiDefinations.DisplayMessage : ApiDefinations.ErrorMessage, StringLibrary.uc(), AddEditVehicleCommand, "", null, null, StringLibrary.Sno(), null, null, null);
            }
            else if (vehicleResponse.HelperResponseState == ServiceResponseState.None)
            {
                IsBusy = false;
                PopupHelper.ServiceNotAvailableAlert(StringLibrary.aDg(), BaseViewModelCommand);
            }
            return false;
        }

        /// <summary>
        /// In edit mode the vehicle being edited is left out, so keeping the same plate does not
        /// count as a duplicate. This needs CurrentVRM to be set in edit mode, or no vehicle is left out. An
        /// empty or missing session list always gives false.
        /// </summary>
        public async Task<bool> IsDuplicateVRM(bool isAdd)
        {
            // Duplicates are checked against VehicleDetail and matched on VRN, compared exactly
            // and with case.
            if (SessionManager.Instance.VehicleDetail != null && SessionManager.Instance.VehicleDetail.Count > 0)
            {
                VehicleModel Vrm = null;
                if (isAdd)
                {
                    Vrm = SessionManager.Instance.VehicleDetail.Where(x => x.VRN == VehicleNo).FirstOrDefault();
                }
                else
                {
                    Vrm = SessionManager.Instance.VehicleDetail.Where(x => x.VRN != CurrentVRM?.VRN && x.VRN == VehicleNo).FirstOrDefault();
                }

                if (Vrm != null)
                    return true;

                return false;
            }
            return false;
        }
        /// <summary>
        /// The checks run in order: empty plate, then format via Validator.isValidVRM, then
        /// duplicate. The first failure shows its popup and returns false, so later checks never
        /// see an empty VehicleNo.
        /// </summary>
        private async Task<bool> IsValid(bool isAdd)
        {
            if (string.IsNullOrEmpty(VehicleNo))
            {
                await PopupHelper.ValidateAlertPopup(StringLibrary.sKg(), StringLibrary.uc(), AddEditVehicleCommand, "", null, null, StringLibrary.Sno(), null, null, StringLibrary.yW());
                return false;
            }
            else
            {
                if (!Validator.isValidVRM(VehicleNo))
                {
                    await PopupHelper.ValidateAlertPopup(StringLibrary.sKt(), StringLibrary.uc(), AddEditVehicleCommand, "", null, null, StringLibrary.Sno(), null, null, null);
                    return false;
                }
                else
                {
                    // isAdd is passed through so that edit mode can leave the vehicle being edited
                    // out of the duplicate check.
                    bool isDuplicate = await IsDuplicateVRM(isAdd);
                    if (isDuplicate)
                    {
                        await PopupHelper.ValidateAlertPopup(StringLibrary.sKL(), StringLibrary.uc(), AddEditVehicleCommand, "", null, null, StringLibrary.Sno(), null, null, null);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Used by OnButtonTapped, which cannot await. This wrapper awaits GoBackAsync itself.
        /// </summary>
        private async void NavigateBack()
        {
            await NavigationService.GoBackAsync();
        }
    }
}
