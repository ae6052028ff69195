/*
 * Drives the parking details page, where a user or guest reviews a car park, a vehicle, a card and
 * a tariff quote, and then buys a parking session by swiping to pay. On navigation it loads active
 * sessions, customer data and promotions, then sets the start time and requests a quote; the rest
 * of the page state is derived from these results. Popups built by PopupHelper take
 * ParkDetailCommand, so their button commands come back through OnMessageCommand and are
 * dispatched to the handlers here. Payment builds a PDSessionModel from the latest quote, posts it
 * through ServiceHelper, and then shows a success popup, a registration prompt or an error popup
 * depending on the outcome.
 */
using System;
using System.Collections.Generic;
using NORROVIO.Utilities;
using Prism.Navigation;
using NORROVIO.Models;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;
using System.Linq;
using System.Threading.Tasks;
using NORROVIO.Helper;
using NORROVIO.Controls;
using NORROVIO.DB;
using Newtonsoft.Json;

using Xamarin.Essentials;
using NORROVIO.Services;
using NORROVIO.Enum;
using NORROVIO.Validations;

namespace NORROVIO.ViewModels.Parking
{
    public class ParkingDetailsPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Taken from ParkMapListManager on every navigation to the page; later methods read its
        /// CarParkCode and PaymentMethod without a null check.
        /// </summary>
        CarParkModel selectedCarPark;
        /// <summary>
        /// Start of a new session in UTC: either the server's current time or the end of the latest
        /// active session when extending. The date and time labels are derived from it.
        /// </summary>
        DateTime startParkingDateTime;
        string email;
        /// <summary>
        /// False from the constructor until the first OnNavigatingTo completes. SetModelBinding
        /// reads it before its first await, so only the first navigation reloads the active session
        /// list.
        /// </summary>
        bool isInitialized = true;

        /// <summary>
        /// Set while a payment request is in flight; StartIsProgress and StopIsProgress set it and
        /// clear it.
        /// </summary>
        public bool IsProgress;

        public string Email
        {
            get { return email; }
            set
            {
                email = value;
                RaisePropertyChanged();
            }
        }

        public CarParkModel SelectedCarPark
        {
            get { return selectedCarPark; }
            set
            {
                selectedCarPark = value;
                RaisePropertyChanged();
            }
        }

        bool isTariffSet;
        public bool IsTariffSet
        {
            get { return isTariffSet; }
            set
            {
                isTariffSet = value;
                RaisePropertyChanged();
            }
        }

        bool isFavorite;
        public bool IsFavorite
        {
            get { return isFavorite; }
            set
            {
                isFavorite = value;
                RaisePropertyChanged();
            }
        }
        bool isVehicleSet;
        public bool IsVehicleSet
        {
            get { return isVehicleSet; }
            set
            {
                isVehicleSet = value;
                RaisePropertyChanged();
            }
        }
        bool isPaymentMethodSet;
        public bool IsPaymentMethodSet
        {
            get { return isPaymentMethodSet; }
            set
            {
                isPaymentMethodSet = value;
                RaisePropertyChanged();
            }
        }

        string startDate;
        /// <summary>
        /// The start date.
        /// </summary>
        public string StartDate
        {
            get { return startDate; }
            set
            {
                startDate = value;
                RaisePropertyChanged();
            }
        }

        string startTime;
        /// <summary>
        /// The start time.
        /// </summary>
        public string StartTime
        {
            get { return startTime; }
            set
            {
                startTime = value;
                RaisePropertyChanged();
            }
        }

        string selectedVehicleNumber = string.Empty;
        public string SelectedVehicleNumber
        {
            get { return selectedVehicleNumber; }
            set
            {
                selectedVehicleNumber = value;
                RaisePropertyChanged();
            }
        }

        string selectedCardNumber = string.Empty;
        public string SelectedCardNumber
        {
            get { return selectedCardNumber; }
            set
            {
                selectedCardNumber = value;
                RaisePropertyChanged();
            }
        }

        int selectedTariffHours;
        public int SelectedTariffHours
        {
            get { return selectedTariffHours; }
            set
            {
                selectedTariffHours = value;
                RaisePropertyChanged();
            }
        }

        decimal selectedTariffRate;
        public decimal SelectedTariffRate
        {
            get { return selectedTariffRate; }
            set
            {
                selectedTariffRate = value;
                RaisePropertyChanged();
            }
        }

        bool isEnableSwipeToPay;
        public bool IsEnableSwipeToPay
        {
            get { return isEnableSwipeToPay; }
            set
            {
                isEnableSwipeToPay = value;
                RaisePropertyChanged();
            }
        }

        bool isEnableAddChangeVehicle = true;
        public bool IsEnableAddChangeVehicle
        {
            get { return isEnableAddChangeVehicle; }
            set
            {
                isEnableAddChangeVehicle = value;
                RaisePropertyChanged();
            }
        }

        bool isShowEmail;
        public bool IsShowEmail
        {
            get { return isShowEmail; }
            set
            {
                isShowEmail = value;
                RaisePropertyChanged();
            }
        }

        private Color swipeButtonColor;
        public Color SwipeButtonColor
        {
            get { return swipeButtonColor; }
            set
            {
                swipeButtonColor = value;
                RaisePropertyChanged();
            }
        }

        DurationModel selectedTariff;
        public DurationModel SelectedTariff
        {
            get { return selectedTariff; }
            set
            {
                selectedTariff = value;
                RaisePropertyChanged();
            }
        }

