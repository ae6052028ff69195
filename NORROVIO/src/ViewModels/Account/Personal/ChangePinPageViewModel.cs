/*
 * Drives a PIN-change screen where the user enters the old PIN, a new PIN and a confirmation. When
 * the OtpOkCommand key arrives, CheckValidationData runs an ordered chain of checks, and any
 * failure shows an alert popup and stops the chain. If every check passes, the confirmation is
 * written to secure storage under the saved-PIN key and a success popup is shown. A single
 * ChangePinCommand receives string keys and routes them to handlers, and each popup is handed that
 * command along with the key for its button.
 */
using NORROVIO.Helper;
using Prism.Navigation;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NORROVIO.ViewModels.Account.Personal
{
    public class ChangePinPageViewModel : BaseViewModel
    {
        string oldPin;
        public string OldPin
        {
            get { return oldPin; }
            set
            {
                oldPin = value;
                RaisePropertyChanged(); ;
            }
        }

        string newPin;
        public string NewPin
        {
            get { return newPin; }
            set
            {
                newPin = value;
                RaisePropertyChanged();
            }
        }

        string confirmNewPin;
        public string ConfirmNewPin
        {
            get { return confirmNewPin; }
            set
            {
                confirmNewPin = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Filled by GetData, which the constructor does not await, so it is null until the storage
        /// read finishes; a null value never compares equal to a non-empty old PIN.
        /// </summary>
        string SavedPin { get; set; }

        /// <summary>
        /// Counts wrong old-PIN entries across calls to CheckValidationData and is never reset
        /// here.
        /// </summary>
        int ValidationCount { get; set; }

        public Command ChangePinCommand { get; set; }

        public ChangePinPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            // Command<string> so the popup button key arrives as the string parameter for
            // ChangePinCommandClossed.
            ChangePinCommand = new Command<string>(ChangePinCommandClossed);
            // Runs as async void, so construction returns before SavedPin is loaded.
            GetData();
        }

        async void GetData()
        {
            SavedPin = await SettingHelper.GetSecureStorageValue(StringResource.SavedGlobalPin);
        }

        /// <summary>
        /// Keys that match none of the cases are ignored.
        /// </summary>
        void ChangePinCommandClossed(string param)
        {
            switch (param)
            {
                case StringResource.OtpOkCommand:
                    OtpOkCommandAsync();
                    break;
                case StringResource.ValidatorCancelCommand:
                    ValidatorCancelCommand();
                    break;
                case StringResource.ValidatorOkCommand:
                    ValidatorOkCommand();
                    break;
                case StringResource.HomePageCommand:
                    HomePageCommand();
                    break;
            }
        }

        /// <summary>
        /// Reached after too many wrong old PINs; the absolute URI makes Prism reset the navigation
        /// stack to the main page.
        /// </summary>
        async void HomePageCommand()
        {
            CloseValidatorAlert();
            _ = await NavigationService.NavigateAsync(new Uri(StringResource.MainPage, UriKind.Absolute), NavigationPageParameters);
        }

        /// <summary>
        /// Reached from the success popup: closes both alerts, empties the inputs, then opens the
        /// master page through the base class.
        /// </summary>
        void ValidatorOkCommand()
        {
            CloseValidatorAlert();
            PopupHelper.CloseRegisterSuccessAlert();
            ClearUserData();
            OpenMasterPage();
        }

        /// <summary>
        /// Each setter raises PropertyChanged, so bound entry fields are cleared on screen as well.
        /// </summary>
        void ClearUserData()
        {
            OldPin = string.Empty;
            NewPin = string.Empty;
            ConfirmNewPin = string.Empty;
        }

        void ValidatorCancelCommand()
        {
            CloseValidatorAlert();
        }

        async void OtpOkCommandAsync()
        {
            if (await CheckValidationData())
            {
                // Stores ConfirmNewPin, which at this point equals NewPin ignoring case.
                await SettingHelper.StoreSecureStorageAsync(StringResource.SavedGlobalPin, ConfirmNewPin);

                // Only rewrites the preference when it already exists, so a missing fingerprint
                // setting stays missing.
                if (Preferences.ContainsKey(StringResource.FingerprintEnable))
                {
                    Preferences.Set(StringResource.FingerprintEnable, true);
                };
                string firstname = await SettingHelper.GetSecureStorageValue(StringResource.SavedFirstname);
                string header = StringResource.RegisterSuccessAlertTitile;
                string title = StringResource.RegisterSuccessAlertMessage;
                // The stored first name fills the placeholder in the confirmation message.
                string message = string.Format(StringResource.RegisterSuccessAlertConfrimMessage, firstname);
                _ = await PopupHelper.ValidateAlertPopup(header, title, ChangePinCommand, StringResource.NordanixBackground, null, null, StringResource.ValidatorOkCommand, null, null, message);
            }
        }

        /// <summary>
        /// Checks run in a fixed order: emptiness comes first so the later Trim calls never see
        /// null, and only the first failing check shows its popup before returning false.
        /// </summary>
        async Task<bool> CheckValidationData()
        {
            if (string.IsNullOrEmpty(OldPin))
            {
                _ = await PopupHelper.ValidateAlertPopup(StringResource.ErrorAlertTitle, StringResource.InputErrorMessage, ChangePinCommand, StringResource.NordanixBackground, null, null, StringResource.ValidatorCancelCommand, null, null, StringResource.OkCommand);

                return false;
            }
            if (string.IsNullOrEmpty(NewPin))
            {
                _ = await PopupHelper.ValidateAlertPopup(StringResource.WarnningAlertTile1, StringResource.InputErrorMessage, ChangePinCommand, StringResource.NordanixBackground, null, null, StringResource.ValidatorCancelCommand, null, null, StringResource.OkCommand);

                return false;
            }
            if (string.IsNullOrEmpty(ConfirmNewPin))
            {
                _ = await PopupHelper.ValidateAlertPopup(StringResource.WarnningAlertTile2, StringResource.InputErrorMessage, ChangePinCommand, StringResource.NordanixBackground, null, null, StringResource.ValidatorCancelCommand, null, null, StringResource.OkCommand);

                return false;
            }
            // Length is measured after trimming, so "123 " trims to "123" and fails with length 3.
            if (OldPin.Trim().Length != 4)
            {
                _ = await PopupHelper.ValidateAlertPopup(StringResource.WarnningAlertTile3, StringResource.InputErrorMessage, ChangePinCommand, StringResource.NordanixBackground, null, null, StringResource.ValidatorCancelCommand, null, null, StringResource.OkCommand);

                return false;
            }
            // Case-insensitive comparison. Trace: the first mismatch shows a popup and
            // ValidationCount becomes 1, the second makes it 2, and the third finds 2, clears the
            // fields and offers the HomePageCommand key. Because the count stays at 2, every later
            // mismatch takes that path too.
            if (string.Compare(SavedPin, OldPin, true) != 0)
            {
                if (ValidationCount >= 2)
                {
                    ClearUserData();
                    _ = await PopupHelper.ValidateAlertPopup(StringResource.CheckingAlertTile1, StringResource.InputErrorMessage, ChangePinCommand, StringResource.NordanixBackground, null, null, StringResource.HomePageCommand, null, null, StringResource.OkCommand);

                    return false;
                }
                _ = await PopupHelper.ValidateAlertPopup(StringResource.CheckingAlerageTile2, StringResource.InputErrorMessage, ChangePinCommand, StringResource.NordanixBackground, null, null, StringResource.ValidatorCancelCommand, null, null, StringResource.OkCommand);
                ValidationCount = ValidationCount + 1;

                return false;
            }
            // The new PIN is only length-checked after the old PIN has matched SavedPin.
            if (NewPin.Trim().Length != 4)
            {
                _ = await PopupHelper.ValidateAlertPopup(StringResource.WarnningAlertTile4, StringResource.InputErrorMessage, ChangePinCommand, StringResource.NordanixBackground, null, null, StringResource.ValidatorCancelCommand, null, null, StringResource.OkCommand);

                return false;
            }
            if (ConfirmNewPin.Trim().Length != 4)
            {
                _ = await PopupHelper.ValidateAlertPopup(StringResource.WarnningAlertTile5, StringResource.InputErrorMessage, ChangePinCommand, StringResource.NordanixBackground, null, null, StringResource.ValidatorCancelCommand, null, null, StringResource.OkCommand);
                return false;
            }
            // Rejects a new PIN equal to the old one, ignoring case.
            if (string.Compare(oldPin, NewPin, true) == 0)
            {
                _ = await PopupHelper.ValidateAlertPopup(StringResource.CheckingAlertTile2, StringResource.InputErrorMessage, ChangePinCommand, StringResource.NordanixBackground, null, null, StringResource.ValidatorCancelCommand, null, null, StringResource.OkCommand);
                
                return false;
            }
            // The confirmation must equal the new PIN, ignoring case, before the method returns
            // true.
            if (string.Compare(NewPin, ConfirmNewPin, true) != 0)
            {
                _ = await PopupHelper.ValidateAlertPopup(StringResource.CheckingAlertTile3, StringResource.InputErrorMessage, ChangePinCommand, StringResource.NordanixBackground, null, null, StringResource.ValidatorCancelCommand, null, null, StringResource.OkCommand);
                return false;
            }

            return true;
        }
    }
}
