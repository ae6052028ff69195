/*
 * Drives a page that either changes a signed-in user's password or, when opened with the reset
 * key, sets a new password during a reset flow. Buttons and alert replies are string keys sent to
 * ChangePasswordCommand, whose dispatcher routes each key to a handler; most popups here are
 * created with that same command, so their button keys come back through it. On OK, the local
 * input checks run first, then (outside reset) the current password is verified by a login call,
 * then the new password is sent as a patch request, and a success popup leads to the menu or to
 * the login page. IsResetPassword, set in OnNavigatedTo, turns the two fields into new and confirm
 * password and changes which checks and service arguments apply. ValidationCount tracks dismissed
 * wrong-password alerts, so that once two have been dismissed the next failure offers only a route
 * to login.
 */
using NORROVIO.Helper;
using NORROVIO.Models;
using NORROVIO.Utilities;
using Newtonsoft.Json;
using Prism.Navigation;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NORROVIO.ViewModels.Account.Personal
{
    public class ChangePasswordPageViewModel : BaseViewModel
    {
        #region Public Properties
        /// <summary>
        /// Set true in OnNavigatedTo when the reset key is present; it switches the validation
        /// rules, the meaning of the two fields and the session arguments that IsChangePassword
        /// sends.
        /// </summary>
        public bool IsResetPassword { get; set; }
        /// <summary>
        /// Gets or sets the current password.
        /// </summary>
        /// <value>The current password.</value>
        public string CurrentPassword
        {
            get => currentPassword;
            set
            {
                currentPassword = value;
                RaisePropertyChanged(nameof(CurrentPassword));
            }
        }

        /// <summary>
        /// Gets or sets the new password.
        /// </summary>
        /// <value>The new password.</value>
        public string NewPassword
        {
            get => newPassword;
            set
            {
                newPassword = value;
                RaisePropertyChanged(nameof(NewPassword));
            }
        }

        /// <summary>
        /// Gets or sets the new show hide text.
        /// </summary>
        /// <value>The new show hide text.</value>
        public string NewShowHideText
        {
            get => newShowHideText;
            set
            {
                newShowHideText = value;
                RaisePropertyChanged(nameof(NewShowHideText));
            }
        }

        /// <summary>
        /// Gets or sets the current show hide text.
        /// </summary>
        /// <value>The current show hide text.</value>
        public string CurrentShowHideText
        {
            get => currentShowHideText;
            set
            {
                currentShowHideText = value;
                RaisePropertyChanged(nameof(CurrentShowHideText));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is current password.
        /// </summary>
        /// <value><c>true</c> if this instance is current password; otherwise, <c>false</c>.</value>
        public bool IsCurrentPassword
        {
            // On Android, each toggle sets the font size to 19.9 and queues ResetToDefault on the
            // main thread to restore 20, the workaround the comment below refers to.
            get => isCurrentPassword;
            set
            {
                isCurrentPassword = value;
                RaisePropertyChanged(nameof(IsCurrentPassword));
                //Workaround;https://forums.xamarin.com/discussion/94720/so-why-is-the-font-so-small-now
                if (Device.RuntimePlatform == Device.Android)
                {
                    EntryFontSize = 19.9;
                    Device.BeginInvokeOnMainThread(ResetToDefault);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is new password.
        /// </summary>
        /// <value><c>true</c> if this instance is new password; otherwise, <c>false</c>.</value>
        public bool IsNewPassword
        {
            // Same Android size change as IsCurrentPassword, restored by ResetToDefault1 instead.
            get => isNewPassword;
            set
            {
                isNewPassword = value;
                RaisePropertyChanged(nameof(IsNewPassword));
                //Workaround;https://forums.xamarin.com/discussion/94720/so-why-is-the-font-so-small-now
                if (Device.RuntimePlatform == Device.Android)
                {
                    EntryFontSize = 19.9;
                    Device.BeginInvokeOnMainThread(ResetToDefault1);
                }
            }
        }

        /// <summary>
        /// Gets or sets the entry font family.
        /// </summary>
        /// <value>The entry font family.</value>
        public string EntryFontFamily
        {
            get => entryFontFamily;
            set
            {
                entryFontFamily = value;
                RaisePropertyChanged(nameof(EntryFontFamily));
            }
        }

        /// <summary>
        /// Gets or sets the size of the entry font.
        /// </summary>
        /// <value>The size of the entry font.</value>
        public double EntryFontSize
        {
            get => entryFontSize;
            set
            {
                entryFontSize = value;
                RaisePropertyChanged(nameof(EntryFontSize));
            }
        }

        /// <summary>
        /// Gets or sets the header left text.
        /// </summary>
        /// <value>The header left text.</value>
        public string HeaderLeftText
        {
            get => headerLeftText;
            set
            {
                headerLeftText = value;
                RaisePropertyChanged(nameof(HeaderLeftText));
            }
        }

        /// <summary>
        /// Gets or sets the header title.
        /// </summary>
        /// <value>The header title.</value>
        public string HeaderTitle
        {
            get => headerTitle;
            set
            {
                headerTitle = value;
                RaisePropertyChanged(nameof(HeaderTitle));
            }
        }

        /// <summary>
        /// Gets or sets the place holder1.
        /// </summary>
        /// <value>The place holder1.</value>
        public string PlaceHolder1
        {
            get => placeHolder1;
            set
            {
                placeHolder1 = value;
                RaisePropertyChanged(nameof(PlaceHolder1));
            }
        }
        /// <summary>
        /// Gets or sets the place holder2.
        /// </summary>
        /// <value>The place holder2.</value>
        public string PlaceHolder2
        {
            get => placeHolder2;
            set
            {
                placeHolder2 = value;
                RaisePropertyChanged(nameof(PlaceHolder2));
            }
        }

        /// <summary>
        /// Counts dismissed incorrect-current-password alerts and is capped at 2 by
        /// OnIncorrectPasswordCommand; once it reaches 2, IsCurrentPasswordValid shows an alert
        /// that leads to login instead of a retry.
        /// </summary>
        int ValidationCount
        {
            get;
            set;
        }
        #endregion


        #region Public commands
        /// <summary>
        /// Gets or sets the change password command.
        /// </summary>
        /// <value>The change password command.</value>
        public Command ChangePasswordCommand { get; set; }
        #endregion


        #region Private Variables
        string currentPassword;
        string newPassword;
        string newShowHideText = Constants.ShowText;
        string currentShowHideText = Constants.ShowText;
        /// <summary>
        /// Both flags start true, paired with the ShowText labels above; the show/hide handlers
        /// keep each flag and its label in step.
        /// </summary>
        bool isCurrentPassword = true;
        bool isNewPassword = true;
        string entryFontFamily = Constants.PNCRegularFont;
        double entryFontSize = 20;
        string headerLeftText = Constants.CANCEL;
        string headerTitle = Constants.ChangePassword;
        string placeHolder1 = Constants.CurrentPassword;
        string placeHolder2 = Constants.NewPassword;
        /// <summary>
        /// Holds the failure payload of the last failed service call; IsCurrentPasswordValid may
        /// rewrite its ErrorMessage.
        /// </summary>
        APIResponseModel _failureObject;
        #endregion

        #region Constructor
        public ChangePasswordPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            // The command takes a string key, and the popups below pass ChangePasswordCommand so
            // the chosen button key is routed back into OnChangePasswordCommand(string).
            ChangePasswordCommand = new Command<string>(OnChangePasswordCommand);

        }
        #endregion


        #region Overridden Methods
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Only the presence of the reset key matters; its value is not read. In reset mode the
            // header's left text is blanked, the first field becomes the new password and the
            // second its confirmation, and the reset session is checked at once.
            if (parameters.ContainsKey(AppResources.ResetPasswordKey))
            {
                IsResetPassword = true;
                HeaderLeftText = string.Empty;
                HeaderTitle = Constants.ResetPasswordHeader;
                PlaceHolder1= Constants.NewPassword;
                PlaceHolder2 = Constants.ConfirmNewPassword;
                OnChangePasswordCommand();
            }
            base.OnNavigatedTo(parameters);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Called when [change password command].
        /// </summary>
        async void OnChangePasswordCommand()
        {
            // Checks the reset session on the server; if it is no longer short-session active, a
            // timeout alert is shown whose OK key, SessionTimeoutOKCommand, routes to
            // OnLoginCommand. An active session leaves the page usable with no popup.
            if (SettingHelper.IsConnected())
            {
                IsBusy = true;
                ServiceHelperAPIResponseModel serviceHelperAPIResponseModel = await ServiceHelper.GetSessionByToken(SessionManager.Instance.ResetSessionId);
                if (serviceHelperAPIResponseModel.HelperResponseState == ServiceResponseState.Success)
                {
                    IsBusy = false;
                    SessionTokenModel sessionTokenModel = serviceHelperAPIResponseModel.HelperSuccessObject as SessionTokenModel;
                    if (!sessionTokenModel.ShortSessionActive)
                    {
                        await PopupHelper.ValidateAlertPopup(Constants.SESSION_TIMEOUT_ERROR, Constants.AlertTitle, ChangePasswordCommand, Constants.OK, null, null, Constants.SessionTimeoutOKCommand, null, null, Constants.WarningIcon);
                    }
                }
                else
                {
                    IsBusy = false;
                    // A failed session lookup shows the service-unavailable alert through the base
                    // command.
                    PopupHelper.ServiceNotAvailableAlert(Constants.Error, BaseViewModelCommand);
                }
            }
            else
        {
            // With no connection the session is not checked and only the connectivity alert is
            // shown.
            PopupHelper.InternetConnectionAlert(Constants.Error, BaseViewModelCommand);
        }
    }

    /// <summary>
    /// Called when [command].
    /// </summary>
    /// <param name="buttonName">Name of the button.</param>
    void OnChangePasswordCommand(string buttonName)
    {
        // Keys not listed reach the default branch and are ignored; SessionTimeoutOKCommand and
        // LoginCommand share the login path.
        switch (buttonName)
        {
            case Constants.CancelCommand:
                OnCancelCommand();
                break;
            case Constants.CurrentPasswordShowHideCommand:
                OnCurrentPasswordShowHideCommand();
                break;
            case Constants.NewPasswordShowHideCommand:
                OnNewPasswordShowHideCommand();
                break;
            case Constants.OKCommand:
                OnOkCommand();
                break;
            case Constants.ValidationAlertOKCommand:
                OnValidationAlertCommand();
                break;
            case Constants.PasswordChangedOKCommand:
                OnPasswordChangedCommand();
                break;
            case Constants.IncorrectPasswordOKCommand:
                OnIncorrectPasswordCommand();
                break;
            case Constants.SessionTimeoutOKCommand:
            case Constants.LoginCommand:
                OnLoginCommand();
                break;
            case Constants.CloseAlertCommand:
                CloseValidatorAlert();
                break;
            case Constants.NavigateToMenuCommand:
                OnNavigateMenuCommand();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Reached from the Discard button of the discard-changes popup built in OnCancelCommand.
    /// </summary>
    private void OnNavigateMenuCommand()
    {
        CloseValidatorAlert();
        OpenMasterPage();
    }

    /// <summary>
    /// Called when the login button to login according to new or reset password.
    /// </summary>
    void OnLoginCommand()
    {
        // Reached from the session-timeout alert and from the alert shown after the allowed
        // wrong-password attempts; user data is cleared before going to login.
        CloseValidatorAlert();
        ClearUserData();
        NavigateToLoginPage();
    }

    /// <summary>
    /// Called when [ok command].
    /// </summary>
    async void OnOkCommand()
    {
        // Steps stop at the first failure: local checks, then the login check of the current
        // password, which reset mode skips because the flag is seeded from IsResetPassword, then
        // the update call. Only when both pass is the success popup shown, and its OK routes to
        // OnPasswordChangedCommand.
        if (await IsOKCommandValid())
        {
            bool isCurrentPasswordValid = IsResetPassword;
            if (!isCurrentPasswordValid)
            {
                isCurrentPasswordValid = await IsCurrentPasswordValid();
            }
            if (isCurrentPasswordValid && await IsChangePassword())
            {
                await PopupHelper.ValidateAlertPopup(Constants.PasswordChangedSuccessfully, Constants.PasswordChangedTitle, ChangePasswordCommand, Constants.OK, null, null, Constants.PasswordChangedOKCommand, null, null, null);
            }
        }
    }
    async void OnCancelCommand()
    {
        // With both fields null or empty the page leaves straight to the menu; otherwise a discard
        // prompt is shown, with Keep Editing mapped to CloseAlertCommand and Discard to
        // NavigateToMenuCommand.
        if (string.IsNullOrEmpty(CurrentPassword) && string.IsNullOrEmpty(NewPassword))
        {
            OpenMasterPage();
        }
        else
        {
            await PopupHelper.ValidateAlertPopup(Constants.DiscardChangesMessage, Constants.DiscardChangesTitle, ChangePasswordCommand, Constants.KeepEditing, Constants.Discard, null, Constants.CloseAlertCommand, Constants.NavigateToMenuCommand, null, Constants.WarningIcon);
        }
    }
    /// <summary>
    /// Called when the wrong current password alert is closed.
    /// </summary>
    void OnIncorrectPasswordCommand()
    {
        CloseValidatorAlert();
        // Stops counting at 2; see ValidationCount for how that value changes the next failure
        // alert.
        if (ValidationCount != 2)
        {
            ValidationCount = ValidationCount + 1;
        }
    }
    /// <summary>
    /// Called when [currentPassword  show hide command].
    /// </summary>
    void OnCurrentPasswordShowHideCommand()
    {
        // Flips first, then picks the label from the new state: masked (true) shows the Show
        // label, unmasked shows Hide.
        IsCurrentPassword = !IsCurrentPassword;
        if (IsCurrentPassword)
        {
            CurrentShowHideText = Constants.ShowText;
        }
        else
        {
            CurrentShowHideText = Constants.HideText;
        }
    }
    void OnNewPasswordShowHideCommand()
    {
        // Same flip-then-label order as the current-password toggle, applied to the new-password
        // field.
        IsNewPassword = !IsNewPassword;
        if (IsNewPassword)
        {
            NewShowHideText = Constants.ShowText;
        }
        else
        {
            NewShowHideText = Constants.HideText;
        }
    }
    /// <summary>
    /// Called when the password changed alert is closed.
    /// </summary>
    void OnPasswordChangedCommand()
    {
        // Fields are cleared before leaving; a normal change returns to the menu, while a reset
        // goes to login so the user signs in with the new password.
        CloseValidatorAlert();
        ClearPasswordFields();
        if (!IsResetPassword)
        {
            OpenMasterPage();
        }
        else
        {
            NavigateToLoginPage();
        }
    }
    void ClearPasswordFields()
    {
        CurrentPassword = string.Empty;
        NewPassword = string.Empty;
    }
    void OnValidationAlertCommand()
    {
        CloseValidatorAlert();
    }
    /// <summary>
    /// Returns true only when the service reports Success; every failure path shows its own alert
    /// and returns false.
    /// </summary>
    async Task<bool> IsChangePassword()
    {
        bool isUpdateSuccess = false;
        IsBusy = true;
        // Patches the password property with NewPassword; in reset mode that field holds the
        // confirmation, which IsOKCommandValid has already required to equal CurrentPassword
        // exactly.
        List<PatchModel> lstPatchModel = Extensions.CreatePatchData(Constants.Password, NewPassword, null);
        string secureSessionToken;
        ServiceHelperAPIResponseModel serviceHelperAPIResponseModel;
        if (IsResetPassword)
        {
            // Reset mode needs both the reset session id and a token read from secure storage
            // under the forgot-password key; if either is missing or whitespace, the
            // service-unavailable alert is shown and false is returned without any call.
            string sessionIdToProceed = SessionManager.Instance.ResetSessionId;
            secureSessionToken = await SettingHelper.GetSecureStorageValue(SecureStorageConstants.FORGOT_PASSWORD_KEY);
            if (string.IsNullOrWhiteSpace(secureSessionToken) || string.IsNullOrWhiteSpace(sessionIdToProceed))
            {
                IsBusy = false;
                PopupHelper.ServiceNotAvailableAlert(Constants.Error, BaseViewModelCommand);
                return isUpdateSuccess;
            }
            serviceHelperAPIResponseModel = await ServiceHelper.GetAccountDetailService(JsonConvert.SerializeObject(lstPatchModel), sessionIdToProceed, secureSessionToken);
        }
        else
        {
            // A normal change passes null for both the session id and the token.
            serviceHelperAPIResponseModel = await ServiceHelper.GetAccountDetailService(JsonConvert.SerializeObject(lstPatchModel), null, null);
        }
        if (serviceHelperAPIResponseModel.HelperResponseState == ServiceResponseState.Success)
        {
            IsBusy = false;
            YourDetailResponse yourDetailResponse = (YourDetailResponse)serviceHelperAPIResponseModel.HelperSuccessObject;
            isUpdateSuccess = true;
        }
        else if (serviceHelperAPIResponseModel.HelperResponseState == ServiceResponseState.Fail)
        {
            _failureObject = serviceHelperAPIResponseModel.HelperFailureObject;
            // Shows the server's ErrorMessage when it has one, else its DisplayMessage; this popup
            // uses the base command, so its OK key is not handled by this class's dispatcher.
            await PopupHelper.ValidateAlertPopup(!string.IsNullOrEmpty(_failureObject.ErrorMessage) ? _failureObject.ErrorMessage : _failureObject.DisplayMessage, Constants.AlertTitle, BaseViewModelCommand, Constants.OK, null, null, Constants.AlertOKCommand, null, null, null);
            IsBusy = false;
        }
        else if (serviceHelperAPIResponseModel.HelperResponseState == ServiceResponseState.None)
        {
            // A None state means no usable response, so the generic service-unavailable alert is
            // shown.
            PopupHelper.ServiceNotAvailableAlert(Constants.Error, BaseViewModelCommand);
            IsBusy = false;
        }
        return isUpdateSuccess;
    }

    async Task<bool> IsCurrentPasswordValid()
    {
        bool isCurrentPasswordValid = false;
        // Verifies the current password by sending a login request with the stored account email
        // and CurrentPassword; a Success response means the password matches. The session must
        // hold customer details with account info for the email lookup.
        LoginModel loginModel = new LoginModel();
        loginModel.Email = SessionManager.Instance.CustomerDetail.MppAccountInfo.Email;
        loginModel.Password = CurrentPassword;
        IsBusy = true;
        ServiceHelperAPIResponseModel serviceHelperAPIResponseModel = await ServiceHelper.Login(JsonConvert.SerializeObject(loginModel));
        if (serviceHelperAPIResponseModel.HelperResponseState == ServiceResponseState.Success)
        {
            isCurrentPasswordValid = true;
        }
        else if (serviceHelperAPIResponseModel.HelperResponseState == ServiceResponseState.Fail)
        {
            _failureObject = serviceHelperAPIResponseModel.HelperFailureObject;
            IsBusy = false;
            // A case-insensitive match on this server code replaces it with the readable mismatch
            // text in _failureObject.
            if (string.Compare(_failureObject.ErrorMessage, "isCurrentPasswordFailed", true) == 0)
            {
                _failureObject.ErrorMessage = ValidationMessage.CurrentPasswordDoNotMatch;
            }

            // Example: first failure with count 0 shows CurrentPasswordError, and its OK raises
            // the count to 1; the second failure raises it to 2 the same way; the third shows the
            // alert whose OK key is LoginCommand, which sends the user to login.
            if (ValidationCount == 2)
            {
                await PopupHelper.ValidateAlertPopup(Constants.OldAndNewPasswordCannotBeSame, Constants.AlertTitle, ChangePasswordCommand, Constants.OK, null, null, Constants.LoginCommand, null, null, Constants.WarningIcon);

            }
            else
            {
                await PopupHelper.ValidateAlertPopup(Constants.CurrentPasswordError, Constants.AlertTitle, ChangePasswordCommand, Constants.OK, null, null, Constants.IncorrectPasswordOKCommand, null, null, Constants.WarningIcon);

            }
            isCurrentPasswordValid = false;

        }
        else if (serviceHelperAPIResponseModel.HelperResponseState == ServiceResponseState.None)
        {
            IsBusy = false;
            // A None state shows the service-unavailable alert and the check fails.
            PopupHelper.ServiceNotAvailableAlert(Constants.Error, BaseViewModelCommand);
            isCurrentPasswordValid = false;
        }
        return isCurrentPasswordValid;
    }

    /// <summary>
    /// Checks run in a fixed order and stop at the first failure, each showing one alert whose OK
    /// key only closes it; both fields must be non-empty to pass.
    /// </summary>
    async Task<bool> IsOKCommandValid()
    {
        // CurrentPassword must pass the strength check in both modes; in reset mode it is the new
        // password being set.
        if (!string.IsNullOrEmpty(CurrentPassword))
        {
            if (!Validator.isValidPassword(CurrentPassword))
            {
                await PopupHelper.ValidateAlertPopup(ValidationMessage.passwordInfo, Constants.AlertTitle, ChangePasswordCommand, Constants.OK, null, null, Constants.ValidationAlertOKCommand, null, null, Constants.WarningIcon);
                return false;
            }
        }
        else
        {
            // Empty-field messages follow the field's role: in reset mode the first field asks for
            // the new password and the second for its confirmation.
            string messageToShow = IsResetPassword ? Constants.PleaseEnterNewPassword : Constants.PleaseEnterCurrentPassword;
            await PopupHelper.ValidateAlertPopup(messageToShow, Constants.AlertTitle, ChangePasswordCommand, Constants.OK, null, null, Constants.ValidationAlertOKCommand, null, null, Constants.WarningIcon);
            return false;
        }

        if (!string.IsNullOrEmpty(NewPassword))
        {
            //For reset Password, there is no validation for the password strength, this case is added because of the existing user might have created weak passwords
            if (!IsResetPassword)
            {
                if (!Validator.isValidPassword(NewPassword))
                {
                    await PopupHelper.ValidateAlertPopup(ValidationMessage.passwordInfo, Constants.AlertTitle, ChangePasswordCommand, Constants.OK, null, null, Constants.ValidationAlertOKCommand, null, null, Constants.WarningIcon);
                    return false;
                }
            }
        }
        else
        {
            string messageToShow = IsResetPassword ? Constants.PleaseEnterConfirmNewPassword : Constants.PleaseEnterNewPassword;
            await PopupHelper.ValidateAlertPopup(messageToShow, Constants.AlertTitle, ChangePasswordCommand, Constants.OK, null, null, Constants.ValidationAlertOKCommand, null, null, Constants.WarningIcon);
            return false;
        }

        if (!IsResetPassword)
        {
            // Outside reset the new password must differ from the current one ignoring case, so
            // Secret1 and SECRET1 count as the same and are refused; in reset mode the two fields
            // must match exactly, case included.
            if (string.Compare(CurrentPassword, NewPassword, true) == 0)
            {
                await PopupHelper.ValidateAlertPopup(Constants.TheNewPasswordYouHaveEnteredIsThesameAsYourOldOne, Constants.AlertTitle, ChangePasswordCommand, Constants.OK, null, null, Constants.ValidationAlertOKCommand, null, null, Constants.WarningIcon);
                return false;
            }
        }
        else
        {
            if (string.Compare(CurrentPassword, NewPassword, false) != 0)
            {
                await PopupHelper.ValidateAlertPopup(Constants.NewPasswordAndConfirmPasswordDoNotMatch, Constants.AlertTitle, ChangePasswordCommand, Constants.OK, null, null, Constants.ValidationAlertOKCommand, null, null, Constants.WarningIcon);
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Restores the default font family and the size 20 after the 19.9 change made in the
    /// IsCurrentPassword setter.
    /// </summary>
    void ResetToDefault()
    {
        //Workaround;https://forums.xamarin.com/discussion/94720/so-why-is-the-font-so-small-now
        EntryFontFamily = Constants.PNCRegularFont;
        EntryFontSize = 20;
    }
    /// <summary>
    /// Same restore as ResetToDefault, queued by the IsNewPassword setter.
    /// </summary>
    void ResetToDefault1()
    {
        //Workaround;https://forums.xamarin.com/discussion/94720/so-why-is-the-font-so-small-now
        EntryFontFamily = Constants.PNCRegularFont;
        EntryFontSize = 20;
    }
    #endregion
    }
}