        string selectedSaverLabelText;
        public string SelectedSaverLabelText
        {
            get { return selectedSaverLabelText; }
            set
            {
                selectedSaverLabelText = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Guards the price information popup so that repeated taps while it is open are ignored.
        /// </summary>
        public bool isPopupBusy { get; set; }
        /// <summary>
        /// One request object that is reused and overwritten on every swipe to pay before it is
        /// serialized.
        /// </summary>
        PDSessionModel objPDSessionModel = new PDSessionModel();
        /// <summary>
        /// Latest tariff quote. It is replaced only when a new quote has at least one rate, so
        /// rates[0] exists whenever this is set, and a failed quote request leaves the earlier
        /// quote in place.
        /// </summary>
        private TariffModel PDQuoteID { get; set; }

        /// <summary>
        /// Sessions with Status equal to AppStrings.SessionIn. It is used to detect an existing
        /// session at this car park and to find where an extension starts.
        /// </summary>
        List<BarrierSessionModel> parkingActiveSessionList = new List<BarrierSessionModel>();

        /// <summary>
        /// The server's answer to a purchase that failed.
        /// </summary>
        APIResponseModel ResponseErrorObject;

        /// <summary>
        /// The command context
        /// </summary>
        public Command ParkDetailCommand { get; set; }

        /// <summary>
        /// The command is handed to every popup on this page, so all popup buttons route back into
        /// OnMessageCommand.
        /// </summary>
        public ParkingDetailsPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            isInitialized = false;
            ParkDetailCommand = new Command<string>(OnMessageCommand);
        }

        /// <summary>
        /// SelectedCarPark must be assigned before SetModelBinding runs, because that method and
        /// its helpers read the car park code. SetModelBinding is fire-and-forget, so isInitialized
        /// becomes true while its awaited work is still running.
        /// </summary>
        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
            SelectedCarPark = ParkMapListManager.Instance.SelectedCarPark;
            IsFavorite = SessionManager.Instance.Favorites.Any(z => z.CarParkCode == SelectedCarPark.CarParkCode);
            SetModelBinding();
            isInitialized = true;
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // The vehicle button is disabled only when the caller passes IsEnabledVehicle equal to
            // AppStrings.False, compared without regard to case. Nothing in this class sets it
            // back to true.
            if(parameters.ContainsKey(AppStrings.IsEnabledVehicle) && string.Compare(parameters.GetValue<string>(AppStrings.IsEnabledVehicle),AppStrings.False, true) == 0)
            {
                IsEnableAddChangeVehicle = false;
            }

            // Only guests get the email field, because registered users have Email filled from
            // their account in SetModelBinding.
            if (App.IsGuestUser)
            {
                IsShowEmail = true;
            }
            else
            {
                IsShowEmail = false;
            }
        }

        /// <summary>
        /// Method for initialization of controls or variable or Api call
        /// </summary>
        /// <returns></returns>
        private async void SetModelBinding()
        {
            // The steps run in a fixed order. First come the active sessions and the customer
            // data, then the vehicle, the card and the promotions, then the start time and the
            // quote, and last the swipe-to-pay check, because each step reads state that the
            // earlier steps set.
            IsBusy = true;

            if (!isInitialized)
            {
                // IsBusy is set to true again after each awaited helper, so the page stays busy
                // until this method ends, whatever the helper did to the flag.
                var parkingSessionList = await GetParkingSessions(BaseViewModelCommand);
                IsBusy = true;
                parkingActiveSessionList = parkingSessionList.Where(x => x.Status == AppStrings.SessionIn).ToList();
            }

            if (!App.IsGuestUser)
            {
                // Customer detail is fetched only while VehicleDetail is null. The Email read that
                // follows assumes CustomerDetail and MppAccountInfo are filled.
                if (SessionManager.Instance.VehicleDetail == null)
                {
                    var response = await GetMppCustomerDetail();
                    IsBusy = true;
                }
                Email = SessionManager.Instance.CustomerDetail.MppAccountInfo.Email;
            }

            // SetUserVehicleDetail and SetUserPaymentDetail contain no await and finish at once;
            // only GetPromotions waits on the network. Promotions must be loaded before the quote
            // below, because the two-argument GetTariffQuote sends their saver ids.
            await Task.WhenAll(SetUserVehicleDetail(), SetUserPaymentDetail(), GetPromotions());

            // The extend flag from SessionManager decides whether the start time is the end of the
            // active session or the current server time.
            await SetUsersDefaultCard(SessionManager.Instance.ExtendSession);

            // Runs last so that it sees the vehicle, the card and the tariff values that the steps
            // above produced.
            await ValidateSwipeToPay();
            IsBusy = false;
        }

        /// <summary>
        /// Handles the commands raised by the page and its popups.
        /// </summary>
        /// <param name="command"></param>
        private void OnMessageCommand(string command)
        {
            // Each branch matches a command string that a page button or a popup sends through
            // ParkDetailCommand. A string that matches no branch is ignored.
            if (command == AppStrings.Rt_Back)
            {
                NavigateBackToMainPage(null);
            }
            else if (command == AppStrings.Rt_Swipe_To_Pay)
            {
                HandleSwipetoPay();
            }
            else if (command == AppStrings.Rt_Add_Card || command == AppStrings.Rt_Change_Card)
            {
                HandleAddCard();
            }
            else if (command == AppStrings.Rt_Duration)
            {
                HandleParkingTariff();
            }
            else if (command == AppStrings.Rt_Vehicle)
            {
                HandleParkingVehicle();
            }
            else if (command == AppStrings.Rt_Tariff || command == AppStrings.Rt_Edit_Tariff)
            {
                HandleParkingTariffEdit();
            }
            else if (command == AppStrings.Rt_Info_Ok)
            {
                HandleInfoAlert();
            }
            else if (command == AppStrings.Rt_Close || command == AppStrings.Rt_CMD || command == AppStrings.Rt_vcm || command == AppStrings.Rt_Dismiss)
            {
                CloseValidatorAlert();
            }
            else if (command == AppStrings.Rt_Cancel)
            {
                HandleErrorNotificationButton();
            }
            else if (command == AppStrings.RATE_UPDATE_COMMND)
            {
                HandleRegisterSuccessGotIt();
            }
            else if (command == AppStrings.Rt_Main_Page)
            {
                CloseAlertAndResetToMainPage();
            }
            else if (command == AppStrings.GO_BACK)
            {
                HandleGuestSignUp();
            }
            else if (command == AppStrings.PARKING_CANCEL_COMMND)
            {
                HandleGuestSignUpLater();
            }
            else if (command == AppStrings.Rt_Add_New_Card_Add_New_Card_Button)
            {
                HandleTariffUpdate();
            }
            else if (command == AppStrings.Rt_Login)
            {
                HandleLoginButton();
            }
            else if (command == AppStrings.Rt_Decline)
            {
                HandleValidatorAlert();
            }
            else if (command == AppStrings.Rt_Favorite)
            {
                HandleFavorite();
            }
            else if (command == AppStrings.Rt_Confirm_Payment)
            {
                HandleConfirmPayment();
            }
            else if (command == AppStrings.Rt_Privacy_Policy)
            {
                HandlePrivacyPolicy(ParkDetailCommand);
            }
            else if (command == AppStrings.Rt_Privacy_Policy_Ok || command == AppStrings.Rt_Privacy_Policy_Got_It)
            {
                HandlePrivacyPolicyOkGotIt();
            }
            else if (command == AppStrings.Rt_Terms)
            {
                HandleTermsandCondition(ParkDetailCommand);
            }
            else if (command == AppStrings.Rt_Guest_Terms)
            {
                HandleGuestTermsandCondition(ParkDetailCommand);
            }
            else if (command == AppStrings.Rt_Prices_Info)
            {
                HandleHowAreMyPricesCalculatedInfoButton();
            }
        }

