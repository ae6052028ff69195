/*
 * Drives one account-details edit page that works in one of several modes chosen by the "Flag"
 * navigation parameter: name, phone, email or address. The change-pin and change-password modes
 * exist in the layout switch, but OnNavigatingTo never selects them. OnNavigatingTo picks the mode
 * and calls OnAddEditParameters to set the title, the save-button token and the visible layout,
 * then preloads the fields from navigation parameters or SessionManager. Buttons and popup replies
 * reach OnAddEditNameCommandTapped as string tokens. Save tokens validate the fields, send a JSON
 * patch list or a new default address through ServiceHelper, copy the reply into the session and
 * navigate back, while the close token compares the fields with the session copy and either leaves
 * or asks first.
 */
using NORROVIO.Models;
using NORROVIO.Utilities;
using Newtonsoft.Json;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using NORROVIO.Helper;

namespace NORROVIO.ViewModels.Account.Personal
{
    public class AddEditNamePageViewModel : BaseViewModel
    {
        #region -: Constant Flags :-
        /// <summary>
        /// These flags are compared with the "Flag" navigation value ignoring case in
        /// OnNavigatingTo and OnEmailDetailsChanged, but with == inside OnAddEditParameters, which
        /// is only ever passed these constants.
        /// </summary>
        private const string NAME_FLAG = "name";
        private const string PHONE_FLAG = "phone";
        private const string EMAIL_FLAG = "email";
        private const string ADDRESS_FLAG = "address";
        private const string CHANGEPIN_FLAG = "changepin";
        private const string CHANGEPASS_FLAG = "changepassword";
        #endregion
        #region -: Variables :-
        /// <summary>
        /// CustomerName is filled only from the EDITNAME navigation parameter in name mode.
        /// FirstName and LastName are copied out of it and then edited on their own, so it keeps
        /// the values the page opened with.
        /// </summary>
        CustomerModel customerName;
        private string firstName;
        public CustomerModel CustomerName
        {
            get { return customerName; }
            set { customerName = value; RaisePropertyChanged(nameof(CustomerName)); }
        }
        public string FirstName
        {
            get { return firstName; }
            set { firstName = value; RaisePropertyChanged(nameof(FirstName)); }
        }
        private string lastName;
        public string LastName
        {
            get { return lastName; }
            set { lastName = value; RaisePropertyChanged(nameof(LastName)); }
        }
        /// <summary>
        /// SelectedSalutation has no setter. It is set through its field from the session in name
        /// mode and read only by the close check in OnEmailDetailsChanged.
        /// </summary>
        private string selectedSalutation;
        public string SelectedSalutation
        {
            get { return selectedSalutation; }
        }
        private string mobileNumber;
        public string MobileNumber
        {
            get { return mobileNumber; }
            set { mobileNumber = value; RaisePropertyChanged(nameof(MobileNumber)); }
        }
        private string email;
        public string Email
        {
            get { return email; }
            set { email = value; RaisePropertyChanged(nameof(Email)); }
        }
        private string houseName;
        public string HouseName
        {
            get { return houseName; }
            set { houseName = value; RaisePropertyChanged(nameof(HouseName)); }
        }
        private string houseNumber;
        public string HouseNumber
        {
            get { return houseNumber; }
            set { houseNumber = value; RaisePropertyChanged(nameof(HouseNumber)); }
        }
        private string street;
        public string Street
        {
            get { return street; }
            set { street = value; RaisePropertyChanged(nameof(Street)); }
        }
        private string townCity;
        public string TownCity
        {
            get { return townCity; }
            set { townCity = value; RaisePropertyChanged(nameof(TownCity)); }
        }
        private string county;
        public string County
        {
            get { return county; }
            set { county = value; RaisePropertyChanged(nameof(County)); }
        }
        private string postCode;
        public string PostCode
        {
            get { return postCode; }
            set { postCode = value; RaisePropertyChanged(nameof(PostCode)); }
        }
        /// <summary>
        /// Layout flags: each branch of OnAddEditParameters turns on the one flag for its mode and
        /// turns off the rest, so the view shows one editing section at a time.
        /// </summary>
        private bool isEditNameLayout;
        public bool IsEditNameLayout
        {
            get { return isEditNameLayout; }
            set { isEditNameLayout = value; RaisePropertyChanged(nameof(IsEditNameLayout)); }
        }
        private bool isEditPhoneLayout;
        public bool IsEditPhoneLayout
        {
            get { return isEditPhoneLayout; }
            set { isEditPhoneLayout = value; RaisePropertyChanged(nameof(IsEditPhoneLayout)); }
        }
        private bool isEditEmailLayout;
        public bool IsEditEmailLayout
        {
            get { return isEditEmailLayout; }
            set { isEditEmailLayout = value; RaisePropertyChanged(nameof(IsEditEmailLayout)); }
        }
        private bool isEditAddressLayout;
        public bool IsEditAddressLayout
        {
            get { return isEditAddressLayout; }
            set { isEditAddressLayout = value; RaisePropertyChanged(nameof(IsEditAddressLayout)); }
        }
        private bool isEditChangePin;
        public bool IsEditChangePin
        {
            get { return isEditChangePin; }
            set { isEditChangePin = value; RaisePropertyChanged(nameof(IsEditChangePin)); }
        }
        private bool isEditChangePassword;
        public bool IsEditChangePassword
        {
            get { return isEditChangePassword; }
            set { isEditChangePassword = value; RaisePropertyChanged(nameof(IsEditChangePassword)); }
        }
        /// <summary>
        /// SaveParameter holds the token the save button sends back to OnAddEditNameCommandTapped,
        /// and that value decides which save method runs. For example, PHONENUMBER in phone mode
        /// routes to OnChangePhoneNumber.
        /// </summary>
        private string saveParameter;
        public string SaveParameter
        {
            get { return saveParameter; }
            set { saveParameter = value; RaisePropertyChanged(nameof(SaveParameter)); }
        }
        private string pageTitle;
        public string PageTitle
        {
            get { return pageTitle; }
            set { pageTitle = value; RaisePropertyChanged(nameof(PageTitle)); }
        }
        public Command AddEditNameCommand { get; set; }
        /// <summary>
        /// Flag keeps the last mode read from navigation. It starts empty, which matches no mode,
        /// and stays unchanged when a navigation carries no "Flag" key.
        /// </summary>
        private String Flag = String.Empty;
        #endregion

