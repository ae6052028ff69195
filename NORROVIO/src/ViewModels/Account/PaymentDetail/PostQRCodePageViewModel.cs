/*
 * View model for a page that shows the signed-in customer's name and default postal address,
 * checks the address, saves it when needed, and then calls a backend status service before showing
 * a success popup. The constructor fills the fields from SessionManager and sets IsEnableState to
 * say whether the stored address was incomplete. HandleSwipetoPost runs the flow:
 * ValidateEmptyData, then a connectivity check, then AddUpdateAdress when IsEnableState is true,
 * then ValidateQRCodeAPI. Each popup's button sends a string through PostQRCodeCommand, and
 * OnTapped matches that string to decide what to close or where to navigate. IsProgress is set
 * true when the confirmation popup opens and false again in CloseAllPopups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using NORROVIO.Helper;
using NORROVIO.Models;
using NORROVIO.Utilities;
using Newtonsoft.Json;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NORROVIO.ViewModels.Account.PaymentDetail
{
    /// <summary>
    /// The class is not partial, so members used here but not declared here come from
    /// BaseViewModel. These include NavigationService, NavigationPageParameters,
    /// BaseViewModelCommand, apiFailureResponse and CloseValidatorAlert.
    /// </summary>
    public class PostQRCodePageViewModel : BaseViewModel
    {
        /// <summary>
        /// Plain auto-property that raises no change notification. It is read only when
        /// PostQRCodeAlert formats its success message.
        /// </summary>
        public string FirstName { get; set; }
        public Command PostQRCodeCommand { get; set; }
        public Command NavigateToQRCommand { get; set; }
        public Command OpenQRURLCommand { get; set; }

        string name;
        /// <summary>
        /// Holds the salutation, first name and last name, joined by the PostQRCodePage_SpaceText
        /// resource.
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        string houseName;
        public string HouseName
        {
            get
            {
                return houseName;
            }
            set
            {
                houseName = value;
                RaisePropertyChanged(nameof(HouseName));
            }
        }

        string houseNumber;
        public string HouseNumber
        {
            get
            {
                return houseNumber;
            }
            set
            {
                houseNumber = value;
                RaisePropertyChanged(nameof(HouseNumber));
            }
        }

        string street;
        public string Street
        {
            get
            {
                return street;
            }
            set
            {
                street = value;
                RaisePropertyChanged(nameof(Street));
            }
        }

        string townCity;
        public string TownCity
        {
            get
            {
                return townCity;
            }
            set
            {
                townCity = value;
                RaisePropertyChanged(nameof(TownCity));
            }
        }

        string postCode;
        public string PostCode
        {
            get
            {
                return postCode;
            }
            set
            {
                postCode = value;
                RaisePropertyChanged(nameof(PostCode));
            }
        }

        /// <summary>
        /// Starts as true, so if the session has no customer detail, the address is treated as one
        /// that must be saved before posting.
        /// </summary>
        bool isEnableState = true;
        /// <summary>
        /// True means the session address was incomplete when the page opened, so HandleSwipetoPost
        /// saves the entered address before calling the status service.
        /// </summary>
        public bool IsEnableState
        {
            get
            {
                return isEnableState;
            }
            set
            {
                isEnableState = value;
                RaisePropertyChanged(nameof(IsEnableState));
            }
        }

        /// <summary>
        /// Public field with no change notification. ConfirmPostQRCodeAlert sets it true, and
        /// CloseAllPopups resets it.
        /// </summary>
        public bool IsProgress;

        public PostQRCodePageViewModel(INavigationService navigationService) : base(navigationService)
        {
            // Created as Command<string> so that the parameter string from each popup button
            // reaches OnTapped.
            PostQRCodeCommand = new Command<string>(OnTapped);
            NavigateToQRCommand = new Command(OnBackTapped);
            OpenQRURLCommand = new Command(OpenQRURL);
            // Runs once, at construction, so the fields match the session as it was when the view
            // model was created.
            SetAddressDetail();
        }

        private void SetAddressDetail()
        {
            // With no customer detail, every address field stays null and IsEnableState keeps its
            // initial true.
            if (SessionManager.Instance.CustomerDetail != null)
            {
                var userData = SessionManager.Instance.CustomerDetail.MppAccountInfo;
                // string.Join treats null parts as empty strings. A missing salutation therefore
                // still leaves the separator in front of the first name.
                Name = string.Join(AppResources.PostQRCodePage_SpaceText,
                            new[] { userData.Salutation, userData.FirstName, userData.LastName });

                FirstName = userData.FirstName;
                // Only the first address flagged isDefault is used. If none is flagged, the
                // address fields keep their previous values.
                var Address = userData.Addresses.FirstOrDefault(isDefault => isDefault.isDefault == true);
                if (Address != null)
                {
                    HouseName = Address.houseName;
                    HouseNumber = Address.houseNumber;
                    Street = Address.street;
                    TownCity = Address.townCity;
                    PostCode = Address.postCode;
                }

                // Same completeness rule as the first pass of ValidateEmptyData: a house name or a
                // house number, plus a street, town/city and post code. For example, house number
                // "12" with an empty street gives true, so the address will be posted.
                if ((string.IsNullOrWhiteSpace(HouseName) && string.IsNullOrWhiteSpace(HouseNumber))
                    || string.IsNullOrWhiteSpace(Street)
                    || string.IsNullOrWhiteSpace(TownCity)
                    || string.IsNullOrWhiteSpace(PostCode))
                {
                    IsEnableState = true;
                }
                else
                {
                    IsEnableState = false;
                }
            }
        }

        /// <summary>
        /// Opens the URL stored in the PostQRCodePage_QRCodeURL resource in the platform launcher.
        /// </summary>
        private async void OpenQRURL()
        {
            await Launcher.OpenAsync(AppResources.PostQRCodePage_QRCodeURL);
        }

        void OnBackTapped()
        {
            // Builds a relative URI from the separator resource and the enum member's name, then
            // passes along the current NavigationPageParameters. The navigation task is not
            // awaited.
            NavigationService.NavigateAsync(new Uri(AppResources.UriSeparator + UriNavigationEnum.CodingQRCodePage.ToString(), UriKind.Relative), NavigationPageParameters);
        }

        /// <summary>
        /// Dispatches on the parameter string sent by a popup button. A string that matches none of
        /// the four resources does nothing.
        /// </summary>
        private void OnTapped(string obj)
        {
            if (obj == AppResources.PostQRCodePage_CommandName_ValidatePopup)
            {
                CloseValidatorAlert();
            }
            else if (obj == AppResources.PostQRCodePage_CommandName_CancelPostQRCode)
            {
                CancelPostQRCode();
            }
            else if (obj == AppResources.PostQRCodePage_CommandName_SuccessResponce)
            {
                SuccessResponce();
            }
            else if (obj == AppResources.PostQRCodePage_CommandName_PostQRCode)
            {
                CloseCofirmPostAlert();
            }
        }

        /// <summary>
        /// Does the same as the ValidatePopup branch: it only closes the validator alert.
        /// </summary>
        private void CloseCofirmPostAlert()
        {
            CloseValidatorAlert();
        }

        /// <summary>
        /// Closes the success popup first, then leaves the page. GoBackAsync is not awaited.
        /// </summary>
        private void SuccessResponce()
        {
            PopupHelper.CloseRegisterSuccessAlert();
            NavigationService.GoBackAsync();
        }

        private void CancelPostQRCode()
        {
            CloseValidatorAlert();
            NavigationService.GoBackAsync();
        }

        /// <summary>
        /// Public entry point with no command bound to it. Validation comes first, so no
        /// connectivity check or service call happens while any field fails.
        /// </summary>
        public async void HandleSwipetoPost()
        {
            if (await ValidateEmptyData())
            {
                if (!SettingHelper.IsConnected())
                {
                    PopupHelper.InternetConnectionAlert(AppResources.TAlert, BaseViewModelCommand);
                    return;
                }
                var address = new AddressModel();
                address.houseName = HouseName;
                address.houseNumber = HouseNumber;
                address.street = Street;
                address.townCity = TownCity;
                address.postCode = PostCode;
                // The country is always set from a fixed resource, whatever the user entered.
                address.country = AppResources.LblAddModifyCanada;
                // The true branch saves the address first and calls ValidateQRCodeAPI only when
                // that save reports success. The false branch skips the save because the session
                // address was already complete.
                if (IsEnableState)
                {
                    IsProgress = true;
                    // ConfirmPostQRCodeAlert is async void, so it is not awaited. Its popup stays
                    // up while the service calls run, and CloseAllPopups dismisses it when a
                    // result arrives.
                    ConfirmPostQRCodeAlert();

                    if (await AddUpdateAdress(address))
                    {
                        await ValidateQRCodeAPI();
                    }
                }
                else
                {
                    ConfirmPostQRCodeAlert();
                    await ValidateQRCodeAPI();
                }
            }
        }

        /// <summary>
        /// Shows the confirmation popup wired to PostQRCodeCommand, with
        /// PostQRCodePage_ConfirmPopupParameter as its final argument. The button colour is read
        /// from application resources, so that key must exist or the cast fails.
        /// </summary>
        private async void ConfirmPostQRCodeAlert()
        {
            IsProgress = true;
            await PopupHelper.ValidateAlertPopup(
                 AppResources.PostQRCodePage_ConfirmPopupTitle,
                 AppResources.MPPProtectAccountPage_TradePartnerCode_Label,
                 this.PostQRCodeCommand,
                 AppResources.PostQRCodePage_SpaceText,
                 null,
                 null,
                 null,
                 null,
                 null,
                 AppResources.PostQRCodePage_SpaceText,
                 (Color)Application.Current.Resources[ViewConstants.Colors.ButtonBackgroundColor],
                 null,
                 null,
                 null,
                 true,
                 AppResources.PostQRCodePage_ConfirmPopupParameter
             );
        }

        /// <summary>
        /// Inserts FirstName into the posted-message format. The popup's button sends the
        /// SuccessResponce parameter, which OnTapped routes to SuccessResponce to close the popup
        /// and go back.
        /// </summary>
        private async void PostQRCodeAlert()
        {
            var confirmationMsg = string.Format(AppResources.PostQRCodePage_CodePostedMessage, FirstName);
            await PopupHelper.ResisterSuccessAlert(alertHeaderText: AppResources.PostQRCodePage_Success_Title, alertIcon: null,
                                                    cmd: this.PostQRCodeCommand,
                                                    CmdParameter: AppResources.PostQRCodePage_CommandName_SuccessResponce, alertText: confirmationMsg);
        }

        /// <summary>
        /// Marks the address as default, serialises it to JSON and posts it. Success returns true.
        /// Fail and None each close the popups, show an alert and return false. Any other state
        /// returns false with no popup.
        /// </summary>
        async Task<bool> AddUpdateAdress(AddressModel objAddress)
        {
            objAddress.isDefault = true;
            var _responceModel = await ServiceHelper.PostCreateAddress(JsonConvert.SerializeObject(objAddress));
            if (_responceModel.HelperResponseState == ServiceResponseState.Success)
            {
                // Replaces the whole session list with just this address, so any other stored
                // addresses are dropped and this one becomes the default that SetAddressDetail
                // would find.
                SessionManager.Instance.CustomerDetail.MppAccountInfo.Addresses = new List<AddressModel>();
                SessionManager.Instance.CustomerDetail.MppAccountInfo.Addresses.Add(objAddress);
                return true;
            }
            else if (_responceModel.HelperResponseState == ServiceResponseState.Fail)
            {
                CloseAllPopups();
                // The failure object is kept in apiFailureResponse before the alert is shown.
                apiFailureResponse = _responceModel.HelperFailureObject;
                await PopupHelper.ValidateAlertPopup(AppResources.TAlert,
                                                     AppResources.AlertServiceNotAvailable,
                                                     this.BaseViewModelCommand,
                                                     AppResources.BtnOTPOk,
                                                     null,
                                                     null,
                                                     AppResources.BtnOTPOk);
                return false;
            }

            else if (_responceModel.HelperResponseState == ServiceResponseState.None)
            {
                CloseAllPopups();
                PopupHelper.ServiceNotAvailableAlert(AppResources.TAlert, BaseViewModelCommand);
                return false;
            }
            return false;
        }

        /// <summary>
        /// On success it closes the popups and returns true even when the request status is not a
        /// success. The success popup appears only when RequestStatus matches. On failure the
        /// returned false is ignored by HandleSwipetoPost, which has nothing left to do.
        /// </summary>
        async Task<bool> ValidateQRCodeAPI()
        {
            var _responceModel = await ServiceHelper.GetBackendAvailabilityStatusService();
            if (_responceModel.HelperResponseState == ServiceResponseState.Success)
            {
                var userData = _responceModel.HelperSuccessObject as ResponseMode;
                CloseAllPopups();
                // string.Compare with ignoreCase true returns 0 when the two are equal ignoring
                // case, so "SUCCESS" and "success" both match.
                if (string.Compare(userData.RequestStatus, AppResources.NetworkResult_Success, true) == 0)
                {
                    PostQRCodeAlert();
                }
                return true;

            }
            else if (_responceModel.HelperResponseState == ServiceResponseState.Fail)
            {
                CloseAllPopups();
                apiFailureResponse = _responceModel.HelperFailureObject;
                // The Error status and the CancelPostQRCode status lead to the same popup. Its
                // PostQRCode parameter makes OnTapped simply close the alert, leaving the user on
                // the page.
                if (string.Compare(apiFailureResponse.RequestStatus, AppResources.NetworkResult_Error, true) == 0)
                {
                    await PopupHelper.ValidateAlertPopup(AppResources.PostQRCodePage_OTPTitle,
                                                         AppResources.AlertServiceNotAvailable,
                                                         this.PostQRCodeCommand,
                                                         AppResources.BtnOTPOk,
                                                         null,
                                                         null,
                                                         AppResources.PostQRCodePage_CommandName_PostQRCode);
                }
                else if (string.Compare(apiFailureResponse.RequestStatus, AppResources.CheckMemberShipPage_CommandName_CancelPostQRCode, true) == 0)
                {
                    await PopupHelper.ValidateAlertPopup(AppResources.PostQRCodePage_OTPTitle,
                                                         AppResources.AlertServiceNotAvailable,
                                                         this.PostQRCodeCommand,
                                                         AppResources.BtnOTPOk,
                                                         null,
                                                         null,
                                                         AppResources.PostQRCodePage_CommandName_PostQRCode);
                }
                else
                {
                    // Any other failure status uses BaseViewModelCommand, the same as a failed
                    // address save.
                    await PopupHelper.ValidateAlertPopup(AppResources.TAlert,
                                                          AppResources.AlertServiceNotAvailable,
                                                          this.BaseViewModelCommand,
                                                          AppResources.BtnOTPOk,
                                                          null,
                                                          null,
                                                          AppResources.BtnOTPOk);
                }
                return false;
            }
            else if (_responceModel.HelperResponseState == ServiceResponseState.None)
            {
                CloseAllPopups();
                PopupHelper.ServiceNotAvailableAlert(AppResources.TAlert, BaseViewModelCommand);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Checks in two passes and returns false after showing an alert for the first pass that
        /// finds a problem. The first pass checks for blanks and adds the failing fields' messages
        /// to the popup title. The second pass checks format and length and uses a fixed title.
        /// </summary>
        async Task<bool> ValidateEmptyData()
        {
            // Each failing field appends its resource text, so a non-empty strError means at least
            // one field failed.
            string strError = string.Empty;
            if (string.IsNullOrWhiteSpace(HouseName) && string.IsNullOrWhiteSpace(HouseNumber))
            {
                strError += AppResources.PostQRCodePage_PleaseEnterName;
            }
            if (string.IsNullOrWhiteSpace(Street))
            {
                strError += AppResources.PostQRCodePage_AddressSecondError;
            }

            if (string.IsNullOrWhiteSpace(TownCity))
            {
                strError += AppResources.PostQRCodePage_TownCityContent;
            }
            if (string.IsNullOrWhiteSpace(PostCode))
            {
                strError += AppResources.PostQRCodePage_PostCodeContent;
            }

            if (!string.IsNullOrEmpty(strError))
            {
                await PopupHelper.ValidateAlertPopup(AppResources.PostQRCodePage_FillAllTheFileds + strError,
                                                     AppResources.AlertServiceNotAvailable,
                                                     this.PostQRCodeCommand,
                                                     AppResources.BtnOTPOk,
                                                     null,
                                                     null,
                                                     AppResources.PostQRCodePage_CommandName_ValidatePopup);
                return false;
            }


            // strError is still empty here, because a first-pass failure has already returned.
            // Only format errors can make it non-empty from this point. The house check fails only
            // when neither the name nor the number passes IsValidAddress.
            if (!Validator.IsValidAddress(HouseName) && !Validator.IsValidAddress(HouseNumber))
            {
                strError += AppResources.PostQRCodePage_PleaseEnterName;
            }

            // The street must both pass IsValidAddress and stay within Validator.MaxEntryLength.
            if (!Validator.IsValidAddress(Street) || !Validator.MaxEntryLength(Street))
            {
                strError += AppResources.PostQRCodePage_AddressSecondError;
            }

            // Blanks were already rejected in the first pass, so only MaxEntryLength can fail for
            // the town/city here.
            if (string.IsNullOrWhiteSpace(TownCity) || !Validator.MaxEntryLength(TownCity))
            {
                strError += AppResources.PostQRCodePage_TownCityContent;
            }

            // A non-blank post code must still match Validator.isValidPostcode.
            if (string.IsNullOrWhiteSpace(PostCode) || !Validator.isValidPostcode(PostCode))
            {
                strError += AppResources.PostQRCodePage_PostCodeContent;
            }

            if (!string.IsNullOrEmpty(strError))
            {
                await PopupHelper.ValidateAlertPopup(AppResources.PostQRCodePage_AlertTitle,
                                                     AppResources.AlertServiceNotAvailable,
                                                     this.PostQRCodeCommand,
                                                     AppResources.BtnOTPOk,
                                                     null,
                                                     null,
                                                     AppResources.PostQRCodePage_CommandName_ValidatePopup);
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Called before every popup that follows a service result. It clears the progress flag and
        /// closes the open validator or confirmation popup, so no two alerts are left stacked.
        /// </summary>
        private void CloseAllPopups()
        {
            IsProgress = false;
            CloseValidatorAlert();
        }
    }
}