        /// <summary>
        /// Method for user selected tariff if null then set default selected tariff         
        /// </summary>
        private async Task<bool> SetUsersDefaultCard(bool ExtendedSession = false)
        {
            // Latest active session at this car park, ordered by TransactionEndDateTime. It is
            // only read on the extension path, which needs it to be non-null.
            var activeSessionModel = parkingActiveSessionList.Where(x => x.CarParkCode == selectedCarPark.CarParkCode).OrderByDescending(o => o.TransactionEndDateTime).FirstOrDefault();

            // When the user is not extending and a session at this car park is already active, the
            // user is warned and no start date or time is set.
            if (ExtendedSession == false && parkingActiveSessionList.Where(x => x.CarParkCode == selectedCarPark.CarParkCode).Count() > 0)
            {
                ShowActiveSessionAlert();
            }
            else
            {
                if (ExtendedSession)
                {
                    // The extension begins where the latest active session ends. The raw end value
                    // is parsed for both the UTC start and the display labels.
                    startParkingDateTime = DateTime.Parse(activeSessionModel.TransactionEndDateTime).ToUniversalTime();
                    StartDate = DateTime.Parse(activeSessionModel.TransactionEndDateTime).ToString(AppStrings.ddMMMyyyy);
                    StartTime = DateTime.Parse(activeSessionModel.TransactionEndDateTime).ToString(AppStrings.hhmmtt);
                }
                else
                {
                    startParkingDateTime = await GetCurrentTime();
                    // Display labels are converted from the UTC server time to the zone found by
                    // AppStrings.SouthAfricaZoneId; startParkingDateTime stays in UTC.
                    var indianZone = TimeZoneInfo.FindSystemTimeZoneById(AppStrings.SouthAfricaZoneId);
                    startParkingDateTime = await GetCurrentTime();
                    StartDate = (TimeZoneInfo.ConvertTimeFromUtc(startParkingDateTime, indianZone)).ToString(AppStrings.ddMMMMyyyy);
                    StartTime = (TimeZoneInfo.ConvertTimeFromUtc(startParkingDateTime, indianZone)).ToString(AppStrings.hhmmtt);
                }
            }


            // A quote is requested only when a tariff is already selected in the session.
            if (SessionManager.Instance.SelectedTariff != null)
            {
                await GetDefaultTariffQuote(ExtendedSession);
                // A quote whose first rate lasts 0 days, 0 hours and 0 minutes means no tariff
                // covers the chosen time. With no quote, each comparison is null == 0, which is
                // false, so no alert is shown.
                if (PDQuoteID?.rates[0].duration.days == 0 && PDQuoteID?.rates[0].duration.hours == 0 && PDQuoteID?.rates[0].duration.minutes == 0)
                {
                    ShowNoTariffAlert();
                }
            }

            return true;
        }

        /// <summary>
        /// This method is used for get user vehicle dtails for a user
        /// If user vehicle number not null then show this vehicle number in ui
        /// </summary>
        /// <returns></returns>
        private async Task<bool> SetUserVehicleDetail()
        {
            // A registered user falls back to the account's default vehicle and stores it as the
            // session's SelectedVehicle; a guest sees a vehicle only if one was already selected.
            if (!App.IsGuestUser)
            {
                if (SessionManager.Instance.SelectedVehicle != null)
                {
                    SelectedVehicleNumber = SessionManager.Instance.SelectedVehicle.VRM;
                }
                else if (SessionManager.Instance.VehicleDetail != null)
                {
                    // The first vehicle with DefaultEnabled set is used. When none exists, null is
                    // stored in SelectedVehicle and the label is cleared.
                    var customerVehicle = SessionManager.Instance.CustomerVehicle.FirstOrDefault((CustomerVehicle arg) => arg.DefaultEnabled == true);
                    SessionManager.Instance.SelectedVehicle = customerVehicle;
                    if (customerVehicle != null)
                    {
                        SelectedVehicleNumber = customerVehicle.VRM;
                    }
                    else
                    {
                        SelectedVehicleNumber = string.Empty;
                    }
                }
                else
                {
                    SelectedVehicleNumber = string.Empty;
                }
            }
            else
            {
                if (SessionManager.Instance.SelectedVehicle != null)
                {
                    SelectedVehicleNumber = SessionManager.Instance.SelectedVehicle.VRM;
                }
                else
                {
                    SelectedVehicleNumber = string.Empty;
                }
            }

            // IsVehicleSet follows from the label alone, so an empty VRM counts as no vehicle.
            if (string.IsNullOrEmpty(SelectedVehicleNumber))
            {
                IsVehicleSet = false;
            }
            else
            {
                IsVehicleSet = true;
            }

            return true;
        }

