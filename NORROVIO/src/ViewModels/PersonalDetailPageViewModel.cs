/*
 * Drives the personal-details form for two flows: a new online registration, and a guest
 * completing a profile, chosen by App.IsGuestPostRegisteration. The constructor starts two
 * background fetches that cache account JSON in Preferences. For guests it also pre-fills the
 * email and vehicle registration from SessionManager. Bound buttons and popups send string keys
 * through RegisterCommand to SaveDetails, through ExecuteCommand to Execute, and through
 * SaverIdCommand to SubmitSaverID, each of which switches on the key. Saving runs
 * ValidateProfileDetailAsync first, then either posts a full registration model or sends a list of
 * replace patches, and on success refreshes SessionManager and secure storage. Paired yes/no flags
 * are kept complementary by their setters, and requiresActivation carries state from one saver-ID
 * submission to the next.
 */
using NORROVIO.Helper;
using NORROVIO.Models;
using NORROVIO.Utilities;
using Newtonsoft.Json;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NORROVIO.ViewModels
{
    public class PersonalDetailPageViewModel : BaseViewModel
    {
        private StringBuilder htmlBuilder;

        #region Fields

        /// <summary>
        /// Holds the saver ID that SubmitSaverID accepted or found needing activation; the
        /// saverSwitch key in Execute clears it.
        /// </summary>
        string saverid;
        public string SaverID
        {
            get { return saverid; }
            set
            {
                saverid = value;
                RaisePropertyChanged(nameof(SaverID));
            }

        }
        private string _activationCode;
        public string ActivationCode
        {
            get { return _activationCode; }
            set
            {
                _activationCode = value;
                RaisePropertyChanged(nameof(ActivationCode));
            }

        }
        private bool showpopup;
        /// <summary>
        /// The OkCommand and cancel keys in Execute reset this to false.
        /// </summary>
        public bool IsShowPopUp
        {
            get
            {
                return showpopup;
            }
            set
            {
                showpopup = value;
                RaisePropertyChanged(nameof(IsShowPopUp));
            }
        }
        /// <summary>
        /// Starts true; the iWillUseCardNumber key in Execute sets it true again while clearing
        /// HasSaverId.
        /// </summary>
        private bool switchvisible = true;
        public bool IsSwitchVisible
        {
            get
            {
                return switchvisible;
            }
            set
            {
                switchvisible = value;
                RaisePropertyChanged(nameof(IsSwitchVisible));
            }
        }

        /// <summary>
        /// A saver-ID result of 1 sets the field directly, so that assignment raises no HasSaverId
        /// change. The iWillUseCardNumber key resets it to false through the property.
        /// </summary>
        bool hasSaverId;
        public bool HasSaverId
        {
            get
            {
                return hasSaverId;
            }
            set
            {
                hasSaverId = value;
                RaisePropertyChanged(nameof(HasSaverId));
            }
        }

        private bool showalert;
        public bool IsShowSwitchAlert
        {
            get
            {
                return showalert;
            }
            set
            {
                showalert = value;
                RaisePropertyChanged(nameof(IsShowSwitchAlert));
            }
        }

        /// <summary>
        /// ValidateProfileDetailAsync needs both drop-down flags true: a false first flag is
        /// reported with the title prompt, then a false second flag with the gender prompt.
        /// </summary>
        bool selected1;
        public bool HasSelectedItem1
        {
            get { return selected1; }
            set
            {
                selected1 = value;
                RaisePropertyChanged(nameof(HasSelectedItem1));
            }
        }

        bool selected2;
        public bool HasSelectedItem2
        {
            get { return selected2; }
            set
            {
                selected2 = value;
                RaisePropertyChanged(nameof(HasSelectedItem2));
            }
        }

        bool yesChecked;
        /// <summary>
        /// Each assignment forces NoChecked to the opposite value through UncheckNo. For example,
        /// YesChecked = true leaves noChecked false, and YesChecked = false leaves noChecked true.
        /// Both start false, the "nothing chosen" state that ValidateProfileDetailAsync rejects.
        /// The value is sent as marketingAllowed and as the PDSESSION patch.
        /// </summary>
        public bool YesChecked
        {
            get { return yesChecked; }
            set
            {
                yesChecked = value;
                UncheckNo();
                RaisePropertyChanged(nameof(YesChecked));
            }
        }

        /// <summary>
        /// Writes the field, not the NoChecked property, so UncheckYes is not called back and the
        /// two setters cannot loop into each other.
        /// </summary>
        void UncheckNo()
        {
            if (yesChecked)
            {
                noChecked = false;
            }
            else
            {
                noChecked = true;
            }
            RaisePropertyChanged(nameof(NoChecked));
        }

        /// <summary>
        /// Mirror of UncheckNo: writes yesChecked directly so YesChecked's setter does not run
        /// again.
        /// </summary>
        void UncheckYes()
        {
            if (noChecked)
            {
                yesChecked = false;
            }
            else
            {
                yesChecked = true;
            }
            RaisePropertyChanged(nameof(YesChecked));
        }

        bool noChecked;
        public bool NoChecked
        {
            get { return noChecked; }
            set
            {
                noChecked = value;
                UncheckYes();
                RaisePropertyChanged(nameof(NoChecked));
            }
        }

        /// <summary>
        /// Writes saverYesChecked directly, so choosing No never runs UncheckSaverYes and never
        /// opens the saver-ID popup.
        /// </summary>
        void UncheckSaverNo()
        {
            if (saverNoChecked)
            {
                saverYesChecked = false;
            }
            else
            {
                saverYesChecked = true;
            }
            RaisePropertyChanged(nameof(SaverYesChecked));
        }

        bool saverNoChecked;
        /// <summary>
        /// After any assignment exactly one of SaverNoChecked and SaverYesChecked is true; only the
        /// initial state has both false.
        /// </summary>
        public bool SaverNoChecked
        {
            get { return saverNoChecked; }
            set
            {
                saverNoChecked = value;
                UncheckSaverNo();
                RaisePropertyChanged(nameof(SaverNoChecked));
            }
        }

        /// <summary>
        /// Choosing Yes clears any earlier activation requirement, marks the page busy and opens
        /// the saver-ID entry popup. The busy flag is cleared later by the saverSwitch or
        /// btnUpdatedProceed keys in Execute, or by result 1 or 3 in SubmitSaverID. Choosing false
        /// instead makes No the selection.
        /// </summary>
        void UncheckSaverYes()
        {
            if (saverYesChecked)
            {
                saverNoChecked = false;
                requiresActivation = false;
                IsBusy = true;
                IfAccountOrProfileNotUpdated();
            }
            else
            {
                saverNoChecked = true;
            }
            RaisePropertyChanged(nameof(SaverNoChecked));
        }

        bool saverYesChecked;
        public bool SaverYesChecked
        {
            get { return saverYesChecked; }
            set
            {
                saverYesChecked = value;
                UncheckSaverYes();
                RaisePropertyChanged(nameof(SaverYesChecked));
            }
        }

        bool showAlert;
        public bool IsShowCustomAlert
        {
            get
            {
                return showAlert;
            }
            set
            {
                showAlert = value;
                RaisePropertyChanged(nameof(IsShowCustomAlert));
            }
        }

        /// <summary>
        /// Starts on the "show" label because IsPassword starts true, so the entry begins masked.
        /// </summary>
        string passwordlabel = AppResources.ic_olive_show;
        public string LabelText
        {
            get
            {
                return passwordlabel;
            }
            set
            {
                passwordlabel = value;
                RaisePropertyChanged(nameof(LabelText));
            }
        }

        bool passwordview = true;
        public bool IsPassword
        {
            get
            {
                return passwordview;
            }
            set
            {
                passwordview = value;
                RaisePropertyChanged(nameof(IsPassword));
                // On iOS each change also sets the size to 19.9 and queues HandleFontSieChanged on
                // the main thread, which sets it back to 20 and reapplies the font family.
                // Bindings therefore see two size changes per toggle.
                if (Device.RuntimePlatform == AppResources.iOS)
                {
                    EntryFontSize = 19.9;
                    Device.BeginInvokeOnMainThread(HandleFontSieChanged);
                }
            }
        }

        string entryFontFamily = AppResources.OMNES_ATT_CLARSEN_REGULAR_NEW;

        public string EntryFontFamily
        {
            get
            {
                return entryFontFamily;
            }
            set
            {
                entryFontFamily = value;
                RaisePropertyChanged(nameof(EntryFontFamily));
            }
        }

        /// <summary>
        /// Default size that HandleFontSieChanged restores after the iOS toggle.
        /// </summary>
        double entryFontSize = 20;


        public double EntryFontSize
        {
            get
            {
                return entryFontSize;
            }
            set
            {
                entryFontSize = value;
                RaisePropertyChanged(nameof(EntryFontSize));
            }
        }

        string headerText;
        public string HeaderText
        {
            get
            {
                return headerText;
            }
            set
            {
                headerText = value;
                RaisePropertyChanged(nameof(HeaderText));
            }
        }

        /// <summary>
        /// Form model bound to the entries. The constructor creates it before anything reads it. An
        /// accepted saver ID also stores SaverCode and ActivationCode here, so
        /// HandleSaveDetailsAsync can copy them into the request.
        /// </summary>
        RegistrationModel objUserProfile;
        public RegistrationModel ObjUserProfile
        {
            get
            {
                return objUserProfile;
            }
            set
            {
                objUserProfile = value;
                RaisePropertyChanged(nameof(ObjUserProfile));
            }
        }

        /// <summary>
        /// Vehicle registration: guests get it from the selected vehicle. Validator.isValidVRM
        /// checks it on every save, and it is sent as the company fleet ID parameter or patch.
        /// </summary>
        string vechileNo1;
        public string VechileNo1
        {
            get
            {
                return vechileNo1;
            }
            set
            {
                vechileNo1 = value;
                RaisePropertyChanged(nameof(VechileNo1));
            }
        }

        /// <summary>
        /// A saver-ID result of 3 sets this true, so the next SubmitSaverID demands an activation
        /// code. Choosing saver Yes or the saverSwitch key resets it. All of these write the field,
        /// so no RequiresActivation change is raised.
        /// </summary>
        bool requiresActivation;

        public bool RequiresActivation
        {
            get
            {
                return requiresActivation;
            }
            set
            {
                requiresActivation = value;
                RaisePropertyChanged(nameof(RequiresActivation));
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Gets or sets the execute command.
        /// </summary>
        /// <value>The execute command.</value>

        public Command ExecuteCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the show command.
        /// </summary>
        /// <value>The show command.</value>
        public Command ShowCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the register command.
        /// </summary>
        /// <value>The register command.</value>
        public Command RegisterCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the saver id command.
        /// </summary>
        /// <value>The saver id command.</value>
        public Command SaverIdCommand
        {
            get;
            set;
        }

        #endregion

        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="PersonalDetailPageViewModel"/> class.
        /// </summary>
        /// <param name="navigationService">Navigation service.</param>
        private APIResponseModel responseModel;

        /// <summary>
        /// Writes the page's name to the debug log as it opens.
        /// </summary>
        private void PageNameForLog()
        {
            System.Diagnostics.Debug.WriteLine(nameof(PersonalDetailPageViewModel));
        }

        /// <summary>
        /// Shows the signed-in customer's stored details on the form.
        /// </summary>
        private void LoadUserData()
        {
            // Returns early, leaving the form as it is, when no customer is loaded. Both save
            // paths call this after refreshing SessionManager, so the form shows what the server
            // returned.
            var account = SessionManager.Instance.CustomerDetail?.MppAccountInfo;
            if (account == null)
            {
                return;
            }
            ObjUserProfile.FirstName = account.FirstName;
            ObjUserProfile.LastName = account.LastName;
            ObjUserProfile.Email = account.Email;
            ObjUserProfile.MobileNumber = account.MobileNumber;
        }

        /// <summary>
        /// Commands exist before the loads start. LoadAccountDetail and LoadGuestProfile only start
        /// tasks and return at once, so CreateVehicleNoIfNotFound runs before either fetch
        /// completes and reads SessionManager rather than their results.
        /// </summary>
        public PersonalDetailPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            PageNameForLog();
            ObjUserProfile = new RegistrationModel();
            // initiate commands
            RegisterCommand = new Command<string>(SaveDetails);
            ExecuteCommand = new Command(Execute);
            ShowCommand = new Command(ShowExecute);
            SaverIdCommand = new Command(SubmitSaverID);
            //1.Load user account details
            LoadAccountDetail();
            //2.Load profile from api
            LoadGuestProfile();
            CreateVehicleNoIfNotFound();
        }

        /// <summary>
        /// Acts only for a guest completing registration. The email is taken from the session
        /// customer and the registration from the selected vehicle, each only when that session
        /// object exists.
        /// </summary>
        void CreateVehicleNoIfNotFound()
        {
            if (App.IsGuestPostRegisteration)
            {
                if (SessionManager.Instance.CustomerDetail != null)
                {
                    ObjUserProfile.Email = SessionManager.Instance.CustomerDetail.MppAccountInfo.Email;
                }
                if (SessionManager.Instance.SelectedVehicle != null)
                {
                    VechileNo1 = SessionManager.Instance.SelectedVehicle.VRM;
                }
            }
        }

        void LoadAccountDetail()
        {
            // The Task.Run result is not awaited, so the constructor returns before the fetch
            // finishes and any exception from it is not observed here.
            Task.Run(LoadAccountDetailAsync);
        }

        void LoadGuestProfile()
        {
            // Makes the same request as LoadAccountDetail and writes the same Preferences key, so
            // whichever finishes last leaves its text there.
            Task.Run(LoadGuestProfileAsync);
        }

        #endregion
        #region Methods

        /// <summary>
        /// Handles the register command.
        /// </summary>
        async void SaveDetails(string command)
        {
            // Popups opened with RegisterCommand send their button keys back here: for example,
            // ShowVehicleDeleted's YES key returns as the YES case. A key matching no case does
            // nothing.
            switch (command)
            {
                case AppResources.register:
                    // Navigation happens here only when guest saving succeeds. The online
                    // registration path in HandleSaveDetailsAsync navigates to the dashboard
                    // itself before it returns true.
                    if (await HandleSaveDetailsAsync() && App.IsGuestPostRegisteration)
                    {
                        await NavigationService.NavigateAsync(NORROVIOConstants.NavigationUris.PaymentMethodPage);
                    }
                    break;
                // Button key of the ShowSaverID popup: closes it and moves on to payment for
                // guests or to the dashboard otherwise.
                case AppResources.YES_CONTINUE:
                    PopupHelper.CloseValidateAlertPopup();
                    if (App.IsGuestPostRegisteration)
                    {
                        await NavigationService.NavigateAsync(NORROVIOConstants.NavigationUris.PaymentMethodPage);
                    }
                    else
                    {
                        await NavigationService.NavigateAsync(NORROVIOConstants.NavigationUris.DashboardPage);
                    }
                    break;
                case AppResources.okGotIt:
                    PopupHelper.CloseValidateAlertPopup();
                    break;
                // Opens a prompt whose YES_PLEASE key comes back here and only closes it through
                // ShowVehicleUpdated.
                case AppResources.lookingForBranch:
                    ShowLookingFarm();
                    break;
                case AppResources.vehicleDeleted:
                    ShowVehicleDeleted();
                    break;
                case AppResources.YES_PLEASE:
                    ShowVehicleUpdated();
                    break;
                case AppResources.YES:
                    ShowVehicleUpdated();
                    break;
                // RegisterCommand is handed over so the "got it" keys from these screens return to
                // the two cases below.
                case AppResources.privacyPolicy:
                    HandlePrivacyPolicy(RegisterCommand);
                    break;
                case AppResources.termsAndConditions:
                    HandleTermsandCondition(RegisterCommand);
                    break;
                case AppResources.privacyPolicyGotIt:
                    HandlePrivacyPolicyOkGotIt();
                    break;
                case AppResources.termsAndConditionsGotIt:
                    HandlePrivacyPolicyOkGotIt();
                    break;
                // Button key of the failure popups in HandleSaveDetailsAsync and
                // HandleGuestRegistrationAsync; it only closes the alert.
                case AppResources.btnSorry:
                    ShowPasswordDeleted();
                    break;
                // Goes back one page. Execute's payment key differs: for guests it navigates to
                // the payment page by absolute URI.
                case AppResources.payment:
                    await NavigationService.GoBackAsync();
                    break;
            }
        }

        async void ShowSaverID()
        {
            // Reports to RegisterCommand, so YES_CONTINUE lands in SaveDetails, which closes the
            // popup and navigates.
            await PopupHelper.ValidateAlertPopup(AppResources.pt_saver_id_registration, AppResources.AlertErrorCircle, RegisterCommand, AppResources.BUTTON_NO_THANK, null, null,
                AppResources.YES_CONTINUE, null, null, AppResources.TEXT_GET_SOON_SAVER);
        }

        void ShowPasswordDeleted()
        {
            CloseValidatorAlert();
        }

        async void ShowVehicleDeleted()
        {

            // The YES button returns through RegisterCommand and only closes this prompt.
            await PopupHelper.ValidateAlertPopup(AppResources.pt_account_needs_a_vehicle, AppResources.ProfilePasswordWarning, RegisterCommand, AppResources.BUTTON_NO_THANK, null, null,
            AppResources.YES);
        }

        void ShowVehicleUpdated()
        {
            CloseValidatorAlert();
        }

        async void ShowLookingFarm()
        {
            await PopupHelper.ValidateAlertPopup(AppResources.pt_looking_for_a_new_branch, AppResources.ProfilePasswordWarning, RegisterCommand, AppResources.BUTTON_NO_THANK, null, null,
            AppResources.YES_PLEASE);
        }

        private void Execute(object obj)
        {
            // The parameter is converted with ToString and no null check, so every binding to
            // ExecuteCommand must supply one. Keys come from view buttons and from popups opened
            // with ExecuteCommand, such as ShowAlert's btnUpdatedProceed and the saver popup's
            // submit and saverSwitch.
            string commandParameter = obj.ToString();
            switch (commandParameter)
            {
                case AppResources.submit:
                    // Reopens the blank saver-ID popup.
                    IfAccountOrProfileNotUpdated();
                    break;
                case AppResources.OkCommand:
                    HideAlert();
                    IsShowPopUp = false;
                    break;
                case AppResources.cancel:
                    IsShowPopUp = false;
                    // IsShowAlert is not declared in this class; this case clears it with
                    // IsShowPopUp.
                    IsShowAlert = false;
                    break;
                case AppResources.iWillUseCardNumber:
                    IsSwitchVisible = true;
                    HasSaverId = false;
                    break;
                case AppResources.payment:
                    if (App.IsGuestPostRegisteration)
                    {
                        IsBusy = false;
                        // The navigation tasks are discarded with _, so Execute returns at once
                        // and navigation errors are not observed here.
                        _ = NavigationService.NavigateAsync(new Uri(NORROVIOConstants.NavigationUris.PaymentMethodPageNavigation, UriKind.Absolute));
                    }
                    else
                    {
                        IsBusy = false;
                        _ = NavigationService.GoBackAsync();
                    }
                    break;
                case AppResources.profile:
                    // These three keys only show an informational alert with the light icon.
                    ShowAlert(AppResources.PROFILE_CHANGE, false);
                    break;
                case AppResources.loyalityCard:
                    ShowAlert(AppResources.LOYALITY_CARD_CHANGE, false);
                    break;
                case AppResources.vehicle:
                    ShowAlert(AppResources.VEHICLE_CHANGE, false);
                    break;
                case AppResources.saverSwitch:
                    SaverID = string.Empty;
                    // Going through the SaverNoChecked property makes Yes false via UncheckSaverNo
                    // without reopening the popup. The ID and the activation requirement are also
                    // cleared, so a later Yes starts fresh.
                    SaverNoChecked = true;
                    requiresActivation = false;
                    PopupHelper.CloseSaverID();
                    IsBusy = false;
                    break;
                case AppResources.btnUpdatedProceed:
                    PopupHelper.CloseValidateAlertPopup();
                    IsBusy = false;
                    break;
            }
        }

        async void SubmitSaverID(object obj)
        {

            // A null obj casts to null, and the obj == null test short-circuits before
            // cmdParam.SaverID is read.
            var cmdParam = (SaverCommandParameter)obj;
            // The checks run in a fixed order and stop at the first failure: missing ID, then ID
            // not matching NonAlphaNumericSaverIdRegex, then a supplied activation code not
            // matching NumberOnlySaverIdRegex, then a missing code while requiresActivation is
            // set. Only after all of these is the service called.
            if (obj == null || String.IsNullOrEmpty(cmdParam.SaverID))
            {
                ShowAlert(AppResources.pt_enter_your_saver_id, false);
            }
            else
            {
                if (!Regex.IsMatch(cmdParam.SaverID, AppResources.NonAlphaNumericSaverIdRegex))
                {
                    // Format errors use the dark warning icon; missing-value errors use the light
                    // error circle.
                    ShowAlert(AppResources.pt_id_allows_alphanumeric_characters, true);
                }
                else if (!string.IsNullOrEmpty(cmdParam.ActivationCode) && !Regex.IsMatch(cmdParam.ActivationCode, AppResources.NumberOnlySaverIdRegex))
                {
                    ShowAlert(AppResources.pt_enter_only_number_in_activation, true);
                }
                else if (requiresActivation && string.IsNullOrEmpty(cmdParam.ActivationCode))
                {
                    ShowAlert(AppResources.pt_enter_your_activation_code, false);
                }
                else
                {
                    // Both values are upper-cased only for the service call; a null activation
                    // code stays null.
                    var result = await ServiceHelper.ValidateSaverService(cmdParam.SaverID.ToUpper(), cmdParam.ActivationCode?.ToUpper());
                    // A null result shows nothing, and IsBusy stays as it was.
                    if (result != null)
                    {
                        // Most result codes only choose the alert text and icon. Codes 1 and 3
                        // also change state, and any unlisted code falls to the default "already
                        // used" message.
                        switch (result.VerifySaverResult)
                        {
                            case 0:
                                ShowAlert(AppResources.pt_saver_id_has_expired, true);
                                break;
                            case 1:
                                // Accepted: the ID as typed, not upper-cased, goes into SaverID
                                // and ObjUserProfile.SaverCode for the later registration request.
                                SaverID = cmdParam.SaverID;
                                ObjUserProfile.SaverCode = cmdParam.SaverID;
                                // IsNullOrWhiteSpace already covers the other two tests, so a code
                                // made only of spaces is stored as null.
                                if (cmdParam.ActivationCode == null || string.IsNullOrWhiteSpace(cmdParam.ActivationCode) || string.IsNullOrEmpty(cmdParam.ActivationCode))
                                {
                                    ObjUserProfile.ActivationCode = null;
                                }
                                else
                                {
                                    ObjUserProfile.ActivationCode = cmdParam.ActivationCode;
                                }
                                PopupHelper.CloseSaverID();
                                IsBusy = false;
                                ShowAlert(AppResources.pt_saver_id_match_for_50_cashback_partner_branches, false);
                                hasSaverId = true;
                                break;
                            case 2:
                                ShowAlert(AppResources.pt_saver_id_has_already_been_used, true);
                                break;
                            case 3:
                                SaverID = cmdParam.SaverID;
                                PopupHelper.CloseSaverID();
                                IsBusy = false;
                                // Next submission must carry an activation code; the popup reopens
                                // with this ID filled in and the final flag set.
                                requiresActivation = true;
                                await PopupHelper.SaverIDAlert(null, cmdParam.SaverID, null, AppResources.AddAnotherBuddie, null, AppResources.profile, AppResources.loyalityCard,
                                    AppResources.submit, AppResources.ACTIVATION_CODE_REQUIRED, ExecuteCommand, SaverIdCommand, null, AppResources.saverSwitch, true, true);
                                break;
                            case 4:
                                ShowAlert(AppResources.pt_saver_id_has_already_been_used, false);
                                break;
                            case 5:
                                ShowAlert(AppResources.pt_saver_id_does_not_match_any_pack, false);
                                break;
                            case 6:
                                ShowAlert(AppResources.pt_saver_id_has_already_been_used, false);
                                break;
                            case 7:
                                ShowAlert(AppResources.pt_saver_id_has_already_been_used, false);
                                break;
                            case 8:
                                ShowAlert(AppResources.pt_saver_id_does_not_match_any_pack, false);
                                break;
                            case 9:
                                // ActivationStartDate is converted to local time, formatted with
                                // t_f_exclude_seconds and appended to the message text.
                                ShowAlert(AppResources.pt_you_can_claim_this_pack_from + result.ActivationStartDate.ToLocalTime().ToString(AppResources.t_f_exclude_seconds), false);
                                break;
                            case 10:
                                ShowAlert(AppResources.pt_there_is_a_problem_with_your_card, false);
                                break;
                            default:
                                ShowAlert(AppResources.pt_saver_id_has_already_been_used, false);
                                break;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Shows the alert.
        /// </summary>
        async void ShowAlert(string alertText, bool DarkIcon = false)
        {
            // DarkIcon selects ProfilePasswordWarning, otherwise AlertErrorCircle. The popup
            // reports to ExecuteCommand, whose btnUpdatedProceed case closes it and clears IsBusy.
            // Because ShowAlert is async void, callers carry on without waiting for the popup.
            await PopupHelper.ValidateAlertPopup(alertText, DarkIcon ? AppResources.ProfilePasswordWarning : AppResources.AlertErrorCircle, ExecuteCommand, AppResources.BUTTON_NO_THANK, null, null, AppResources.btnUpdatedProceed, null, null);
        }


        /// <summary>
        /// Shows the execute.
        /// </summary>
        /// <param name="obj">Object.</param>
        private void ShowExecute(object obj)
        {
            // Toggles masking, then sets the label from the new state: masked shows ic_olive_show
            // and unmasked shows HideText.
            IsPassword = !IsPassword;
            if (IsPassword)
            {
                LabelText = AppResources.ic_olive_show;
            }
            else
            {
                LabelText = AppResources.HideText;
            }
        }

        /// <summary>
        /// Validates the detail.
        /// </summary>
        /// <returns><c>true</c>, if detail was validated, <c>false</c> otherwise.</returns>
        async Task<bool> ValidateProfileDetailAsync()
        {
            #region Necessary Fields
            // Validation runs in stages and returns false at the first stage that fails, after one
            // popup. The order is required fields, then formats, then the two drop-downs, then the
            // saver pair, then the marketing pair. In the required stage only the first missing
            // field is reported.
            string validationMessage = string.Empty;
            if (string.IsNullOrWhiteSpace(ObjUserProfile.FirstName))
            {
                validationMessage = AppResources.PleaseEnterFirstName;
            }
            else if (string.IsNullOrWhiteSpace(ObjUserProfile.LastName))
            {
                validationMessage = AppResources.PleaseEnterLastName;
            }
            else if (string.IsNullOrWhiteSpace(ObjUserProfile.Email))
            {
                validationMessage = AppResources.PleaseEnterEmail;
            }
            else if (string.IsNullOrWhiteSpace(ObjUserProfile.MobileNumber))
            {
                validationMessage = AppResources.PleaseEnterMobileNumber;
            }
            else if (string.IsNullOrWhiteSpace(ObjUserProfile.Password))
            {
                validationMessage = AppResources.PleaseEnterPassword;
            }
            #endregion

            #region Validation Field Fromat
            if (!string.IsNullOrEmpty(validationMessage))
            {
                // Every validation popup reports to BaseViewModelCommand with OkCommand as its
                // button, so closing it is handled outside this class.
                await PopupHelper.ValidateAlertPopup(validationMessage, AppResources.ProfilePasswordWarning, BaseViewModelCommand, AppResources.BUTTON_NO_THANK,
                    null, null, AppResources.OkCommand, null, null, AppResources.CancelText);
                return false;
            }
            else
            {
                // A name or email error is reported when the format check fails or the text is
                // longer than MaxEntryLength allows. Mobile number, password and vehicle
                // registration are checked on format alone.
                if (!Validator.isValidAlphabet(ObjUserProfile.FirstName) || !Validator.MaxEntryLength(ObjUserProfile.FirstName))
                {
                    // Unlike the required stage, format messages accumulate. For example, a bad
                    // first name and a bad email give PleaseProvideCorrectFirstName followed by
                    // PleaseProvideCorrectEmail, shown after ThereWasProblemWithYourFormat.
                    validationMessage = AppResources.PleaseProvideCorrectFirstName;
                }
                if (!Validator.isValidAlphabet(ObjUserProfile.LastName) || !Validator.MaxEntryLength(ObjUserProfile.LastName))
                {
                    validationMessage = validationMessage + AppResources.PleaseProvideCorrectLastName;
                }
                if (!Validator.isValidEmail(ObjUserProfile.Email) || !Validator.MaxEntryLength(ObjUserProfile.Email))
                {
                    validationMessage = validationMessage + AppResources.PleaseProvideCorrectEmail;
                }
                if (!Validator.isValidMobileNumber(ObjUserProfile.MobileNumber))
                {
                    validationMessage = validationMessage + AppResources.PleaseProvideCorrectMobileNumber;
                }
                if (!Validator.isValidPassword(ObjUserProfile.Password))
                {
                    validationMessage = validationMessage + AppResources.PleaseProvideCorrectPassword;
                }
                // The vehicle registration is checked on both the guest and the online path.
                if (!Validator.isValidVRM(VechileNo1))
                {
                    validationMessage = validationMessage + AppResources.PleaseProvideCorrectVRM;
                }
                if (!string.IsNullOrEmpty(validationMessage))
                {
                    await PopupHelper.ValidateAlertPopup(AppResources.ThereWasProblemWithYourFormat + validationMessage, AppResources.ProfilePasswordWarning, BaseViewModelCommand, AppResources.BUTTON_NO_THANK,
                        null, null, AppResources.OkCommand, null, null, AppResources.CancelText);
                    return false;
                }
            }
            #endregion

            #region Drop Down
            // validationMessage is always empty on reaching here, because every earlier failure
            // has already returned.
            if (!HasSelectedItem1)
            {
                validationMessage = AppResources.pt_choose_your_title;
            }
            else if (!HasSelectedItem2)
            {
                validationMessage = AppResources.pt_choose_your_gender;
            }
            #endregion

            #region Validation Drop Down
            if (!string.IsNullOrEmpty(validationMessage))
            {
                await PopupHelper.ValidateAlertPopup(validationMessage, AppResources.ProfilePasswordWarning, BaseViewModelCommand, AppResources.BUTTON_NO_THANK,
                    null, null, AppResources.OkCommand, null, null, AppResources.CancelText);
                return false;
            }
            #endregion
            #region Toggle Buttons
            //Toggle buttons
            else if (!SaverNoChecked && !SaverYesChecked)
            {
                await PopupHelper.ValidateAlertPopup(AppResources.PleaseSelectAtLeastOneOptionError, AppResources.ProfilePasswordWarning, BaseViewModelCommand, AppResources.BUTTON_NO_THANK,
                    null, null, AppResources.OkCommand, null, null, AppResources.CancelText);
                return false;
            }
            else if (!YesChecked && !NoChecked)
            {
                await PopupHelper.ValidateAlertPopup(AppResources.PleaseSelectOptionError, AppResources.ProfilePasswordWarning, BaseViewModelCommand, AppResources.BUTTON_NO_THANK,
                    null, null, AppResources.OkCommand, null, null, AppResources.CancelText);
                return false;
            }
            #endregion
            else
            {
                return true;
            }
        }

        async Task<bool> HandleSaveDetailsAsync()
        {
            // Returns true only when a save succeeded. The online path navigates to the dashboard
            // itself before returning, while the guest path leaves navigation to SaveDetails.
            if (await ValidateProfileDetailAsync())
            {
                #region register Model
                RegistrationModel model = new RegistrationModel();
                model.CompanyId = AppResources.CompanyId;
                model.Email = ObjUserProfile.Email;
                // A fresh GUID is sent on every attempt; the ClientUserId stored afterwards is the
                // one the server returns.
                model.ClientUserId = Guid.NewGuid().ToString();
                model.Password = ObjUserProfile.Password;
                model.FirstName = ObjUserProfile.FirstName;
                model.LastName = ObjUserProfile.LastName;
                model.MobileNumber = ObjUserProfile.MobileNumber;
                // bool.ToString gives "True" or "False".
                model.marketingAllowed = YesChecked.ToString();
                model.SaverCode = ObjUserProfile.SaverCode;
                model.ActivationCode = ObjUserProfile.ActivationCode;

                // Dictionary.Add throws ArgumentException on a repeated key, so these AppResources
                // key constants must all differ. Every key is always sent, and keys with no value
                // carry blank_space.
                var CustomParameters = new Dictionary<string, string>();
                if (!string.IsNullOrEmpty(VechileNo1))
                {
                    CustomParameters.Add(AppResources.COMPANY_FLEET_ID, vechileNo1);
                }
                else
                {
                    CustomParameters.Add(AppResources.COMPANY_FLEET_ID, AppResources.blank_space);
                }
                CustomParameters.Add(AppResources.COMPANY_FLEET_ID1, AppResources.blank_space);
                CustomParameters.Add(AppResources.COMPANY_FLEET_ID2, AppResources.blank_space);
                CustomParameters.Add(AppResources.COMPANY_FLEET_ID3, AppResources.blank_space);
                CustomParameters.Add(AppResources.COMPANY_FLEET_ID4, AppResources.blank_space);
                CustomParameters.Add(AppResources.leads_club50, AppResources.blank_space);
                CustomParameters.Add(AppResources.nationalannouncement, AppResources.blank_space);
                CustomParameters.Add(AppResources.webcookies, AppResources.blank_space);
                CustomParameters.Add(AppResources.leads_edms, AppResources.blank_space);

                model.CustomParameters = CustomParameters;
                #endregion

                // Connectivity is checked before IsBusy is set, so an offline attempt leaves the
                // busy state untouched.
                if (!SettingHelper.IsConnected())
                {
                    PopupHelper.InternetConnectionAlert(AppResources.SERVICE_INTERNET_ERROR, BaseViewModelCommand);
                    return false;
                }
                IsBusy = true;
                // Serialized before the branch, but the guest path sends its own patch list and
                // does not use this JSON.
                string registerJson = JsonConvert.SerializeObject(model);

                //Guest registration
                if (App.IsGuestPostRegisteration)
                {
                    // ConfigureAwait(false) lets the continuation run off the UI thread; here it
                    // only returns the result.
                    var resultData = await HandleGuestRegistrationAsync().ConfigureAwait(false);
                    return resultData;
                }

                var response = await HttpService.HttpClientPostAsync(AppResources.CustomizeProfile, registerJson, false, null, AppResources.FailedToGetContent);

                if (response != null)
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var responseText = await response.Content.ReadAsStringAsync();
                        var mppcustomer = JsonConvert.DeserializeObject<MPPCustomerModel>(responseText);

                        App.IsFirstTimeUser = true;
                        App.IsFromRegister = true;
                        SettingHelper.StoreSecureStorageAsync(NORROVIOConstants.AppProperty.TERMSCONDITION, "False");
                        SettingHelper.RemoveSecureStore(NORROVIOConstants.SecureStorageKey.REGISTER_MODEL);
                        // The raw response JSON is kept under REGISTER_MODEL. Beside it are stored
                        // the first name from the form and the ClientUserId and SessionToken the
                        // server returned, each removed before being stored again.
                        await SettingHelper.StoreSecureStorageAsync(NORROVIOConstants.SecureStorageKey.REGISTER_MODEL, responseText);
                        await SettingHelper.StoreSecureStorageAsync(NORROVIOConstants.SecureStorageKey.FIRST_NAME, ObjUserProfile.FirstName);
                        SettingHelper.RemoveSecureStore(NORROVIOConstants.SecureStorageKey.ClientUserId);
                        await SettingHelper.StoreSecureStorageAsync(NORROVIOConstants.SecureStorageKey.ClientUserId, mppcustomer.MppAccountInfo.ClientUserId);
                        SettingHelper.RemoveSecureStore(NORROVIOConstants.SecureStorageKey.SessionToken);
                        await SettingHelper.StoreSecureStorageAsync(NORROVIOConstants.SecureStorageKey.SessionToken, mppcustomer.MppAccountInfo.SessionToken);
                        IsBusy = false;
                        SessionManager.Instance.AccountReference = mppcustomer.MppAccountInfo.AccountReference;
                        SessionManager.Instance.CustomerDetail = mppcustomer;
                        SessionManager.Instance.CustomerVehicle = mppcustomer.Vehicles;
                        // AccountNumber falls back to AccountId as text when the server left it
                        // empty. For example, an empty AccountNumber with AccountId 1234 becomes
                        // "1234".
                        SessionManager.Instance.CustomerDetail.AccountNumber = string.IsNullOrEmpty(SessionManager.Instance.CustomerDetail.AccountNumber) ? Convert.ToString(SessionManager.Instance.CustomerDetail.MppAccountInfo.AccountId) : SessionManager.Instance.CustomerDetail.AccountNumber;
                        // Promotions is never left null; a missing list becomes an empty one.
                        if (mppcustomer.Promotions != null)
                        {
                            SessionManager.Instance.CustomerDetail.Promotions = mppcustomer.Promotions;
                        }
                        else
                        {
                            SessionManager.Instance.CustomerDetail.Promotions = new List<CustomerPromotion>();
                        }

                        LoadUserData();
                        SettingHelper.RemoveSecureStore(NORROVIOConstants.SecureStorageKey.CustomerId);
                        await SettingHelper.StoreSecureStorageAsync(NORROVIOConstants.SecureStorageKey.CustomerId, SessionManager.Instance.CustomerDetail.CustomerId);
                        // Both Extensions.NavigateToDashboard and NavigateAsync to DashboardPage
                        // run. The latter passes NavigationPageParameters, which the page assigns
                        // when it is built.
                        Extensions.NavigateToDashboard();

                        SessionManager.Instance.CustomerVehicle = mppcustomer.Vehicles;
                        await NavigationService.NavigateAsync(NORROVIOConstants.NavigationUris.DashboardPage, NavigationPageParameters);
                        return true;
                    }
                    else
                    {
                        IsBusy = false;
                        if (response.Content != null)
                        {
                            // .Result blocks this thread until the error body has been read.
                            var responseText = response.Content.ReadAsStringAsync().Result;
                            try
                            {
                                responseModel = JsonConvert.DeserializeObject<APIResponseModel>(responseText);
                                // The status is lower-cased before it is searched for
                                // AppResources.conflict; a match replaces the error shown with
                                // DB_ERR_SAVER.
                                if (!string.IsNullOrEmpty(responseModel.StatusMessage) && responseModel.StatusMessage.ToLower().Contains(AppResources.conflict))
                                {
                                    responseModel.ErrorMessage = AppResources.DB_ERR_SAVER;
                                }
                            }
                            catch (Exception)
                            {
                                // Any parse failure falls back to the generic service error text.
                                responseModel = new APIResponseModel() { ErrorMessage = AppResources.SERVICE_INTERNET_ERROR };
                            }
                        }
                        // ErrorMessage is preferred over StatusMessage. The btnSorry key returns
                        // through RegisterCommand to SaveDetails, which only closes the alert.
                        await PopupHelper.ValidateAlertPopup(!string.IsNullOrEmpty(responseModel.ErrorMessage) ? responseModel.ErrorMessage : responseModel.StatusMessage, AppResources.ProfilePasswordWarning, RegisterCommand, AppResources.BUTTON_NO_THANK, null, null, AppResources.btnSorry, null, null, AppResources.CancelText);
                        return false;
                    }
                }
                else
                {
                    // If API not responding
                    IsBusy = false;
                    // A null response is reported as the service being unavailable rather than as
                    // a connection problem.
                    PopupHelper.ServiceNotAvailableAlert(AppResources.SERVICE_INTERNET_ERROR, BaseViewModelCommand);
                    return false;
                }
            }
            return false;
        }

        async Task<bool> HandleGuestRegistrationAsync()
        {
            // Starts false, so every outcome except Success returns false. Fail and None also show
            // a popup, and any other state returns quietly.
            bool isRegistered = false;

            #region PersonalDetail Model
            // Each entry is a replace of one profile path, including the password and the
            // marketing choice as "True"/"False" under PROFILE_PDSESSION.
            var dictPD = new List<PatchModel>()
            {
                new PatchModel(){ op = NORROVIOConstants.ApiConstants.REPLACE, path = NORROVIOConstants.YourDetailsPatchRequest.PROFILE_FIRST_NAME,value = ObjUserProfile.FirstName},
                new PatchModel() {op=NORROVIOConstants.ApiConstants.REPLACE,path=NORROVIOConstants.YourDetailsPatchRequest.PROFILE_LAST_NAME,value=ObjUserProfile.LastName},
                new PatchModel() {op=NORROVIOConstants.ApiConstants.REPLACE,path=NORROVIOConstants.YourDetailsPatchRequest.PROFILE_EMAIL,value=ObjUserProfile.Email},
                new PatchModel() {op=NORROVIOConstants.ApiConstants.REPLACE,path=NORROVIOConstants.YourDetailsPatchRequest.PROFILE_MOBILE_NUMBER,value=ObjUserProfile.MobileNumber},
                new PatchModel() {op=NORROVIOConstants.ApiConstants.REPLACE,path=NORROVIOConstants.YourDetailsPatchRequest.PROFILE_PASSWORD,value=ObjUserProfile.Password},
                new PatchModel() {op=NORROVIOConstants.ApiConstants.REPLACE,path=NORROVIOConstants.YourDetailsPatchRequest.PROFILE_FLEET_ID,value=VechileNo1},
                new PatchModel() {op=NORROVIOConstants.ApiConstants.REPLACE,path=NORROVIOConstants.YourDetailsPatchRequest.PROFILE_PDSESSION, value=YesChecked.ToString()}
            };
            #endregion

            var result = await ServiceHelper.GetAccountDetailService(JsonConvert.SerializeObject(dictPD), null, null);
            if (result.HelperResponseState == ServiceResponseState.Success)
            {
                var responseResult = (YourDetailResponse)result.HelperSuccessObject;

                // The session takes the names, mobile number and email from the server's reply,
                // not from the form.
                SessionManager.Instance.CustomerDetail.MppAccountInfo.FirstName = responseResult.Result.FirstName;
                SessionManager.Instance.CustomerDetail.MppAccountInfo.LastName = responseResult.Result.LastName;
                SessionManager.Instance.CustomerDetail.MppAccountInfo.MobileNumber = responseResult.Result.MobileNumber;
                SessionManager.Instance.CustomerDetail.MppAccountInfo.Email = responseResult.Result.Email;


                SessionManager.Instance.CustomerDetail.IsPDSessionAvailable = true;
                //Clear stored users data
                SettingHelper.RemoveSecureStore(NORROVIOConstants.SecureStorageKey.FIRST_NAME);
                // The stored first name is replaced with the server's value, matching what the
                // online path stores from the form.
                await SettingHelper.StoreSecureStorageAsync(NORROVIOConstants.SecureStorageKey.FIRST_NAME, SessionManager.Instance.CustomerDetail.MppAccountInfo.FirstName);

                #region Guest Hack
                App.IsGuestUser = false;
                #endregion

                isRegistered = true;
                IsBusy = false;
                // Copies the just-updated session values back into the form.
                LoadUserData();

            }
            else if (result.HelperResponseState == ServiceResponseState.Fail)
            {
                responseModel = result.HelperFailureObject;
                // Falls back to DisplayMessage here, whereas the online path falls back to
                // StatusMessage.
                await PopupHelper.ValidateAlertPopup(!string.IsNullOrEmpty(responseModel.ErrorMessage) ? responseModel.ErrorMessage : responseModel.DisplayMessage, AppResources.ProfilePasswordWarning, RegisterCommand, AppResources.BUTTON_NO_THANK, null, null, AppResources.btnSorry);
                IsBusy = false;
            }
            else if (result.HelperResponseState == ServiceResponseState.None)
            {
                PopupHelper.ServiceNotAvailableAlert(AppResources.SERVICE_INTERNET_ERROR, BaseViewModelCommand);
                IsBusy = false;
            }
            return isRegistered;
        }

        async Task LoadAccountDetailAsync()
        {
            // Caches the raw account-detail JSON in Preferences under ACCOUNT_DETAIL. A null or
            // unsuccessful response leaves any earlier cached value in place. Offline, the
            // connection alert is shown instead, from the pool thread Task.Run uses.
            if (SettingHelper.IsConnected())
            {
                var responseresult = await HttpService.HttpClientGetAsync(NORROVIOConstants.Service.FETCH_ACCOUNT_DETAIL_ENDPOINT, null, AppResources.FailedToGetContent);
                if (responseresult != null)
                {
                    if (responseresult.IsSuccessStatusCode)
                    {
                        var responseText = await responseresult.Content.ReadAsStringAsync();
                        if (Preferences.ContainsKey(NORROVIOConstants.AppProperty.ACCOUNT_DETAIL))
                            Preferences.Remove(NORROVIOConstants.AppProperty.ACCOUNT_DETAIL);
                        Preferences.Set(NORROVIOConstants.AppProperty.ACCOUNT_DETAIL, responseText);
                    }
                }
            }
            else
            {
                PopupHelper.InternetConnectionAlert(AppResources.SERVICE_INTERNET_ERROR, this.BaseViewModelCommand);
            }
        }

        async Task LoadGuestProfileAsync()
        {
            // Same request, same Preferences key and same offline alert as LoadAccountDetailAsync,
            // so together they fetch the endpoint twice per page.
            if (SettingHelper.IsConnected())
            {
                var responseresult = await HttpService.HttpClientGetAsync(NORROVIOConstants.Service.FETCH_ACCOUNT_DETAIL_ENDPOINT, null, AppResources.FailedToGetContent);
                if (responseresult != null)
                {
                    if (responseresult.IsSuccessStatusCode)
                    {
                        var responseText = await responseresult.Content.ReadAsStringAsync();
                        if (Preferences.ContainsKey(NORROVIOConstants.AppProperty.ACCOUNT_DETAIL))
                            Preferences.Remove(NORROVIOConstants.AppProperty.ACCOUNT_DETAIL);
                        Preferences.Set(NORROVIOConstants.AppProperty.ACCOUNT_DETAIL, responseText);
                    }
                }
            }
            else
            {
                PopupHelper.InternetConnectionAlert(AppResources.SERVICE_INTERNET_ERROR, this.BaseViewModelCommand);
            }
        }

        async void IfAccountOrProfileNotUpdated()
        {
            // Opens the saver-ID popup with no ID filled in and a false first flag. In
            // SubmitSaverID's result 3 the same call carries the ID, the submit label and a true
            // flag. Submission reaches SubmitSaverID through SaverIdCommand, and the switch key
            // saverSwitch reaches Execute.
            await PopupHelper.SaverIDAlert(null, null, null, AppResources.AddAnotherBuddie, null, AppResources.profile, AppResources.loyalityCard, AppResources.EnterSaverIdText,
                AppResources.ACTIVATION_CODE_REQUIRED, ExecuteCommand, SaverIdCommand, null, AppResources.saverSwitch, false, true);
        }

        /// <summary>
        /// Handle Device Font Changes
        /// </summary>
        void HandleFontSieChanged()
        {
            // Restores the initial font family and the size of 20 after the iOS toggle set 19.9.
            EntryFontFamily = AppResources.OMNES_ATT_CLARSEN_REGULAR_NEW;
            EntryFontSize = 20;
        }

        #endregion
    }
}
