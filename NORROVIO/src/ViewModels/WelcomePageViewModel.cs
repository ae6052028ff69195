/*
 * Handles the welcome screen through one command whose string parameter picks the action: go to
 * login, go to guest email registration, or create a guest account. Guest creation first asks for
 * location permission in the platform's own form, closes any open alert, and then NextCommandAsync
 * calls CreateGuestUserAsync. That method posts a registration with generated placeholder values
 * to the customer endpoint. On success it fills SessionManager and secure storage, and the app
 * navigates to the guest launch page. On failure it shows a popup whose buttons are wired back to
 * WelcomeCommand.
 */
using NORROVIO.Helper;
using NORROVIO.Models;
using NORROVIO.Utilities;
using Newtonsoft.Json;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
namespace NORROVIO.ViewModels
{
    public class WelcomePageViewModel : BaseViewModel
    {
        #region--------- Fields -------
        bool isShowLocationAlert;
        /// <summary>
        /// The setter raises the change notification on every set, even when the value is
        /// unchanged.
        /// </summary>
        public bool IsShowLocationAlert { get { return isShowLocationAlert; } set { isShowLocationAlert = value; RaisePropertyChanged("IsShowLocationAlert"); } }
        PermissionStatus permissionStatus;
        /// <summary>
        /// Holds the error response parsed from the last failed registration, or a network-error
        /// model when that body could not be parsed.
        /// </summary>
        APIResponseModel apiResponse;

        #endregion

        #region--------- Public Properties --------

        public Command WelcomeCommand { get; set; }

        #endregion
        #region ------- Constructor -------
        /// <summary>
        /// Constructor of WelcomePageViewModel
        /// </summary>
        /// <param name="navigationService"></param>
        public WelcomePageViewModel(INavigationService navigationService) : base(navigationService)
        {
            // Every button on the page shares this command, and its parameter string picks the
            // branch in ExecuteWelcomeCommand.
            WelcomeCommand = new Command(ExecuteWelcomeCommand);
            IsShowLocationAlert = false;
        }
        #endregion