        /// <summary>
        /// This method is used for get user payment dtails for a user
        /// If user card number not null then show this card number in ui
        /// </summary>
        /// <returns></returns>
        private async Task<bool> SetUserPaymentDetail()
        {
            // A registered user without a selected card sees the first card in CardDetails; that
            // card is shown but is not stored as SelectedCard.
            if (!App.IsGuestUser)
            {
                if (SessionManager.Instance.SelectedCard != null)
                {
                    SelectedCardNumber = GetHiddenCardNumber(SessionManager.Instance.SelectedCard.CardNumber);
                }
                else if (SessionManager.Instance.CardDetails != null)
                {
                    var defaultCardDetails = SessionManager.Instance.CardDetails.FirstOrDefault();
                    SelectedCardNumber = defaultCardDetails != null ? GetHiddenCardNumber(defaultCardDetails.CardNumber) : string.Empty;
                }
                else
                {
                    SelectedCardNumber = string.Empty;
                }
            }
            else
            {
                if (SessionManager.Instance.SelectedCard != null)
                {
                    SelectedCardNumber = GetHiddenCardNumber(SessionManager.Instance.SelectedCard.CardNumber);
                }
                else
                {
                    SelectedCardNumber = string.Empty;
                }
            }

            // Only the masked number is kept here, so IsPaymentMethodSet depends on whether any
            // card digits were found.
            if (string.IsNullOrEmpty(SelectedCardNumber))
            {
                IsPaymentMethodSet = false;
            }
            else
            {
                IsPaymentMethodSet = true;
            }

            return true;
        }

        /// <summary>
        /// Enables swipe to pay when card, vehicle and tariff are set.
        /// </summary>
        /// <returns></returns>
        private async Task<bool> ValidateSwipeToPay()
        {
            // All four conditions must hold: a card, a vehicle, a selected tariff and a rate that
            // is not negative. A rate of 0 still passes.
            if (!string.IsNullOrEmpty(SelectedCardNumber) && !string.IsNullOrEmpty(SelectedVehicleNumber) && SelectedTariffRate >= 0 && SelectedTariff != null)
            {
                IsEnableSwipeToPay = true;
            }
            else
            {
                IsEnableSwipeToPay = false;
            }

            return true;
        }

        /// <summary>
        /// Keeps the last four characters; for example, a card number ending in 4321 is shown as
        /// "4321". Substring throws for a string shorter than four characters, and a null string
        /// throws as well.
        /// </summary>
        string GetHiddenCardNumber(string cardNumber)
        {
            return cardNumber.Substring((cardNumber.Length - 4));
        }

        /// <summary>
        /// The popup's button sends RATE_UPDATE_COMMND, which leads to HandleRegisterSuccessGotIt.
        /// </summary>
        private async void ShowActiveSessionAlert()
        {
            await PopupHelper.ValidateAlertPopup(AppStrings.Vehicle_Already_Parked_At_Car_Park, AppStrings.AttentionText, ParkDetailCommand, AppStrings.GOT_IT, null, null, AppStrings.RATE_UPDATE_COMMND, null, null, AppStrings.ActiveSessionAlertId);
        }

        /// <summary>
        /// Its OK button sends Rt_vcm, which only closes the popup.
        /// </summary>
        private async void ShowNoTariffAlert()
        {
            await PopupHelper.ValidateAlertPopup(AppStrings.Tariff_Not_Available_For_Selected_Time, AppStrings.AttentionText, ParkDetailCommand, AppStrings.OKText, null, null, AppStrings.Rt_vcm, null, null, AppStrings.NoTariffAlertId);
        }

        /// <summary>
        /// Closes the confirmation popup first, so that the validation or progress popup from the
        /// payment flow can take its place.
        /// </summary>
        private async void HandleConfirmPayment()
        {
            CloseValidatorAlert();
            IsProgress = true;
            HandleSwipetoPay();
        }

        /// <summary>
        /// Handles Information Button click event.
        /// </summary>
        /// <returns></returns>
        public async void HandleHowAreMyPricesCalculatedInfoButton()
        {
            // Returns at once while the popup is awaited, so a second tap does not open a second
            // copy.
            if (isPopupBusy)
                return;
            isPopupBusy = true;

            await PopupHelper.ValidateAlertPopup(AppStrings.My_Prices_Are_Calculated, AppStrings.How_Are_My_Prices_Calculated, ParkDetailCommand, AppStrings.OKText, null, null, AppStrings.Rt_vcm, null, null, "off");

            isPopupBusy = false;
        }

        /// <summary>
        /// Handles the fav icon tap.
        /// </summary>
        public async void HandleFavorite()
        {
            // UpdateFavorite receives the current state and returns the new one, which is stored
            // so the icon follows the result.
            IsFavorite = await UpdateFavorite(IsFavorite, SelectedCarPark);
        }

        private async void HandleValidatorAlert()
        {
            CloseValidatorAlert();
        }

        private async void HandleLoginButton()
        {
            CloseValidatorAlert();
            NavigateToLoginPage();
        }

        /// <summary>
        /// Closes the alert and requests a new quote for the selected tariff
        /// </summary>
        private async void HandleTariffUpdate()
        {
            // Swipe to pay is disabled while the new quote is pending, and the quote does not
            // enable it again. Only the first applied promotion's saver id is sent, while
            // GetDefaultTariffQuote sends all of them.
            IsEnableSwipeToPay = false;
            CloseValidatorAlert();

            if (SessionManager.Instance.SelectedTariff != null)
            {
                List<string> saverIds = new List<string>();
                if (SessionManager.Instance.SelectedTariff.PromotionsApplied != null)
                {
                    saverIds.Add(SessionManager.Instance.SelectedTariff.PromotionsApplied.FirstOrDefault().SaverReferenceId);
                }

                await GetTariffQuote(Convert.ToDateTime(SessionManager.Instance.SelectedTariff.StartTime), Convert.ToDateTime(SessionManager.Instance.SelectedTariff.EndTime), saverIds);
            }
        }

        /// <summary>
        /// Method for handle Sign-In Singup alert
        /// </summary>
        private void HandleGuestSignUpLater()
        {
            // Closes the guest prompt and then takes the same path as the registration success
            // button.
            CloseValidatorAlert();
            HandleRegisterSuccessGotIt();
        }

