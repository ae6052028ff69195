/*
 * Runs the add-or-edit vehicle screen. Navigation parameters decide the mode: with a selected
 * vehicle the page becomes an edit form filled from it; without one it adds a new vehicle. Buttons
 * on the page and on every popup it opens send their caption through AddEditVehicleCommand, which
 * dispatches to save, back or popup-close handling. Saving validates the entry, checks auto-pay
 * against the customer's card status, then sends the customer's whole vehicle list to the update
 * service. Only after that call succeeds is the session list replaced and the page closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NORROVIO.Helper;
using NORROVIO.Models;
using NORROVIO.Models.Enums;
using NORROVIO.Utilities;
using Newtonsoft.Json;
using Prism.Navigation;
using Xamarin.Forms;

namespace NORROVIO.ViewModels.Vehicle
{
    /// <summary>
    /// Keeps the session's vehicle list, the check boxes and the change-tracking baseline in step
    /// while one vehicle is added or edited.
    /// </summary>
    public class AddEditVehicleViewModel : BaseViewModel
    {
        #region -- Public Properties & Commands --        
        /// <summary>
        /// Holds the selected vehicle item value
        /// </summary>
        public CustomerVehicle SelectedVehicleItem
        {
            get => selectedVehicleItem;
            set
            {
                selectedVehicleItem = value;
                RaisePropertyChanged(nameof(SelectedVehicleItem));
            }
        }



        /// <summary>
        /// Holds the VehicleNo value
        /// </summary>
        public string VehicleNo
        {
            get => vehicleNo;
            set
            {
                vehicleNo = value;
                RaisePropertyChanged(nameof(VehicleNo));
            }
        }

        /// <summary>
        /// Holds the NoChecked value
        /// </summary>
        public bool NoChecked
        {
            get => noChecked;
            set
            {
                // The field is set before CardLaterClicked runs, because that method reads
                // noChecked to flip yesChecked and isAutoPay.
                noChecked = value;
                CardLaterClicked();
                RaisePropertyChanged(nameof(NoChecked));
            }
        }

        /// <summary>
        /// Holds the YesChecked value
        /// </summary>
        public bool YesChecked
        {
            get => yesChecked;
            set
            {
                // The field is set before AutoPayClicked runs, because that method reads
                // yesChecked to flip noChecked and isAutoPay.
                yesChecked = value;
                AutoPayClicked();
                RaisePropertyChanged(nameof(YesChecked));
            }
        }

        /// <summary>
        /// Holds the ShowDefault value
        /// </summary>
        public bool ShowDefault
        {
            get => showDefault;
            set
            {
                showDefault = value;
                RaisePropertyChanged(nameof(ShowDefault));
            }
        }

        /// <summary>
        /// Holds the SetAsDefault value
        /// </summary>
        public bool SetAsDefault
        {
            get => setAsDefault;
            set
            {
                setAsDefault = value;
                RaisePropertyChanged(nameof(SetAsDefault));
            }
        }

        /// <summary>
        /// Holds the IsAutoPay value
        /// </summary>
        public bool IsAutoPay
        {
            get => isAutoPay;
            set
            {
                isAutoPay = value;
                RaisePropertyChanged(nameof(IsAutoPay));
            }
        }
        /// <summary>
        /// Holds the Add/Edit vehicle-page Title value
        /// </summary>
        public string Title
        {
            get => title;
            set
            {
                title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        /// <summary>
        /// Holds the right text value
        /// </summary>
        public string RightText
        {
            get => rightText;
            set
            {
                rightText = value;
                RaisePropertyChanged(nameof(RightText));
            }
        }

        /// <summary>
        /// Add/Edit the vehicle command
        /// </summary>
        public Command AddEditVehicleCommand { get; set; }
        #endregion
        #region -- Private variable --
        /// <summary>
        /// These defaults describe add mode; OnNavigatedTo replaces the title and right text when a
        /// vehicle is passed in for editing.
        /// </summary>
        private bool showDefault = true;
        private string title = AppResources.AddVehicle;
        private string rightText = AppResources.Save;
        #endregion
        #region -- Constructor --
        /// <summary>
        /// constructor to initialize the ViewModal
        /// </summary>
        public AddEditVehicleViewModel(INavigationService navigationService) : base(navigationService)
        {
            AddEditVehicleCommand = new Command<string>(OnAddEditVehicleCommand);
        }
        #endregion


        #region -- Private helpers --

        /// <summary>
        /// Functions to redirect to the respective task
        /// </summary>
        /// <param name="obj"></param>
        private void OnAddEditVehicleCommand(string obj)
        {
            // A null parameter is ignored; every other value is matched with case-sensitive Equals
            // against the resource captions below.
            if (obj == null)
            {
                return;
            }
            switch (obj)
            {
                case var value when value.Equals(AppResources.Save):
                    OnAddEditVRN();
                    break;
                case var value when value.Equals(AppResources.Back):
                    HandleGoBack();
                    break;
                case var value when value.Equals(AppResources.Close):
                // The popups built in this class are given AddEditVehicleCommand, so pressing
                // their buttons sends the caption back into this switch.
                case var value1 when value1.Equals(AppResources.YesPopup):
                case var value6 when value6.Equals(AppResources.Cancel):
                case var value0 when value0.Equals(AppResources.OkPopup):
                    CloseValidatorAlert();
                    break;
                // This is the confirm button of the unsaved-changes popup from HandleGoBack, so it
                // drops the edits and leaves the page.
                case var value when value.Equals(AppResources.OkCloseApp):
                    CloseValidatorAlert();
                    SessionManager.Instance.SelectedVehicle = null;
                    NavigationService.GoBackAsync();
                    break;
                case var value when value.Equals(AppResources.AutoPayMoreInfo):
                    ShowAutoPayInfo();
                    break;
            }
        }
        private async void OnAddEditVRN()
        {
            IsBusy = true;
            // Add mode is detected from the right-hand button text, compared case-insensitively,
            // because OnNavigatedTo changes that text to Update only when editing.
            var isAdd = string.Compare(RightText, AppResources.Save, true) == 0;

            var isSave = await IsValidVehicleDetail(isAdd);

            if (isSave == false)
            {
                // Each early return resets IsBusy here, because only AddEditCustomerVehicle resets
                // it on the service path.
                IsBusy = false;

                return;
            }

            var isValidAutoPayChange = CheckAutoPayLogic(isAdd);

            if (!isValidAutoPayChange)
            {
                // When auto-pay cannot be turned on, the form falls back to No; setting NoChecked
                // also clears yesChecked and isAutoPay through CardLaterClicked.
                IsAutoPay = false;
                NoChecked = true;
                IsBusy = false;
                return;
            }

            bool isBackRequired;
            if (isAdd)
            {
                isBackRequired = await AddEditCustomerVehicle(true);
            }
            else
            {
                // The selected vehicle is changed in place only after the service call succeeds,
                // so unsaved values do not stay on it.
                isBackRequired = await AddEditCustomerVehicle(false);
                if (isBackRequired)
                {
                    SelectedVehicleItem.DefaultEnabled = setAsDefault;
                    SelectedVehicleItem.VRM = vehicleNo;
                    SelectedVehicleItem.AutoPayEnabled = isAutoPay;
                }
            }

            if (isBackRequired)
            {
                await NavigationService.GoBackAsync();
            }
        }

        /// <summary>
        /// Returns false only when the user is turning auto-pay on and the card status is Expired
        /// or No_Card. Turning it off with a bad card shows a notice but still allows the save.
        /// </summary>
        private bool CheckAutoPayLogic(bool isAdd)
        {
            // An add without auto-pay, or an edit that leaves the flag unchanged, needs no card
            // check. So in add mode the disabling popups below are never reached.
            if (isAdd)
            {
                if (!IsAutoPay)
                {
                    return true;
                }
            }

            else
            {
                if (SelectedVehicleItem.AutoPayEnabled == IsAutoPay)
                {
                    return true;
                }
            }

            var expired = CustomerHasValidCard();

            if (!IsAutoPay)
            {
                if (expired == CardStatus.Expired)
                {
                    AutoPayDisableExpiredCardPopup();
                    return true;
                }

                if (expired == CardStatus.No_Card)
                {
                    AutoPayDisableNoCardPopup();
                    return true;
                }
            }

            else
            {
                if (expired == CardStatus.Expired)
                {
                    AutoPayEnableExpiredCardPopup();
                    return false;
                }

                if (expired == CardStatus.No_Card)
                {
                    AutoPayEnableNoCardPopup();
                    return false;
                }
            }

            return true;
        }

        private async Task<bool> AddEditCustomerVehicle(bool isAdd)
        {
            // Copies the session list into a new list, so adding or removing entries does not
            // change the session list's membership until the service call succeeds.
            var editedCustomerVehicleData = new List<CustomerVehicle>();
            editedCustomerVehicleData.AddRange(SessionManager.Instance.CustomerVehicle);

            if (isAdd)
            {
                var id = GetVRNID();
                editedCustomerVehicleData.Add(new CustomerVehicle { VRM = vehicleNo, DefaultEnabled = SetAsDefault, AutoPayEnabled = IsAutoPay, VRMId = id });
            }
            else
            {
                // An edit replaces the entry with a new object that keeps VRMId, FriendlyName and
                // VehicleType, so the edited vehicle moves to the end of the list.
                editedCustomerVehicleData.Remove(selectedVehicleItem);
                editedCustomerVehicleData.Add(new CustomerVehicle { VRM = vehicleNo, DefaultEnabled = SetAsDefault, AutoPayEnabled = IsAutoPay, VRMId = SelectedVehicleItem.VRMId, FriendlyName = SelectedVehicleItem.FriendlyName, VehicleType = SelectedVehicleItem.VehicleType });
            }

            if (setAsDefault)
            {
                SetNewDefaultVehicle(editedCustomerVehicleData, vehicleNo);
            }

            // The service receives the full vehicle list with the customer id, serialized to JSON,
            // rather than just the changed vehicle.
            var value = await ServiceHelper.UpdateVRMService(JsonConvert.SerializeObject(new CustomerVehicleRequest { customerId = SessionManager.Instance.CustomerDetail.CustomerId, vehicles = editedCustomerVehicleData }));

            if (value.HelperResponseState == ServiceResponseState.Success)
            {
                SessionManager.Instance.CustomerVehicle = editedCustomerVehicleData;
                IsBusy = false;
                return true;
            }

            else if (value.HelperResponseState == ServiceResponseState.Fail)
            {
                var responseData = value.HelperResponseObject;
                IsBusy = false;
                // The service reports that this VRM already has auto-pay elsewhere, so auto-pay is
                // switched off on the form and on the edit baseline. The check box fields are not
                // changed.
                if (responseData.ResponseCode == UpdateVRMResponseCode.AUTOPAY_VRM_IN_USE)
                {
                    AutoPayEnableVRMInUsePopUp();
                    IsAutoPay = false;
                    if (CurrentEditVRM != null)
                    {
                        CurrentEditVRM.AutoPayEnabled = false;
                    }
                }
                else
                {
                    PopupHelper.ValidateAlertPopup(AppResources.Alert, AppResources.SomethingWentWrongMsg, AddEditVehicleCommand, AppResources.Back, null, null, AppResources.OkPopup, null, null, null);
                }
                return false;
            }

            else if (value.HelperResponseState == ServiceResponseState.None)
            {
                IsBusy = false;
                PopupHelper.ServiceNotAvailableAlert(AppResources.Alert, BaseViewModelCommand);
                return false;
            }
            // Any response state other than Success, Fail or None leaves the page open without
            // clearing IsBusy.
            return false;
        }

        /// <summary>
        /// Makes the vehicle with VRM equal to reg the only default, then renumbers the ids in list
        /// order. For example, with [A default, B, C] and reg C: A gets VRM1, B gets VRM2 and C
        /// gets DefaultVRMId.
        /// </summary>
        private List<CustomerVehicle> SetNewDefaultVehicle(List<CustomerVehicle> vehicles, string reg)
        {
            if (!setAsDefault)
            {
                return vehicles;
            }

            var selectedVehicle = vehicles.Where(item => item.VRM == reg).FirstOrDefault();

            var defaultVehicle = vehicles.Where(item => item.DefaultEnabled).FirstOrDefault();
            // If the chosen vehicle is already the default, the ids and flags are kept as they
            // are.
            if (defaultVehicle.VRM == selectedVehicle.VRM)
            {
                return vehicles;
            }

            // Non-default vehicles take these three ids in this order, one each; each is removed
            // from the list once it has been handed out.
            var idList = new List<string>();
            idList.Add(FirebaseEventManager.VRM1);
            idList.Add(FirebaseEventManager.VRM2);
            idList.Add(FirebaseEventManager.VRM3);

            foreach (var vehicle in vehicles)
            {
                if (vehicle == selectedVehicle)
                {
                    vehicle.DefaultEnabled = true;
                    vehicle.VRMId = FirebaseEventManager.DefaultVRMId;
                }
                else
                {
                    vehicle.DefaultEnabled = false;
                    vehicle.VRMId = idList.First();
                    idList.Remove(vehicle.VRMId);
                }
            }

            return vehicles;
        }

        /// <summary>
        /// Returns the first of the four slot ids that no session vehicle uses, or null when all
        /// four are taken. For example, if DefaultVRMId and VRM1 are in use, it returns VRM2.
        /// </summary>
        private string GetVRNID()
        {
            var idList = new List<string>();
            idList.Add(FirebaseEventManager.DefaultVRMId);
            idList.Add(FirebaseEventManager.VRM1);
            idList.Add(FirebaseEventManager.VRM2);
            idList.Add(FirebaseEventManager.VRM3);

            foreach (var vehicle in SessionManager.Instance.CustomerVehicle)
            {
                idList.Remove(vehicle.VRMId);
            }

            return idList.FirstOrDefault();
        }

        /// <summary>
        /// Writes the backing fields directly so the NoChecked setter does not call back into
        /// CardLaterClicked. Only NoChecked is raised here; the YesChecked setter raises its own
        /// change afterwards.
        /// </summary>
        private void AutoPayClicked()
        {
            if (yesChecked)
            {
                noChecked = false;
                isAutoPay = true;
            }
            else
            {
                noChecked = true;
                isAutoPay = false;
            }
            RaisePropertyChanged(nameof(NoChecked));
        }
        /// <summary>
        /// Mirrors AutoPayClicked: the two boxes always end opposite each other, and isAutoPay
        /// follows the Yes box.
        /// </summary>
        private void CardLaterClicked()
        {
            if (noChecked)
            {
                yesChecked = false;
                isAutoPay = false;
            }
            else
            {
                yesChecked = true;
                isAutoPay = true;
            }
            RaisePropertyChanged(nameof(YesChecked));
        }

        /// <summary>
        /// Validates the entered vehicle details and shows an alert for the first failing check
        /// </summary>
        /// <param name="isAdd"></param>
        private async Task<bool> IsValidVehicleDetail(bool isAdd)
        {
            // The checks run in this order and stop at the first failure. An unchanged form leaves
            // the page before the format and duplicate checks run.
            if (string.IsNullOrEmpty(VehicleNo))
            {
                await PopupHelper.ValidateAlertPopup(AppResources.EnterVehicleNumber, AppResources.WrongMsg, AddEditVehicleCommand, AppResources.Back, null, null, AppResources.Close, null, null, AppResources.AlertIconAlligned);
                return false;
            }

            if (!CheckAnyDataChange())
            {
                // Returning false also stops OnAddEditVRN, which is why leaving the page without
                // saving is handled inside this validation step.
                SessionManager.Instance.SelectedVehicle = null;
                NavigationService.GoBackAsync();
                return false;
            }

            if (!noChecked && !yesChecked)
            {
                await PopupHelper.ValidateAlertPopup(AppResources.SelectAutoPayOption, AppResources.WrongMsg, AddEditVehicleCommand, AppResources.Back, null, null, AppResources.Close, null, null, AppResources.AlertIconAlligned);
                return false;
            }

            if (!Validator.isValidVRM(VehicleNo))
            {
                await PopupHelper.ValidateAlertPopup(AppResources.InvalidVehicleNumber, AppResources.WrongMsg, AddEditVehicleCommand, AppResources.Back, null, null, AppResources.Close, null, null, null);
                return false;
            }

            if (await IsDuplicateVRM(isAdd))
            {
                await PopupHelper.ValidateAlertPopup(AppResources.VrmAlreadyExistsTitle, AppResources.WrongMsg, AddEditVehicleCommand, AppResources.Back, null, null, AppResources.Close, null, null, null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Matches the VRM exactly, so case counts. When editing, entries whose VRM equals the
        /// original number are skipped, so saving an edit that keeps its own number is not a
        /// duplicate.
        /// </summary>
        public async Task<bool> IsDuplicateVRM(bool isAdd)
        {
            // A null or empty session list means there is nothing to duplicate.
            if (SessionManager.Instance.CustomerVehicle != null && SessionManager.Instance.CustomerVehicle.Count > 0)
            {
                CustomerVehicle CustomerVehicleData = null;

                if (isAdd)
                {
                    CustomerVehicleData = SessionManager.Instance.CustomerVehicle.Where(item => item.VRM == VehicleNo).FirstOrDefault();
                }
                else
                {
                    CustomerVehicleData = SessionManager.Instance.CustomerVehicle.Where(item => item.VRM != CurrentEditVRM.VRM && item.VRM == VehicleNo).FirstOrDefault();
                }

                if (CustomerVehicleData != null)
                {
                    return true;
                }
            }
            return false;
        }


        #endregion
        #region -- Overrides --
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            NavigationPageParameters = parameters;
            // ShowDefault is optional and keeps its default of true when the parameter is missing.
            if (parameters.ContainsKey(AppResources.SelectedVehicleItem))
            {
                SelectedVehicleItem = parameters.GetValue<CustomerVehicle>(AppResources.SelectedVehicleItem);
                SessionManager.Instance.SelectedVehicle = SelectedVehicleItem;
            }
            if (parameters.ContainsKey(AppResources.ShowDefault))
            {
                ShowDefault = parameters.GetValue<bool>(AppResources.ShowDefault);
            }
            // Switching RightText to Update is what puts OnAddEditVRN, CheckAnyDataChange and
            // IsValidVehicleDetail into edit mode.
            if (SelectedVehicleItem != null)
            {
                Title = AppResources.EditCarTitle;
                RightText = AppResources.Update;
                VehicleNo = SelectedVehicleItem.VRM;
                SetAsDefault = SelectedVehicleItem.DefaultEnabled;
                IsAutoPay = SelectedVehicleItem.AutoPayEnabled;
                // The last setter decides the state. With AutoPayEnabled true, NoChecked = true
                // first clears Yes, then YesChecked = true sets Yes, clears No and sets isAutoPay.
                // With false, the two steps run the other way round and end on No.
                NoChecked = SelectedVehicleItem.AutoPayEnabled;
                YesChecked = SelectedVehicleItem.AutoPayEnabled;
                // CurrentEditVRM points at the same object as SelectedVehicleItem. OnAddEditVRN
                // changes that object only after a successful save, so it keeps the saved values
                // to compare against.
                CurrentEditVRM = SelectedVehicleItem;
            }
        }
        #endregion
        /// <summary>
        /// If anything changed, a confirm popup is shown: its OkCloseApp button leaves through the
        /// command switch and its Cancel button just closes the popup. Otherwise the page closes at
        /// once.
        /// </summary>
        public async void HandleGoBack()
        {
            if (CheckAnyDataChange())
            {
                await PopupHelper.ValidateAlertPopup(AppResources.UnsavedChanges, AppResources.SureBackMsg, AddEditVehicleCommand, AppResources.LeaveBack, AppResources.Stay, null, AppResources.OkCloseApp, AppResources.Cancel, null, AppResources.AlertIconAlligned);
            }
            else
            {
                SessionManager.Instance.SelectedVehicle = null;
                await NavigationService.GoBackAsync();
            }
        }
        private bool CheckAnyDataChange()
        {
            var result = false;
            // In add mode any typed vehicle number counts as a change, even if auto-pay or default
            // were left alone.
            if (RightText == AppResources.Save)
            {
                if (!string.IsNullOrEmpty(VehicleNo))
                {
                    result = true;
                }
            }
            else if (RightText == AppResources.Update)
            {
                // In update mode it is a change if the VRM differs ignoring case, or if either the
                // default flag or the auto-pay flag differs from the saved vehicle.
                if ((CurrentEditVRM != null && string.Compare(CurrentEditVRM.VRM, VehicleNo, true) != 0 || CurrentEditVRM.DefaultEnabled != SetAsDefault) || CurrentEditVRM.AutoPayEnabled != IsAutoPay)
                {
                    result = true;
                }
            }
            return result;
        }

        #region Local Variables
        string vehicleNo;
        bool noChecked;
        bool yesChecked;
        bool setAsDefault;
        bool isAutoPay;
        private CustomerVehicle selectedVehicleItem;
        /// <summary>
        /// The vehicle as loaded for editing. It is the baseline for change detection and for the
        /// duplicate check, and stays null in add mode.
        /// </summary>
        private CustomerVehicle CurrentEditVRM;
        #endregion
    }
}