        #region -: constructor :-
        public AddEditNamePageViewModel(INavigationService navigationService) : base(navigationService)
        {
            // The command takes a string so that one command serves both the save button and the
            // popup replies, with the string picking the action in the switch.
            AddEditNameCommand = new Command<string>(OnAddEditNameCommandTapped);
        }
        #endregion
        #region -: Overrides :-
        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // The parameters are stored on the base view model before the mode is read from them.
            NavigationPageParameters = parameters;
            if (parameters.ContainsKey("Flag"))
                Flag = parameters.GetValue<String>("Flag");

            // The comparison ignores case, so "Name" or "NAME" also selects name mode. The
            // constant, not the raw flag, is passed on, so the exact match inside
            // OnAddEditParameters still succeeds.
            if (string.Compare(Flag, NAME_FLAG, true) == 0)
            {
                OnAddEditParameters(NAME_FLAG);
                if (parameters.ContainsKey(PageNavigationConstants.EDITNAME))
                {
                    CustomerName = parameters.GetValue<CustomerModel>(PageNavigationConstants.EDITNAME);
                }

                // The name fields come from CustomerName and the salutation from the session
                // account info. The close check therefore starts with the same salutation the
                // session holds.
                FirstName = CustomerName.FirstName;
                LastName = CustomerName.LastName;
                selectedSalutation = SessionManager.Instance.CustomerDetail.MppAccountInfo.Salutation;
            }
            else if (string.Compare(Flag, PHONE_FLAG, true) == 0)
            {
                OnAddEditParameters(PHONE_FLAG);
                // In phone and email modes the field keeps its previous value when the navigation
                // parameter is missing.
                if (parameters.ContainsKey(PageNavigationConstants.EDITAMOBILENUM))
                {
                    MobileNumber = parameters.GetValue<string>(PageNavigationConstants.EDITAMOBILENUM);
                }
            }
            else if (string.Compare(Flag, EMAIL_FLAG, true) == 0)
            {
                OnAddEditParameters(EMAIL_FLAG);
                if (parameters.ContainsKey(PageNavigationConstants.EDITEMAIL))
                {
                    Email = parameters.GetValue<string>(PageNavigationConstants.EDITEMAIL);
                }
            }
            else if (string.Compare(Flag, ADDRESS_FLAG, true) == 0)
            {
                OnAddEditParameters(ADDRESS_FLAG);
                // The EDITADDRESS key only acts as a switch; the address itself is read from the
                // session list, not from the parameter.
                if (parameters.ContainsKey(PageNavigationConstants.EDITADDRESS))
                {
                    List<AddressModel> lsAddresses = SessionManager.Instance.CustomerDetail.MppAccountInfo.Addresses;
                    if (lsAddresses != null && lsAddresses.Any())
                    {
                        // The primary address is the first one marked isDefault, else the first in
                        // the list. With [A, B] where only B is default, B is shown; with neither
                        // marked, A is shown. A null or empty list leaves the address fields as
                        // they were.
                        AddressModel primaryAddressModel = lsAddresses.FirstOrDefault(x => x.isDefault);
                        if (primaryAddressModel == null)
                            primaryAddressModel = lsAddresses[0];

                        HouseNumber = primaryAddressModel.houseNumber;
                        HouseName = primaryAddressModel.houseName;
                        Street = primaryAddressModel.street;
                        TownCity = primaryAddressModel.townCity;
                        County = primaryAddressModel.county;
                        PostCode = primaryAddressModel.postCode;
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Sets the title, save token and visible layout for a mode, and an unknown flag changes
        /// nothing. The change-pin and change-password branches reuse the name mode's SAVECHANGE
        /// token and EDITNAMELABEL title.
        /// </summary>
        private void OnAddEditParameters(string flag)
        {
            if (flag == NAME_FLAG)
            {
                // SAVECHANGE is the token that the command switch maps to OnChangeName.
                SaveParameter = AppPagesLabel.SAVECHANGE;
                PageTitle = AppPagesLabel.EDITNAMELABEL;
                IsEditNameLayout = true;
                IsEditPhoneLayout = false;
                IsEditEmailLayout = false;
                IsEditAddressLayout = false;
                IsEditChangePin = false;
                isEditChangePassword = false;
            }
            else if (flag == PHONE_FLAG)
            {
                SaveParameter = AppPagesLabel.PHONENUMBER;
                PageTitle = AppPagesLabel.PHONENUMBERLABEL;
                IsEditNameLayout = false;
                IsEditPhoneLayout = true;
                IsEditEmailLayout = false;
                IsEditAddressLayout = false;
                IsEditChangePin = false;
                isEditChangePassword = false;
            }
            else if (flag == EMAIL_FLAG)
            {
                SaveParameter = AppPagesLabel.PROFILE_EMAILADDRESS;
                PageTitle = AppPagesLabel.EDITEMAIL;
                IsEditNameLayout = false;
                IsEditPhoneLayout = false;
                IsEditEmailLayout = true;
                IsEditAddressLayout = false;
                IsEditChangePin = false;
                isEditChangePassword = false;
            }
            else if (flag == ADDRESS_FLAG)
            {
                SaveParameter = AppPagesLabel.EDITADDRESS;
                PageTitle = AppPagesLabel.YOURADDRESS;
                IsEditNameLayout = false;
                IsEditPhoneLayout = false;
                IsEditEmailLayout = false;
                IsEditAddressLayout = true;
                IsEditChangePin = false;
                isEditChangePassword = false;
            }
            else if (flag == CHANGEPIN_FLAG)
            {
                SaveParameter = AppPagesLabel.SAVECHANGE;
                PageTitle = AppPagesLabel.EDITNAMELABEL;
                IsEditNameLayout = false;
                IsEditPhoneLayout = false;
                IsEditEmailLayout = false;
                IsEditAddressLayout = false;
                IsEditChangePin = true;
                isEditChangePassword = false;
            }
            else if (flag == CHANGEPASS_FLAG)
            {
                SaveParameter = AppPagesLabel.SAVECHANGE;
                PageTitle = AppPagesLabel.EDITNAMELABEL;
                IsEditNameLayout = false;
                IsEditPhoneLayout = false;
                IsEditEmailLayout = false;
                IsEditAddressLayout = false;
                IsEditChangePin = false;
                isEditChangePassword = true;
            }
        }
        /// <summary>
        /// Dispatches by token. The first four cases are save tokens taken from SaveParameter,
        /// CLOSE starts the unsaved-changes check, and the "v_" cases are the tokens this class
        /// hands to its popups. Because case labels must be constants, two AppPagesLabel members
        /// with the same text would stop this switch from compiling. The async void save methods
        /// hand control back here at their first pending await, so the switch does not wait for the
        /// network call.
        /// </summary>
        private void OnAddEditNameCommandTapped(string parameter)
        {
            switch (parameter)
            {
                case AppPagesLabel.SAVECHANGE:
                    //Name API
                    OnChangeName();
                    break;
                case AppPagesLabel.PHONENUMBER:
                    //Phone Number API
                    OnChangePhoneNumber();
                    break;
                case AppPagesLabel.PROFILE_EMAILADDRESS:
                    //Email API
                    OnChangeEmailAddress();
                    break;
                case AppPagesLabel.EDITADDRESS:
                    //Edit Address API
                    OnEditAddress();
                    break;
                // CLOSE does not leave directly; OnEmailDetailsChanged decides whether to ask
                // first.
                case AppPagesLabel.CLOSE:
                    //Close 
                    OnEmailDetailsChanged();
                    break;
                // "v_dismiss" is the token given to every validation popup in this class.
                // Acknowledging an error therefore only closes the alert, and the user stays on
                // the page with their input.
                case "v_dismiss":
                    OnValidateDismiss();
                    break;
                // "v_confirm" closes the alert and then goes back, dropping the unsaved edits.
                // "v_confirm_cancel" only closes the alert and stays on the page.
                case "v_confirm": // continue back
                    OnValidateConfirm();
                    break;
                case "v_confirm_cancel":// cancel back
                    CloseValidatorAlert();
                    break;
                case "s_okay":
                    this.OnClose();
                    break;
            }
        }
        /// <summary>
        /// The task from GoBackAsync is not awaited, so OnClose returns before navigation finishes.
        /// </summary>
        private void OnClose()
        {
            NavigationService.GoBackAsync();
        }

        private  void OnValidateDismiss()
        {
            CloseValidatorAlert();
        }

        /// <summary>
        /// Email check: a null, blank or Validator.isValidEmail-failing value shows one popup and
        /// returns false. Unlike the name and address checks, there is no second pass.
        /// </summary>
        private async Task<bool> OnUserDetailsChanged()
        {
            if (string.IsNullOrWhiteSpace(Email) || !Validator.isValidEmail(Email))
            {
                await PopupHelper.ValidateAlertPopup(AppPagesMessage.VALIDATIONERROR,
                                         PopUpConstantMessage.EMAILMANDATORY,
                                         AddEditNameCommand,
                                         AppPagesLabel.OKBUTTON,
                                         null,
                                         null,
                                         "v_dismiss",
                                         null,
                                         null,
                                         AppPagesLabel.YES);
                return false;
            }

            return true;
        }

        /// <summary>
        /// CloseValidatorAlert runs first, then GoBackAsync is started without being awaited.
        /// </summary>
        private void OnValidateConfirm()
        {
            CloseValidatorAlert();
            NavigationService.GoBackAsync();
        }

        /// <summary>
        /// Builds two replace operations, one per name part, and sends both in a single request.
        /// The salutation is not part of the patch.
        /// </summary>
        private async void OnChangeName()
        {
            if (await OnTextValidate())
            {
                // Each PatchModel holds op, path and value. OnPatchRequestUpdate serializes the
                // whole list with Json.NET into a JSON array of these objects.
                List<PatchModel> request = new List<PatchModel>();
                request.Add(new PatchModel
                {
                    op = AppPagesLabel.REPLACE_PATCH_PARAMETER,
                    path = AppPagesLabel.FIRSTNAME_PATH,
                    value = this.FirstName
                });

                request.Add(new PatchModel
                {
                    op = AppPagesLabel.REPLACE_PATCH_PARAMETER,
                    path = AppPagesLabel.LASTNAME_PATH,
                    value = this.lastName
                });
                await OnPatchRequestUpdate(request);
            }

        }

        /// <summary>
        /// Phone save: validates MobileNumber through OnPhoneNumberDetailsChanged, then patches
        /// only the mobile number path.
        /// </summary>
        private async void OnChangePhoneNumber()
        {
            if (await OnPhoneNumberDetailsChanged())
            {
                List<PatchModel> request = new List<PatchModel>();
                request.Add(new PatchModel
                {
                    op = AppPagesLabel.REPLACE_PATCH_PARAMETER,
                    path = AppPagesLabel.MOBILENUMBER_PATH,
                    value = this.MobileNumber
                });
                // IsBusy is set here and set again inside OnPatchRequestUpdate. The offline path
                // clears it before returning.
                IsBusy = true;
                await OnPatchRequestUpdate(request);
            }
        }

        /// <summary>
        /// Email save follows the same shape as the phone save, using OnUserDetailsChanged and
        /// EMAIL_PATH.
        /// </summary>
        private async void OnChangeEmailAddress()
        {
            if (await OnUserDetailsChanged())
            {
                List<PatchModel> request = new List<PatchModel>();
                request.Add(new PatchModel
                {
                    op = AppPagesLabel.REPLACE_PATCH_PARAMETER,
                    path = AppPagesLabel.EMAIL_PATH,
                    value = this.Email
                });
                // IsBusy is raised before the call, as in the phone save; OnPatchRequestUpdate
                // sets it again once connected.
                IsBusy = true;
                await OnPatchRequestUpdate(request);
            }
        }

        /// <summary>
        /// The address save posts a whole AddressModel instead of a patch list. Country is fixed to
        /// DEFAULTCOUNTRY and sendNotification is always true, while Street and County go through
        /// as entered, possibly empty or null.
        /// </summary>
        private async void OnEditAddress()
        {
            if (await OnAddressDetailsChanged())
            {
                AddressModel address = new AddressModel
                {
                    houseNumber = string.IsNullOrWhiteSpace(HouseNumber) ? string.Empty : HouseNumber,
                    houseName = string.IsNullOrWhiteSpace(HouseName) ? string.Empty : HouseName,
                    street = Street,
                    townCity = TownCity,
                    county = County,
                    country = AppPagesLabel.DEFAULTCOUNTRY,
                    postCode = PostCode,
                    sendNotification = true
                };
                await OnDefaultAddressCreate(address);
            }
        }

        /// <summary>
        /// Validates the names in two passes. The first pass resets blank names to empty and joins
        /// their messages; if both are blank, VALIDATIONERROR_NOTSAVED is followed by the
        /// first-name and then the last-name message. The second pass, reached only when both names
        /// are present, requires each to pass isValidAlphabet and MaxEntryLength. FirstName "Ann3"
        /// with a valid LastName shows the VALIDATIONFIELDERROR popup, whose title does not include
        /// the per-field text.
        /// </summary>
        private async Task<bool> OnTextValidate()
        {
            string sValidMsg = string.Empty;
            if (string.IsNullOrWhiteSpace(FirstName))
            {
                // Whitespace-only input is replaced with an empty string, so the entry is cleared
                // before the popup.
                FirstName = string.Empty;
                sValidMsg += AppPagesMessage.VALIDATIONERROR_FIRSTNAME;
            }

            if (string.IsNullOrWhiteSpace(LastName))
            {
                LastName = string.Empty;
                sValidMsg += AppPagesMessage.VALIDATIONERROR_LASTNAME;
            }

            if (!string.IsNullOrEmpty(sValidMsg))
            {
                await PopupHelper.ValidateAlertPopup($"{AppPagesMessage.VALIDATIONERROR_NOTSAVED}{sValidMsg}",
                   PopUpConstantMessage.EMAILMANDATORY,
                   AddEditNameCommand,
                   AppPagesLabel.OKBUTTON,
                   null,
                   null,
                   "v_dismiss",
                   null,
                   null,
                   AppPagesLabel.YES);
                return false;
            }

            // sValidMsg is always empty on arrival here, so the first-name failure assigns it and
            // the last-name check appends to it.
            if (!string.IsNullOrWhiteSpace(FirstName))
            {
                if (!Validator.isValidAlphabet(FirstName) || !Validator.MaxEntryLength(FirstName))
                    sValidMsg = AppPagesMessage.VALIDATIONERROR_FIRSTNAME;
            }
            else
            {
                FirstName = string.Empty;
                sValidMsg = AppPagesMessage.VALIDATIONERROR_FIRSTNAME;
            }

            if (!string.IsNullOrWhiteSpace(LastName))
            {
                if (!Validator.isValidAlphabet(LastName) || !Validator.MaxEntryLength(LastName))
                    sValidMsg += AppPagesMessage.VALIDATIONERROR_LASTNAME;
            }
            else
            {
                LastName = string.Empty;
                sValidMsg += AppPagesMessage.VALIDATIONERROR_LASTNAME;
            }

            if (!string.IsNullOrEmpty(sValidMsg))
            {
                await PopupHelper.ValidateAlertPopup(AppPagesMessage.VALIDATIONFIELDERROR,
                   PopUpConstantMessage.EMAILMANDATORY,
                   AddEditNameCommand,
                   AppPagesLabel.OKBUTTON,
                   null,
                   null,
                   "v_dismiss",
                   null,
                   null,
                   AppPagesLabel.YES);

                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Phone check: a blank number or one failing Validator.isValidMobileNumber shows
        /// VALIDATIONERROR_MOBILE and returns false.
        /// </summary>
        private async Task<bool> OnPhoneNumberDetailsChanged()
        {
            if (string.IsNullOrWhiteSpace(MobileNumber) || !Validator.isValidMobileNumber(MobileNumber))
            {
                await PopupHelper.ValidateAlertPopup(AppPagesMessage.VALIDATIONERROR_MOBILE,
                                         PopUpConstantMessage.EMAILMANDATORY,
                                         AddEditNameCommand,
                                         AppPagesLabel.OKBUTTON,
                                         null,
                                         null,
                                         "v_dismiss",
                                         null,
                                         null,
                                         AppPagesLabel.YES);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Address check in two passes, like OnTextValidate. House name, house number, town/city
        /// and post code are required, while Street and County are optional. The format pass sends
        /// house name and number through IsValidAddress, the town through MaxEntryLength and the
        /// post code through isValidPostcode. The second popup lists the failing fields after
        /// VALIDATIONFIELDERROR; a bad post code alone gives VALIDATIONFIELDERROR followed by
        /// VALIDATIONERROR_POSTCODE.
        /// </summary>
        private async Task<bool> OnAddressDetailsChanged()
        {
            string sValidMsg = string.Empty;
            if (string.IsNullOrWhiteSpace(HouseName))
            {
                sValidMsg += AppPagesMessage.VALIDATIONERROR_HOUSENAME;
            }

            if (string.IsNullOrWhiteSpace(HouseNumber))
            {
                sValidMsg += AppPagesMessage.VALIDATIONERROR_HOUSENUMBER;
            }

            if (string.IsNullOrWhiteSpace(TownCity))
            {
                sValidMsg += AppPagesMessage.VALIDATIONERROR_TOWNCITY;
            }

            if (string.IsNullOrWhiteSpace(PostCode))
            {
                sValidMsg += AppPagesMessage.VALIDATIONERROR_POSTCODE;
            }

            if (!string.IsNullOrEmpty(sValidMsg))
            {
                await PopupHelper.ValidateAlertPopup($"{AppPagesMessage.VALIDATIONERROR_NOTSAVED}{sValidMsg}",
                      PopUpConstantMessage.EMAILMANDATORY,
                      AddEditNameCommand,
                      AppPagesLabel.OKBUTTON,
                      null,
                      null,
                      "v_dismiss",
                      null,
                      null,
                      AppPagesLabel.YES);

                return false;
            }


            // By this point all four required fields are non-blank, since the first pass returns
            // otherwise.
            if (!Validator.IsValidAddress(HouseName))
                sValidMsg += AppPagesMessage.VALIDATIONERROR_HOUSENAME;

            if (!Validator.IsValidAddress(HouseNumber))
                sValidMsg += AppPagesMessage.VALIDATIONERROR_HOUSENUMBER;

            if (string.IsNullOrWhiteSpace(TownCity) || !Validator.MaxEntryLength(TownCity))
                sValidMsg += AppPagesMessage.VALIDATIONERROR_TOWNCITY;


            if (string.IsNullOrWhiteSpace(PostCode) || !Validator.isValidPostcode(PostCode))
                sValidMsg += AppPagesMessage.VALIDATIONERROR_POSTCODE;


            if (!string.IsNullOrEmpty(sValidMsg))
            {
                await PopupHelper.ValidateAlertPopup($"{AppPagesMessage.VALIDATIONFIELDERROR}{sValidMsg}",
                      PopUpConstantMessage.EMAILMANDATORY,
                      AddEditNameCommand,
                      AppPagesLabel.OKBUTTON,
                      null,
                      null,
                      "v_dismiss",
                      null,
                      null,
                      AppPagesLabel.YES);

                return false;
            }
            else
                return true;

        }

        /// <summary>
        /// Unsaved-change check run by the close button. It compares the current mode's fields with
        /// the session's account info, ignoring case, so "smith" against "Smith" counts as
        /// unchanged. With no change it goes back at once. With a change it shows ALERTNOTSAVED and
        /// passes the tokens "v_confirm_cancel" and "v_confirm" with AddEditNameCommand, both of
        /// which the switch handles.
        /// </summary>
        private async void OnEmailDetailsChanged()
        {
            bool isChanged = false;
            if (string.Compare(Flag, NAME_FLAG, true) == 0)
            {
                if (string.Compare(SessionManager.Instance.CustomerDetail.MppAccountInfo.FirstName, this.FirstName, true) != 0 ||
                    string.Compare(SessionManager.Instance.CustomerDetail.MppAccountInfo.LastName, this.LastName, true) != 0 ||
                    string.Compare(SessionManager.Instance.CustomerDetail.MppAccountInfo.Salutation, this.SelectedSalutation, true) != 0)
                {
                    isChanged = true;
                }
            }

            if (string.Compare(Flag, PHONE_FLAG, true) == 0 &&
                string.Compare(SessionManager.Instance.CustomerDetail.MppAccountInfo.MobileNumber, this.MobileNumber, true) != 0)
            {
                isChanged = true;
            }

            if (string.Compare(Flag, EMAIL_FLAG, true) == 0 &&
                string.Compare(SessionManager.Instance.CustomerDetail.MppAccountInfo.Email, this.Email, true) != 0)
            {
                isChanged = true;
            }

            if (string.Compare(Flag, ADDRESS_FLAG, true) == 0)
            {
                // The primary address is chosen as in OnNavigatingTo. When the session has no
                // addresses, the fields are compared against a new AddressModel instead.
                AddressModel primaryaddressModel = new AddressModel();
                List<AddressModel> lsAddresses = SessionManager.Instance.CustomerDetail.MppAccountInfo.Addresses;
                if (lsAddresses != null && lsAddresses.Any())
                {
                    primaryaddressModel = lsAddresses.FirstOrDefault(x => x.isDefault);
                    if (primaryaddressModel == null)
                        primaryaddressModel = lsAddresses[0];
                }
                // All six address fields are compared, including Street and County, so clearing an
                // optional field also counts as a change.
                if (string.Compare(primaryaddressModel.houseName, this.HouseName, true) != 0 ||
                    string.Compare(primaryaddressModel.houseNumber, this.HouseNumber, true) != 0 ||
                    string.Compare(primaryaddressModel.street, this.Street, true) != 0 ||
                    string.Compare(primaryaddressModel.townCity, this.TownCity, true) != 0 ||
                    string.Compare(primaryaddressModel.county, this.County, true) != 0 ||
                    string.Compare(primaryaddressModel.postCode, this.PostCode, true) != 0)
                {
                    isChanged = true;
                }
            }

            // Only the block matching the current mode can set isChanged, because each block first
            // tests Flag.
            if (isChanged)
            {
                await PopupHelper.ValidateAlertPopup(AppPagesMessage.ALERTNOTSAVED,
                                     PopUpConstantMessage.EMAILMANDATORY,
                                     AddEditNameCommand,
                                     AppPagesLabel.DISCARDCHANGE,
                                     AppPagesLabel.CONTINUE,
                                     null,
                                     "v_confirm_cancel",
                                     "v_confirm",
                                     null,
                                     AppPagesLabel.YES);
            }
            else
                await NavigationService.GoBackAsync();
        }

        /// <summary>
        /// Sends the patch list as JSON and updates the session from the reply. When offline it
        /// clears IsBusy and returns without leaving, so the user keeps the unsaved input.
        /// </summary>
        private async Task OnPatchRequestUpdate(List<PatchModel> request)
        {
            if (!SettingHelper.IsConnected())
            {
                IsBusy = false;
                PopupHelper.InternetConnectionAlert(NavigationConstants.CheckInternetConnectionMsg, this.BaseViewModelCommand);
                return;
            }
            IsBusy = true;
            // The patch list is serialized and sent only when connected. The reply's
            // HelperResponseState is checked for Success, Fail or None below.
            var response = await ServiceHelper.GetAccountDetailService(JsonConvert.SerializeObject(request));
            if (response.HelperResponseState == ServiceResponseState.Success)
            {
                try
                {
                    // On success the reply is cast to YourDetailResponse and five account fields,
                    // salutation included, are copied into the session. Later pages and the close
                    // check then see the saved values. An exception during the cast or copy is
                    // caught and dropped, and fields copied before it keep their new values.
                    YourDetailResponse result = (YourDetailResponse)response.HelperSuccessObject;
                    SessionManager.Instance.CustomerDetail.MppAccountInfo.FirstName = result.Result.FirstName;
                    SessionManager.Instance.CustomerDetail.MppAccountInfo.Salutation = result.Result.Salutation;
                    SessionManager.Instance.CustomerDetail.MppAccountInfo.LastName = result.Result.LastName;
                    SessionManager.Instance.CustomerDetail.MppAccountInfo.Email = result.Result.Email;
                    SessionManager.Instance.CustomerDetail.MppAccountInfo.MobileNumber = result.Result.MobileNumber;
                }
                catch (Exception) { }

                IsBusy = false;
            }
            else if (response.HelperResponseState == ServiceResponseState.Fail)
            {
                IsBusy = false;
                // The failure object is stored in apiFailureResponse on the base view model, and
                // its ErrorMessage is shown. The popup gets BaseViewModelCommand, so its reply
                // does not go through this class's switch.
                apiFailureResponse = response.HelperFailureObject;
                await PopupHelper.ValidateAlertPopup(apiFailureResponse.ErrorMessage,
                                    PopUpConstantMessage.EMAILMANDATORY,
                                    this.BaseViewModelCommand,
                                    AppPagesLabel.OKBUTTON,
                                    null,
                                    null,
                                    AppPagesLabel.OKBUTTON,
                                    null,
                                    null,
                                    AppPagesLabel.YES);
            }
            else if (response.HelperResponseState == ServiceResponseState.None)
            {
                IsBusy = false;
                //Service Not available
                PopupHelper.ServiceNotAvailableAlert(AppResources.ServiceError, this.BaseViewModelCommand);
            }

            // After every connected attempt, whether Success, Fail or None, the page navigates
            // back. On Fail this happens only after the awaited popup call returns.
            await NavigationService.GoBackAsync();
        }

        /// <summary>
        /// Posts the address as the new default. isDefault is set to true before serializing, so
        /// both the request and the session copy mark it as primary.
        /// </summary>
        private async Task OnDefaultAddressCreate(AddressModel address)
        {
            // When offline it shows the connection alert and returns without going back. IsBusy
            // has not been raised yet on this path.
            if (!SettingHelper.IsConnected())
            {
                PopupHelper.InternetConnectionAlert(NavigationConstants.CheckInternetConnectionMsg, this.BaseViewModelCommand);
                return;
            }
            IsBusy = true;
            address.isDefault = true;
            var response = await ServiceHelper.PostCreateAddress(JsonConvert.SerializeObject(address));
            if (response.HelperResponseState == ServiceResponseState.Success)
            {
                // On success the session address list is replaced by a one-item list holding just
                // this address, so reopening the page in address mode shows it as primary. Any
                // addresses held before are dropped from the session copy.
                SessionManager.Instance.CustomerDetail.MppAccountInfo.Addresses = new List<AddressModel>();
                SessionManager.Instance.CustomerDetail.MppAccountInfo.Addresses.Add(address);
                IsBusy = false;
            }
            else if (response.HelperResponseState == ServiceResponseState.Fail)
            {
                IsBusy = false;
                apiFailureResponse = response.HelperFailureObject;
                // This failure popup shows AppPagesMessage.VALIDATIONERROR; the stored failure
                // object is not read here.
                await PopupHelper.ValidateAlertPopup(AppPagesMessage.VALIDATIONERROR,
                                    PopUpConstantMessage.EMAILMANDATORY,
                                    this.BaseViewModelCommand,
                                    AppPagesLabel.OKBUTTON,
                                    null,
                                    null,
                                    AppPagesLabel.OKBUTTON,
                                    null,
                                    null,
                                    AppPagesLabel.YES);
            }
            else if (response.HelperResponseState == ServiceResponseState.None)
            {
                IsBusy = false;
                //Service Not available
                PopupHelper.ServiceNotAvailableAlert(AppResources.ServiceError, this.BaseViewModelCommand);
            }
            // As with the patch save, the page goes back after Success, Fail or None.
            await NavigationService.GoBackAsync();
        }
    }
}