        /// <summary>
        /// Method for handle Sign-In Singup alert
        /// </summary>
        private void HandleGuestSignUp()
        {
            CloseValidatorAlert();
            // The flag is set before navigating to the terms page, so that page can see that a
            // guest is registering after a purchase.
            App.IsGuestPostRegisteration = true;
            NavigationService.NavigateAsync(new System.Uri(AppStrings.NBTermsOfUsePage, System.UriKind.Relative));
        }

        /// <summary>
        /// Closes the alert, clears the user data and navigates to the main page
        /// </summary>
        private void CloseAlertAndResetToMainPage()
        {
            CloseValidatorAlert();
            // Clears the selected car park before navigating to the main page.
            ClearUserData();
            NavigationService.NavigateAsync(new System.Uri(AppStrings.MainPage, System.UriKind.Relative), NavigationPageParameters);
        }

        /// <summary>
        /// Method for EmptyClick alert
        /// </summary>
        private void HandleErrorNotificationButton()
        {
            CloseValidatorAlert();
        }

        private void HandleAddCard()
        {
            // Replaces any earlier parameters, so the card page receives only the page it came
            // from.
            NavigationPageParameters = new NavigationParameters
            {
                { AppStrings.NavigatedFrom, AppStrings.ParkingDetailsPage }
            };
            NavigationService.NavigateAsync(AppStrings.AddNewCardPage, NavigationPageParameters);
        }

        private async void HandleParkingTariff()
        {
            await NavigationService.NavigateAsync(AppStrings.RateDurationPopUpPage, NavigationPageParameters);
        }

        private void HandleInfoAlert()
        {
            CloseValidatorAlert();
        }

        private async void HandleParkingTariffEdit()
        {
            if (SessionManager.Instance.SelectedTariff != null)
            {
                // The current tariff is saved before the tariff page opens. It is kept only when a
                // tariff exists, so an earlier saved value survives otherwise.
                SessionManager.Instance.PreviousSelectedTariff = SessionManager.Instance.SelectedTariff;
            }
            await NavigationService.NavigateAsync(AppStrings.TariffPage, NavigationPageParameters);
        }

        /// <summary>
        /// Method for click vehicle top right button Done
        /// </summary>
        /// <returns></returns>
        private async void HandleParkingVehicle()
        {
            // The current vehicle is saved before the vehicle page opens, even when it is null.
            SessionManager.Instance.PreviousSelectedVehicle = SessionManager.Instance.SelectedVehicle;

            NavigationPageParameters.Add(AppStrings.TransctionType, AppStrings.Parking);
            // IsPaidParking is AppStrings.True only for pay-on-arrival car parks without auto-pay;
            // every other combination sends AppStrings.False.
            if (SelectedCarPark.PaymentMethod.PayOnArrival && !SelectedCarPark.PaymentMethod.AutoPay)
            {
                NavigationPageParameters.Add(AppStrings.IsPaidParking, AppStrings.True);
            }
            else
            {
                NavigationPageParameters.Add(AppStrings.IsPaidParking, AppStrings.False);
            }
            NavigationPageParameters.Add(nameof(ChangeVehiclePageViewModel.ShowAutoPay), SelectedCarPark.PaymentMethod.AutoPay);

            await NavigationService.NavigateAsync(AppStrings.VehiclePage, NavigationPageParameters);
        }

        /// <summary>
        /// Total minutes for a duration; for example, 1 day, 2 hours and 30 minutes gives
        /// ((1*24)+2)*60+30 = 1590.
        /// </summary>
        int ConvertDateTimeToMinutes(int day, int hour, int minute)
        {
            return ((((day * (24)) + hour) * 60) + minute);
        }

        /// <summary>
        /// Handles the Swipe to pay gesture.
        /// </summary>
        /// <returns></returns>
        public async void HandleSwipetoPay()
        {
            // Validation shows its own popup for the first missing value. A valid form without a
            // usable quote shows the generic error instead.
            if (await isValidData())
            {
                if (PDQuoteID?.rates == null || !PDQuoteID.rates.Any())
                {
                    ServiceNotAvailableAlert();
                    return;
                }
                // Every attempt gets a new transaction id, while the rest of the shared request
                // object is overwritten from the quote and the session.
                objPDSessionModel.companyTransactionId =Guid.NewGuid().ToString();
                objPDSessionModel.companyId = SessionManager.Instance.CustomerDetail.CompanyId;
                objPDSessionModel.customerId = SessionManager.Instance.CustomerDetail.CustomerId;
                objPDSessionModel.companyCustomerId = SessionManager.Instance.CustomerDetail.CompanyCustomerId;
                objPDSessionModel.VRM = SelectedVehicleNumber;
                objPDSessionModel.startDateTime = PDQuoteID.rates[0].date_from;
                objPDSessionModel.endDateTime = PDQuoteID.rates[0].date_to;
                objPDSessionModel.locationId = SelectedCarPark.CarParkCode;
                objPDSessionModel.quoteId = PDQuoteID.rates[0].quoteId;

                // Charges the discounted rate from the selected tariff when a saver applies and
                // the quote's first rate otherwise; initialChargeAmount always records the
                // undiscounted quote amount.
                objPDSessionModel.chargeAmount = SessionManager.Instance.SelectedTariff.SaverApplied ? SessionManager.Instance.SelectedTariff.DiscountedRate : PDQuoteID.rates[0].amount;
                objPDSessionModel.totalDiscountAmount = SessionManager.Instance.SelectedTariff.TotalDiscountAmount;
                objPDSessionModel.promotionsApplied = SessionManager.Instance.SelectedTariff.PromotionsApplied;

                objPDSessionModel.initialChargeAmount = PDQuoteID.rates[0].amount;
                objPDSessionModel.currency = AppStrings.ZAR;
                objPDSessionModel.Email = Email;

                // Parent and session ids are sent only when the session holds a parent transaction
                // id, as it does for an extension; otherwise both are empty strings.
                if (string.IsNullOrEmpty(SessionManager.Instance.ParentTransactionId))
                {
                    objPDSessionModel.ParentTransactionId = string.Empty;
                    objPDSessionModel.ParkingSessionId = string.Empty;
                }
                else
                {
                    objPDSessionModel.ParkingSessionId = SessionManager.Instance.ParkingSessionId;
                    objPDSessionModel.ParentTransactionId = SessionManager.Instance.ParentTransactionId;
                }

                HandlePaymentResponseSwipeToPay(objPDSessionModel);
            }
        }