        #region ------- Private Methods -------
        private void ExecuteWelcomeCommand(object CommandName)
        {
            // The parameter must not be null because ToString is called on it; unrecognised names
            // fall through to default and do nothing.
            switch (CommandName.ToString())
            {
                case "LoginCommand":
                    NavigationService.NavigateAsync("LoginPage");
                    break;
                case "ActivateGuestUserProfileCommand":
                    // The flag is cleared before navigating, so it is false when
                    // GuestEmailRegistrationPage loads.
                    App.IsGuestPostRegisteration = false;
                    NavigationService.NavigateAsync("GuestEmailRegistrationPage");
                    break;
                case "CreateGuestUserProfileCommand":
                    CreateGuestUserProfileCommandAsync();
                    break;
                // Both OK and Next continue to guest creation; OK also closes the alert that is
                // currently shown.
                case "OkPopupAlertCommand":
                    PopupHelper.CloseAlertDialog();
                    NextCommandAsync();
                    break;
                case "NextPopupAlertCommand":
                    NextCommandAsync();
                    break;
                // This name matches the cancel command passed to the failure popup in
                // CreateGuestUserAsync, so cancelling closes it without retrying.
                case "CheKiPopUpCancelCommand":
                    CloseValidatorAlert();
                    break;
                default:
                    break;
            }
        }
        private void CreateGuestUserProfileCommandAsync()
        {
            LocationAccessPermissionAsync();
        }
        private async void LocationAccessPermissionAsync()
        {
            // When the stored status is already Granted, the method does nothing.
            if (permissionStatus != PermissionStatus.Granted)
            {
                // Android requests Location while iOS requests LocationWhenInUse. Execution
                // continues to guest creation whatever the user answers.
                if (Device.RuntimePlatform == Device.Android)
                {
                    var status = (await CrossPermissions.Current.RequestPermissionsAsync(Permission.Location))[Permission.Location];
                }
                else if (Device.RuntimePlatform == Device.iOS)
                {
                    var status = (await CrossPermissions.Current.RequestPermissionsAsync(Permission.LocationWhenInUse))[Permission.LocationWhenInUse];
                }
                PopupHelper.CloseAlertDialog();
                NextCommandAsync();
            }
        }
        private async Task<bool> CreateGuestUserAsync()
        {
            RegistrationModel regModel = new RegistrationModel();
            regModel.CompanyId = MPPSettings.MPPCompanyId;
            // This GUID is sent to the server; the ClientUserId that the server returns is what
            // gets stored on success.
            regModel.ClientUserId = Guid.NewGuid().ToString();
            // The tick count makes each generated email distinct: the first-name text, then a
            // value such as 638400000000000000, then the suffix text.
            regModel.Email = AppResource.GuestUserFirstNameText + DateTime.Now.Ticks + AppResource.EmailValidatorText;
            // The guest never sees these credentials; the password is a separate random value.
            regModel.Password = Guid.NewGuid().ToString();
            regModel.FirstName = AppResource.GuestUserFirstNameText;
            regModel.LastName = AppResource.GuestUserLastNameText;
            regModel.marketingAllowed = AppResource.FalseText;
            regModel.MobileNumber = AppResource.GuestUserMobileNumberText;
            // Each custom address, gender, birth-date, phone and licence field gets the same NA
            // constant.
            Dictionary<string, string> dictionaryParams = new Dictionary<string, string>();
            dictionaryParams.Add(APIKeyConstants.addressOneString, APIKeyConstants.NA);
            dictionaryParams.Add(APIKeyConstants.suburbString, APIKeyConstants.NA);
            dictionaryParams.Add(APIKeyConstants.stateCodeString, APIKeyConstants.NA);
            dictionaryParams.Add(APIKeyConstants.postCodeString, APIKeyConstants.NA);
            dictionaryParams.Add(APIKeyConstants.genderString, APIKeyConstants.NA);
            dictionaryParams.Add(APIKeyConstants.dateOfBirthString, APIKeyConstants.NA);
            dictionaryParams.Add(APIKeyConstants.homePhoneNumberString, APIKeyConstants.NA);
            dictionaryParams.Add(APIKeyConstants.workPhoneNumberString, APIKeyConstants.NA);
            dictionaryParams.Add(APIKeyConstants.licenceNumberString, APIKeyConstants.NA);
            regModel.CustomParameters = dictionaryParams;
            // The connectivity check runs before IsBusy is set, so an offline attempt shows the
            // alert without the busy state.
            if (SettingHelper.IsConnected() == false)
            {
                PopupHelper.InternetConnectionAlert(AppResource.NetworkErrorText, BaseViewModelCommand);
                return false;
            }

            this.IsBusy = true;

            var jsonParam = JsonConvert.SerializeObject(regModel);
            var response = await HttpService.HttpClientPostAsync(MPPSettings.MPPCustomerUrl, jsonParam, false);
            // A null response is treated as service unavailable rather than as a registration
            // error.
            if (response != null)
            {
                if (response.IsSuccessStatusCode)
                {
                    var responseContent = await response.Content.ReadAsStringAsync();
                    MPPCustomerModel mppModel = JsonConvert.DeserializeObject<MPPCustomerModel>(responseContent);

                    // The parsed model fills the session singleton, and the raw JSON goes to
                    // secure storage under the customer-details key.
                    SessionManager.Instance.AccountReference = mppModel.MppAccountInfo.AccountReference;
                    SessionManager.Instance.CustomerDetail = mppModel;
                    await SettingHelper.StoreSecureStorageAsync(AppResource.CustomerDetailsText, responseContent);
                    await SettingHelper.StoreSecureStorageAsync(AppResource.CustomerNameKey, regModel.FirstName);

                    // The old client id and session token are removed before the server's new
                    // values are stored, so values from an earlier account are replaced.
                    SettingHelper.RemoveSecureStore(AppResource.ClientUserIdKey);
                    await SettingHelper.StoreSecureStorageAsync(AppResource.ClientUserIdKey, mppModel.MppAccountInfo.ClientUserId);

                    SettingHelper.RemoveSecureStore(AppResource.SessionTokenKey);
                    await SettingHelper.StoreSecureStorageAsync(AppResource.SessionTokenKey, mppModel.MppAccountInfo.SessionToken);

                    IsBusy = false;
                    return true;
                }

                else
                {
                    IsBusy = false;
                    // When there is no content, no popup is shown and the method still returns
                    // false.
                    if (response.Content != null)
                    {
                        var responseContent = response.Content.ReadAsStringAsync().Result;
                        try
                        {
                            apiResponse = JsonConvert.DeserializeObject<APIResponseModel>(responseContent);
                            // The comparison ignores case. A customer-already-exists code is
                            // replaced with the general registration-failed text.
                            if (string.Compare(apiResponse.ErrorMessage, AppResource.CustomerAlreadyExistsCodeText, true) == 0)
                            {
                                apiResponse.ErrorMessage = AppResource.RegistrationFailedText;
                            }
                        }
                        catch (Exception)
                        {
                            // A body that cannot be parsed as APIResponseModel is reported as a
                            // network error.
                            apiResponse = new APIResponseModel() { ErrorMessage = AppResource.NetworkErrorText };

                        }
                        // ErrorMessage is shown when it is non-empty, otherwise DisplayMessage.
                        // The try-again button is bound to WelcomeCommand, and cancel sends
                        // CheKiPopUpCancelCommand.
                        await PopupHelper.ValidateAlertPopup(!string.IsNullOrEmpty(apiResponse.ErrorMessage) ? apiResponse.ErrorMessage : apiResponse.DisplayMessage, AppResource.TryAgainText, WelcomeCommand, AppResource.CheckiPopUpCancelText, null, null, AppResource.CheKiPopUpCancelCommand, null, null, null, null, null, null, null, false, AppResource.TopAlertTextColor);
                    }
                    return false;
                }
            }
            else
            {
                IsBusy = false;
                PopupHelper.ServiceNotAvailableAlert(AppResource.NetworkErrorText, BaseViewModelCommand);
                return false;
            }
        }
        /// <summary>
        /// Navigation happens only when creation returns true; every false path has already shown
        /// its own alert.
        /// </summary>
        async void NextCommandAsync()
        {
            var status = await CreateGuestUserAsync();
            if (status)
            {
                // The guest flag is set before navigating, so it is already true when the launch
                // page is reached.
                App.IsGuestUser = true;
                await NavigationService.NavigateAsync(new Uri(AppResource.GuestUserLaunchPage, UriKind.Relative));
            }
        }
        #endregion
    }
}