        private async void HandlePaymentResponseSwipeToPay(PDSessionModel objPDSessionModel)
        {
            // Not awaited, so the progress popup opens while the purchase request is sent.
            StartIsProgress();

            objPDSessionModel.isGuest = App.IsGuestUser;

            var requestString = JsonConvert.SerializeObject(objPDSessionModel);
            var serviceHelperAPIResponseModel = await ServiceHelper.ParkingPurchaseService(requestString);

            // Success state alone is not enough: nothing happens unless requestStatus also equals
            // RequestStatusSUCCEEDED.
            if (serviceHelperAPIResponseModel.HelperResponseState == ServiceResponseState.Success)
            {
                var purchaseSessionResponse = serviceHelperAPIResponseModel.HelperSuccessObject as ParkingPurchaseResponseModel;
                if (purchaseSessionResponse.requestStatus == AppStrings.RequestStatusSUCCEEDED)
                {
                    SessionManager.Instance.RecentLocationsUpdated = false;
                    StopTimer();

                    // The progress popup is closed before the success or guest popup opens, so the
                    // two are not shown together.
                    await StopIsProgress();

                    if (!App.IsGuestUser)
                    {
                        ShowRegisterSuccessAlert();
                    }
                    else
                    {
                        // A guest's entered email is copied into the customer detail after a
                        // purchase succeeds.
                        SessionManager.Instance.CustomerDetail.MppAccountInfo.Email = Email;
                        ShowGuestRegisterAlert();
                    }

                    //to show notification 15min before park end date time
                    TimeSpan interval = purchaseSessionResponse.endDateTime - DateTime.UtcNow;
                    // Schedules the reminder 15 minutes before the end. For example, a session
                    // ending in 60 minutes gives 45. Reminders are skipped unless more than 10
                    // minutes remain, so a session must end more than 25 minutes from now.
                    int minuteTime = ((int)interval.TotalMinutes) - 15;
                    if (minuteTime > 10)
                    {
                        ScheduleNotification(minuteTime, purchaseSessionResponse.transactionId, purchaseSessionResponse.parentTransactionId);
                    }
                }
                purchaseSessionResponse = null;
            }
            else if (serviceHelperAPIResponseModel.HelperResponseState == ServiceResponseState.Fail)
            {
                StopIsProgress();
                ResponseErrorObject = serviceHelperAPIResponseModel.HelperFailureObject;
                // UNAUTHENTICATED, DECLINED, FAILED and DECLINE are all passed on with their
                // status, compared without regard to case; any other status shows the generic
                // error popup.
                if (string.Compare(ResponseErrorObject.RequestStatus, AppStrings.RequestStatusUNAUTHENTICATED, true) == 0)
                {
                    HandleRequestStatusUNAUTHENTICATED(ResponseErrorObject.RequestStatus);
                }
                else if (string.Compare(ResponseErrorObject.RequestStatus, AppStrings.RequestStatusDECLINED, true) == 0)
                {
                    HandleRequestStatusUNAUTHENTICATED(ResponseErrorObject.RequestStatus);
                }
                else if (string.Compare(ResponseErrorObject.RequestStatus, AppStrings.RequestStatusFAILED, true) == 0)
                {
                    HandleRequestStatusUNAUTHENTICATED(ResponseErrorObject.RequestStatus);
                }
                else if (string.Compare(ResponseErrorObject.RequestStatus, AppStrings.RequestStatusDECLINE, true) == 0)
                {
                    HandleRequestStatusUNAUTHENTICATED(ResponseErrorObject.RequestStatus);
                }
                else
                {
                    ServiceNotAvailableAlert();
                }
            }
            else if (serviceHelperAPIResponseModel.HelperResponseState == ServiceResponseState.None)
            {
                StopIsProgress();
                ServiceNotAvailableAlert();
            }
        }

        private async void ScheduleNotification(int delay, string transactionId, string parentTransactionId)
        {
            // For an extension, the reminder of the parent session is cancelled first so that only
            // the new end time triggers one.
            if (!string.IsNullOrEmpty(parentTransactionId))
            {
                DependencyService.Get<INotificationService>().CancelNotification(parentTransactionId);
            }
            // The caller's minute count is passed as the delay, with the new transaction id
            // identifying the notification.
            DependencyService.Get<INotificationService>().SendNotification(transactionId, AppStrings.ParkingDetalsPage, AppStrings.ParkingExpiringTitle, AppStrings.ParkingExpiringContent, true, AppStrings.ActiveType, delay);
        }

        private async void HandleRequestStatusUNAUTHENTICATED(string requestStatus)
        {
            StopIsProgress();
            // DECLINED clears the selected tariff and asks for a new choice. The popup's button
            // leads to HandleTariffUpdate, which, with no tariff, only closes the popup and keeps
            // swipe to pay disabled.
            if (string.Compare(requestStatus, AppStrings.RequestStatusDECLINED, true) == 0)
            {
                SessionManager.Instance.SelectedTariff = null;
                await PopupHelper.ValidateAlertPopup(AppStrings.Choose_tariff_duration_before_paying, AppStrings.AttentionText, ParkDetailCommand, AppStrings.OKText, null, null, AppStrings.Rt_Add_New_Card_Add_New_Card_Button, null, null, "loglb");
            }
            else if (string.Compare(requestStatus, AppStrings.RequestStatusFAILED, true) == 0)
            {
                // After a failed payment, the popup's button sends Rt_Login, which closes it and
                // opens the login page.
                await PopupHelper.ValidateAlertPopup(AppStrings.Payment_Failed_Please_Try_Again, AppStrings.ISSUE, ParkDetailCommand, AppStrings.OKText, null, null, AppStrings.Rt_Login, null, null, "loglb");
            }
            else if (string.Compare(requestStatus, AppStrings.RequestStatusDECLINE, true) == 0)
            {
                await PopupHelper.ValidateAlertPopup(AppStrings.Card_Decline_Error_Message, AppStrings.ISSUE, ParkDetailCommand, AppStrings.OKText, null, null, AppStrings.Rt_Decline, null, null, "loglb");
            }
            else
            {
                // UNAUTHENTICATED matches none of the branches above, so it ends here with the
                // generic error popup.
                ServiceNotAvailableAlert();
            }
        }

        //this is the method to give error alert
        private async void ServiceNotAvailableAlert()
        {
            // Its button sends Rt_Cancel, which only closes the popup.
            await PopupHelper.ValidateAlertPopup(AppStrings.Something_Went_Wrong_Please_Try_Again, AppStrings.ISSUE, ParkDetailCommand, AppStrings.OKText, null, null, AppStrings.Rt_Cancel, null, null, "loglb");
        }

        /// <summary>
        /// Method used to clear local db promotions table and get new list of promotions
        /// </summary>
        /// <returns></returns>
        private async Task<bool> GetPromotions()
        {
            // A null response means the saver list could not be loaded; the cached promotions are
            // then left as they were, and the session-expired popup is shown.
            var getUserSaverIDs = await ServiceHelper.GetSaverIDService(SessionManager.Instance.CustomerDetail.CustomerId);
            if (getUserSaverIDs != null)
            {
                // The cache is cleared only after a response arrives, so the list is rebuilt from
                // scratch with no duplicates from an earlier load.
                ClearPromotionsCache();
                foreach (var saverID in getUserSaverIDs.Data)
                {
                    // Only savers with Status 1 become promotions. Each one takes its end date
                    // from the first promotion of its first car park, so both lists must contain
                    // an entry.
                    if (saverID.Status == 1)
                    {
                        SessionManager.Instance.CustomerDetail.Promotions.Add(new CustomerPromotion
                        {
                            SaverReferenceId = saverID.Id,
                            VoucherCode = saverID.SaverId,
                            PromotionName = saverID.Name,
                            SaverCalculatedCustomerEntitlementEndDate = saverID.Carparks[0].Promotions[0].SaverCalculatedCustomerEntitlementEndDate
                        });

                    }
                }
            }
            else
            {
                PopupHelper.ServiceNotAvailableAlert(AppStrings.Session_Expired_Please_Try_Again_Later, BaseViewModelCommand);
            }

            return true;
        }

        /// <summary>
        /// Get Tariff
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        private async Task GetTariffQuote(DateTime start, DateTime end)
        {
            if (SelectedCarPark != null)
            {
                // Without an explicit saver list, every cached promotion's reference id is sent,
                // so promotions must be loaded first.
                var saverIds = new List<string>();

                if (SessionManager.Instance.CustomerDetail.Promotions != null)
                {
                    foreach (var promotion in SessionManager.Instance.CustomerDetail.Promotions)
                    {
                        saverIds.Add(promotion.SaverReferenceId.ToString());
                    }
                }

                var tariffModel = await GetTariffQuote(SelectedCarPark.CarParkCode, start, end, AppStrings.AppName, SessionManager.Instance.CustomerDetail.CustomerId, saverIds);

                // Only PDQuoteID changes here; the tariff hours and rate stay as they were.
                if (tariffModel != null && tariffModel.rates != null && tariffModel.rates.Any())
                {
                    PDQuoteID = tariffModel;
                }
            }
        }

        /// <summary>
        /// Get Tariff with the given savers and set the selected duration and rate
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="savers"></param>
        /// <returns></returns>
        private async Task GetTariffQuote(DateTime start, DateTime end, List<string> savers)
        {
            if (SelectedCarPark != null)
            {
                // Unlike the other overload, this one also updates the duration and the price
                // shown from the first rate.
                var tariffModel = await GetTariffQuote(SelectedCarPark.CarParkCode, start, end, AppStrings.AppName, SessionManager.Instance.CustomerDetail.CustomerId, savers);

                if (tariffModel != null && tariffModel.rates != null && tariffModel.rates.Any())
                {
                    PDQuoteID = tariffModel;

                    // The quoted duration in minutes is stored in SelectedTariffHours; a value of
                    // 0 later marks the tariff as not set.
                    var existingHour = ConvertDateTimeToMinutes(tariffModel.rates[0].duration.days, tariffModel.rates[0].duration.hours, tariffModel.rates[0].duration.minutes);

                    SelectedTariffHours = existingHour;
                    // Shows the discounted amount when a saver applies to the first rate,
                    // otherwise the plain amount.
                    SelectedTariffRate = tariffModel.rates[0].saverApplied ? tariffModel.rates[0].discountedAmount : tariffModel.rates[0].amount;
                }
            }
        }

        private async Task GetDefaultTariffQuote(bool ExtendedSession = false)
        {
            // SetUsersDefaultCard calls this only when SelectedTariff is set, so from that call
            // only this first branch runs. The other two branches quote one hour from the
            // extension start or from startParkingDateTime.
            if (SessionManager.Instance.SelectedTariff != null)
            {
                SelectedTariff = SessionManager.Instance.SelectedTariff;

                List<string> saverIds = new List<string>();
                if (SelectedTariff != null && SelectedTariff.PromotionsApplied != null)
                {
                    // Every applied promotion's saver reference id is sent with the quote request.
                    foreach (var promotion in SelectedTariff.PromotionsApplied)
                    {
                        saverIds.Add(promotion.SaverReferenceId);
                    }
                }

                // Both branches request the same interval, the selected tariff's start and end
                // converted to UTC.
                if (SessionManager.Instance.ExtendSession)
                {
                    await GetTariffQuote((Convert.ToDateTime(SessionManager.Instance.SelectedTariff.StartTime)).ToUniversalTime(), (Convert.ToDateTime(SessionManager.Instance.SelectedTariff.EndTime)).ToUniversalTime(), saverIds);
                }
                else
                {
                    await GetTariffQuote((Convert.ToDateTime((SessionManager.Instance.SelectedTariff.StartTime))).ToUniversalTime(), (Convert.ToDateTime((SessionManager.Instance.SelectedTariff.EndTime))).ToUniversalTime(), saverIds);
                }
            }
            else if (ExtendedSession)
            {
                await GetTariffQuote(Convert.ToDateTime(SessionManager.Instance.ExtensionStartTime).ToUniversalTime(), Convert.ToDateTime(SessionManager.Instance.ExtensionStartTime.AddHours(1)).ToUniversalTime());
            }
            else
            {
                await GetTariffQuote(Convert.ToDateTime(startParkingDateTime).ToUniversalTime(), Convert.ToDateTime(startParkingDateTime.AddHours(1).ToUniversalTime()));
            }

            // The saver label shows the voucher code of the first promotion on the first rate, or
            // an empty string when none is applied.
            var firstRate = PDQuoteID?.rates?.FirstOrDefault();
            SelectedSaverLabelText = firstRate?.promotionsApplied != null ? firstRate.promotionsApplied.FirstOrDefault()?.VoucherCode : string.Empty;

            // Completes without awaiting anything, so the button state is updated before
            // IsTariffSet changes.
            ValidateSwipeToPay();

            // IsTariffSet depends only on the minute count from the last quote that had rates.
            if (SelectedTariffHours == 0)
            {
                IsTariffSet = false;
            }
            else
            {
                IsTariffSet = true;
            }
        }

        /// <summary>
        /// This method is used for clear user input data once user logged in
        /// </summary>
        void ClearUserData()
        {
            SelectedCarPark = null;
        }

        private async Task<bool> ShowRegisterSuccessAlert()
        {
            // The popup text includes the account's first name; its button sends
            // RATE_UPDATE_COMMND back to this view model.
            string firstName = SessionManager.Instance.CustomerDetail.MppAccountInfo.FirstName;
            string content = $"Thank you for signing up {firstName}, you’re all set to enjoy a park and pay experience!";
            PopupHelper.ResisterSuccessAlert("", AppStrings.AttentionText, ParkDetailCommand, AppStrings.RATE_UPDATE_COMMND, content, true, "rsc");
            return true;
        }

        private async void HandleRegisterSuccessGotIt()
        {
            // Closing the popup and navigating are posted to the main thread, because this can run
            // after awaited work on another thread.
            Device.BeginInvokeOnMainThread(CloseAlertAndNavigateToMainPage);
        }

        private void CloseAlertAndNavigateToMainPage()
        {
            PopupHelper.CloseRegisterSuccessAlert();
            // Navigates to the route in AppStrings.NBParkingDetailsPage with the current
            // parameters.
            NavigationService.NavigateAsync(new Uri(AppStrings.NBParkingDetailsPage, System.UriKind.Relative), NavigationPageParameters);
        }

        private async void ShowGuestRegisterAlert()
        {
            // Offers guests registration: the first button sends GO_BACK, which leads to sign-up,
            // and the second sends PARKING_CANCEL_COMMND, which defers it.
            await PopupHelper.ValidateAlertPopup(AppStrings.Are_you_sure_you_want_to_cancel_the_parking_session, AppStrings.Guest_Register_Title, ParkDetailCommand, AppStrings.REGISTER, AppStrings.VALIDATE_LOGIN, null, AppStrings.GO_BACK, AppStrings.PARKING_CANCEL_COMMND, null, AppStrings.GuestRegisterAlertId);
        }

        async Task<bool> StartIsProgress()
        {
            IsProgress = true;
            // Opens an animated progress popup tagged with ProgressAlertId and colored with the
            // app's primary color resource; StopIsProgress later closes it.
            await PopupHelper.ValidateAlertPopup(AppStrings.Payment_In_Progress, AppStrings.AttentionText, ParkDetailCommand, AppStrings.ProgressAlertId, null, null, null, null, null, AppStrings.ProgressAlertId, (Color)Application.Current.Resources[AppStrings.PrimaryColor], null, null, null, true, AppStrings.PaymentProgressAnimation);
            return true;
        }

        /// <summary>
        /// No timer runs on this page, so there is nothing to stop.
        /// </summary>
        void StopTimer()
        {
        }

        async Task<bool> StopIsProgress()
        {
            IsProgress = false;
            // Closes whichever validator popup is open, which during payment is the progress
            // popup.
            await CloseValidatorAlert();
            return true;
        }

        async Task<bool> isValidData()
        {
            // Checks run in this order: email present, email format, vehicle, card, tariff. The
            // first failure shows its popup and returns false, so only one problem is reported per
            // swipe.
            if (string.IsNullOrEmpty(Email))
            {
                await PopupHelper.ValidateAlertPopup(AppStrings.Enter_Email, AppStrings.ISSUE, ParkDetailCommand, AppStrings.OKText, null, null, AppStrings.Rt_vcm, null, null, "loglb");
                return false;
            }
            if (!Email.isValidEmail())
            {
                await PopupHelper.ValidateAlertPopup(AppStrings.Invalid_Email, AppStrings.ISSUE, ParkDetailCommand, AppStrings.OKText, null, null, AppStrings.Rt_vcm, null, null, "loglb");
                return false;
            }
            if (string.IsNullOrEmpty(SelectedVehicleNumber))
            {
                await PopupHelper.ValidateAlertPopup(AppStrings.Please_Enter_Vehicle_Number, AppStrings.ISSUE, ParkDetailCommand, AppStrings.OKText, null, null, AppStrings.Rt_vcm, null, null, "loglb");
                return false;
            }
            if (string.IsNullOrEmpty(SelectedCardNumber))
            {
                await PopupHelper.ValidateAlertPopup(AppStrings.Please_Add_Card, AppStrings.ISSUE, ParkDetailCommand, AppStrings.OKText, null, null, AppStrings.Rt_vcm, null, null, "loglb");
                return false;
            }
            if (SessionManager.Instance.SelectedTariff == null)
            {
                // With no tariff, swipe to pay is turned off, and the popup's button leads to
                // HandleTariffUpdate.
                IsEnableSwipeToPay = false;
                await PopupHelper.ValidateAlertPopup(AppStrings.Choose_tariff_duration_before_paying, AppStrings.AttentionText, ParkDetailCommand, AppStrings.OKText, null, null, AppStrings.Rt_Add_New_Card_Add_New_Card_Button, null, null, "loglb");
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
