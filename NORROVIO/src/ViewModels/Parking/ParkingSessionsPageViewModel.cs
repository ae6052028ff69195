/*
 * Backs the parking sessions page. On navigation it loads the user's barrier sessions from the
 * service and caches them in the local ParkingSessionTable. It then filters the unfiltered list
 * into one of two tab lists, which the page binds to through ParkingSessionList.
 * ParseParkingSession has to run over every loaded item before a tab is built, because it fills
 * SessionEndDateTime, ExpiresIn and FailedPaymentAlerts, which the filters and the countdown read.
 * Tapping a row routes by status and transaction type to a page or an alert, first writing
 * vehicle, car park and extension data into the SessionManager and ParkMapListManager singletons.
 * A one-minute timer, recreated each time ExpiredParkingSessionView runs, recomputes each row's
 * time left on the UI thread, and popup buttons return through ParkSessionCommand as strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Prism.Navigation;
using NORROVIO.Models;
using NORROVIO.Utilities;
using NORROVIO.Helper;
using System.Timers;

namespace NORROVIO.ViewModels.Parking
{
    public class ParkingSessionsPageViewModel : BaseViewModel
    {
        #region Declaration
        /// <summary>
        /// Unfiltered sessions from the latest service or cache load. Both tab views filter this
        /// list, so it must be replaced and passed through ParseParkingSession before either view
        /// is built.
        /// </summary>
        List<BarrierSessionModel> ParkingSessionFullList = new List<BarrierSessionModel>();

        /// <summary>
        /// SetParkingSessionTimer reads this backing field directly rather than the property.
        /// </summary>
        ObservalCollectionExtension<BarrierSessionModel> parkingSessionList;
        /// <summary>
        /// Current user Parking Session list
        /// </summary>
        public ObservalCollectionExtension<BarrierSessionModel> ParkingSessionList
        {
            get => parkingSessionList;
            set
            {
                parkingSessionList = value;
                RaisePropertyChanged(nameof(ParkingSessionList));
            }
        }
        /// <summary>
        /// Set only by ExpiredParkingSessionView, so it counts the authorised, successful and
        /// recent successful rows, not the failed rows that ActiveParkingSessionView lists.
        /// </summary>
        int activeParkingSessionCount;
        /// <summary>
        /// Active parking session count
        /// </summary>
        public int ActiveParkingSessionCount
        {
            get => activeParkingSessionCount;
            set
            {
                activeParkingSessionCount = value;
                RaisePropertyChanged(nameof(ActiveParkingSessionCount));
            }
        }
        /// <summary>
        /// The two tab views swap the same two resource colours, so only one tab at a time carries
        /// ActiveParkingSessionBackgroundColor.
        /// </summary>
        Color activeTabColor;
        /// <summary>
        /// Active parking session tab color
        /// </summary>
        public Color ActiveTabColor
        {
            get => activeTabColor;
            set
            {
                activeTabColor = value;
                RaisePropertyChanged(nameof(ActiveTabColor));
            }
        }
        Color expiredTabColor;
        /// <summary>
        /// Expired parking session tab color
        /// </summary>
        public Color ExpiredTabColor
        {
            get => expiredTabColor;
            set
            {
                expiredTabColor = value;
                RaisePropertyChanged(nameof(ExpiredTabColor));
            }
        }

        /// <summary>
        /// Holds the new parking session text when the current tab has rows and the OK title when
        /// it is empty; ShowNewParkingSessionAlert also passes it to the popup as button text.
        /// </summary>
        private string sessionDetailButton;

        public string SessionDetailButton
        {
            get => sessionDetailButton;
            set
            {
                sessionDetailButton = value;
                RaisePropertyChanged(nameof(SessionDetailButton));
            }
        }
        /// <summary>
        /// True when the tab list just built is empty; it is set together with
        /// NoParkingSessionMessage.
        /// </summary>
        private bool isShowNoSessionDetail;
        public bool IsShowNoSessionDetail
        {
            get => isShowNoSessionDetail;
            set
            {
                isShowNoSessionDetail = value;
                RaisePropertyChanged(nameof(IsShowNoSessionDetail));
            }
        }

        string noParkingSessionMessage;
        /// <summary>
        /// No parking session message to display
        /// </summary>
        public string NoParkingSessionMessage
        {
            get => noParkingSessionMessage;
            set
            {
                noParkingSessionMessage = value;
                RaisePropertyChanged(nameof(NoParkingSessionMessage));
            }
        }

        /// <summary>
        /// Set to the row whose favourite button was tapped.
        /// </summary>
        BarrierSessionModel SelectedSessionItem { get; set; }

        // Command
        public Command ParkSessionCommand { get; set; }
        public Command SessionDetailCommand { get; set; }
        public Command FavouriteCommand { get; set; }
        public Command SessionListButtonCommand { get; set; }

        /// <summary>
        /// Recreated by SetParkingSessionTimer; CalculateParkingSessionTime stops it once every
        /// listed row reads as expired.
        /// </summary>
        System.Timers.Timer minuteTimer;

        /// <summary>
        /// Load time truncated to the whole minute, set only in OnNavigatedTo. Each countdown adds
        /// a row's ExpiresIn to this value, so a reload from the cache keeps measuring from the
        /// last service load.
        /// </summary>
        private DateTime lastLoadedTime;

        #endregion

        #region Constructor
        /// <summary>
        /// ParkSessionCommand and the two row commands are generic, so the bound command parameter
        /// arrives already typed; SessionDetailCommand takes an object and casts it itself.
        /// </summary>
        public ParkingSessionsPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            ParkSessionCommand = new Command<string>(HandleParkSessionButtonTapped);
            SessionDetailCommand = new Command(SessionDetailCommandTapped);
            FavouriteCommand = new Command<BarrierSessionModel>(HandleFavoriteButtonTapped);
            SessionListButtonCommand = new Command<BarrierSessionModel>(OnSessionListButtonCommandTapped);
        }

        /// <summary>
        /// Routes a row tap. A null row, or a status and type pair that no branch below matches,
        /// does nothing.
        /// </summary>
        private void OnSessionListButtonCommandTapped(BarrierSessionModel parkingSessionItem)
        {
            if (!App.IsAppOffline)
            {
                if (parkingSessionItem != null)
                {
                    // These checks ignore case, while the tab filters compare statuses exactly.
                    if (string.Compare(parkingSessionItem.Status, ConstantValues.ParkingSessionAuthorised, true) == 0
                        || string.Compare(parkingSessionItem.Status, ConstantValues.ParkingSessionSuccessFul, true) == 0)
                    {
                        // Parking sessions reuse the current NavigationPageParameters. ANPR types
                        // either extend the session or show the alert, depending on the row's
                        // CanExtend.
                        if (string.Compare(parkingSessionItem.TransactionType, ConstantValues.Parking, true) == 0)
                        {
                            // Take user directly to My Parking Session
                            NavigationService.NavigateAsync(new Uri(ConstantValues.MyParkingSessionPage, UriKind.Relative), NavigationPageParameters);
                        }
                        else if (string.Compare(parkingSessionItem.TransactionType, ConstantValues.ANPR, true) == 0
                              || string.Compare(parkingSessionItem.TransactionType, ConstantValues.ANPR_AND_PAYMENT, true) == 0)
                        {
                            // If session can be extended take user to extend session screen, else show the new parking session alert
                            if (parkingSessionItem.CanExtend)
                            {
                                UserToExtendSession(ConstantValues.ExtendLabelText, parkingSessionItem);
                            }
                            else
                            {
                                ShowNewParkingSessionAlert();
                            }
                        }
                    }
                    else if ((string.Compare(parkingSessionItem.Status, ConstantValues.ParkingSessionFailed, true) == 0
                    || string.Compare(parkingSessionItem.Status, ConstantValues.ParkingSessionFailedContinued, true) == 0))
                    {
                        // For failed sessions only ANPR rows react. ParkSessionLabel is not the
                        // extend label, so UserToExtendSession prepares a fresh session rather
                        // than an extension.
                        if (string.Compare(parkingSessionItem.TransactionType, ConstantValues.ANPR, true) == 0)
                        {
                            if (!App.IsGuestUser)
                            {
                                UserToExtendSession(ConstantValues.ParkSessionLabel, parkingSessionItem);
                            }
                            else
                            {
                                ShowInValidGuestMenuAlert();
                            }
                        }
                    }
                }
            }
            else OfflineMenuAlert(LanguageExtension.AlertPopupMsg);
        }

        /// <summary>
        /// Shows the new parking session alert.
        /// </summary>
        async void ShowNewParkingSessionAlert()
        {
            // ParkSessionCommand is handed to the popup, and HandleParkSessionButtonTapped has a
            // branch for ManageVechiclePageOkButtonTitle, which is also passed here. Nothing runs
            // after the await, so ConfigureAwait(false) leaves no work to resume off the UI
            // thread.
            await PopupHelper.ValidateAlertPopup("", "", ParkSessionCommand, SessionDetailButton
                , null, null, ConstantValues.ManageVechiclePageOkButtonTitle, null, null,
                ConstantValues.EmptyString, null, null, null, null, false, ConstantValues.MyParkingSessionsResourceKey).ConfigureAwait(false);
        }
        /// <summary>
        /// Prepares shared session state and opens the extend route. Extend mode applies when
        /// serviceAction equals ExtendLabelText, ignoring case; any other value sets up a new
        /// session for the same vehicle and car park.
        /// </summary>
        void UserToExtendSession(string serviceAction = null, BarrierSessionModel selectedItem = null)
        {
            if (!App.IsAppOffline)
            {
                // Replaces any earlier parameters so the target page sees only the
                // MyParkingSessionPageKey entry.
                NavigationPageParameters = new NavigationParameters();
                NavigationPageParameters.Add(ConstantValues.NavigatePageKey, ConstantValues.MyParkingSessionPageKey);

                // The singletons are written before NavigateAsync so the target page can read them
                // while it loads.
                SessionManager.Instance.SelectedVehicle = new CustomerVehicle { VRM = selectedItem.VRN };
                ParkMapListManager.Instance.SelectedCarPark = selectedItem.CarPark;
                // Outside extend mode the parent transaction and session ids are blanked, so no
                // earlier extension leaks into a new session.
                SessionManager.Instance.ParentTransactionId = string.Compare(serviceAction, ConstantValues.ExtendLabelText, true) == 0 ? selectedItem.TransactionId : string.Empty;
                SessionManager.Instance.ParkingSessionId = string.Compare(serviceAction, ConstantValues.ExtendLabelText, true) == 0 ? selectedItem.ParkingSessionId : string.Empty;
                SessionManager.Instance.CanExtend = string.Compare(serviceAction, ConstantValues.ExtendLabelText, true) == 0 ? selectedItem.CanExtend : false;
                SessionManager.Instance.ExtendSession = string.Compare(serviceAction, ConstantValues.ExtendLabelText, true) == 0 ? true : false;
                // In extend mode the extension starts at the previous end time converted to UTC,
                // and DateTime.Parse throws if that text cannot be parsed. A new session starts at
                // the current UTC time.
                SessionManager.Instance.ExtensionStartTime = string.Compare(serviceAction, ConstantValues.ExtendLabelText, true) == 0 ? DateTime.Parse(selectedItem.TransactionEndDateTime).ToUniversalTime() : DateTime.UtcNow;
                SessionManager.Instance.ExtendPageInitialLoad = string.Compare(serviceAction, ConstantValues.ExtendLabelText, true) == 0 ? true : false;
                // The tariff is cleared only for an extension; a new session keeps any previously
                // selected tariff.
                if (string.Compare(serviceAction, ConstantValues.ExtendLabelText, true) == 0) SessionManager.Instance.SelectedTariff = null;
                NavigationService.NavigateAsync(ConstantValues.UserRoutExtendPage, NavigationPageParameters);
            }
            else OfflineMenuAlert(LanguageExtension.AlertPopupMsg);
        }
        /// <summary>
        /// Handles the favorite button tapped.
        /// </summary>
        /// <param name="selectedItem">Selected item.</param>
        async void HandleFavoriteButtonTapped(BarrierSessionModel selectedItem)
        {
            // A null row is ignored.
            if (selectedItem != null)
            {
                SelectedSessionItem = selectedItem;
                // Waits for the favourite update on the car park, then stores the returned state
                // on the tapped row.
                bool isFavourite = await UpdateFavorite(selectedItem.IsFavourite, selectedItem.CarPark);
                selectedItem.IsFavourite = isFavourite;
                // Update favorite button state
                UpdateParkingSessionFavorite();
            }
        }

        /// <summary>
        /// Recomputes every row's star from SessionManager.Favorites by CarParkCode. Example: two
        /// sessions at the same car park both change when either one is starred.
        /// </summary>
        void UpdateParkingSessionFavorite()
        {
            foreach (var parkingSession in ParkingSessionList)
            {
                if (SessionManager.Instance.Favorites.Any(p => p.CarParkCode == parkingSession.CarParkCode))
                {
                    parkingSession.IsFavourite = true;
                }
                else
                {
                    parkingSession.IsFavourite = false;
                }
            }
        }

        /// <summary>
        /// Toggle the star state of the parking session
        /// </summary>
        /// <param name="selectedParkingSession"></param>
        void UpdateParkingSessionStarUnstar(BarrierSessionModel selectedParkingSession)
        {
            // Flips only the first row with the same TransactionId, then reports that row so the
            // bound item refreshes.
            foreach (BarrierSessionModel parkingSessionItem in ParkingSessionList)
            {
                if (parkingSessionItem.TransactionId == selectedParkingSession.TransactionId)
                {
                    parkingSessionItem.IsFavourite = !parkingSessionItem.IsFavourite;
                    ParkingSessionList.ReportItemChange(parkingSessionItem);
                    break;
                }
            }
        }

        /// <summary>
        /// Show More Less Session Detail only for current selected row, rest rememin unchanged.
        /// </summary>
        /// <param name="param">Parameter.</param>
        void SessionDetailCommandTapped(object param)
        {
            // The command parameter must be a BarrierSessionModel, or the cast throws.
            BarrierSessionModel selectedItem = (BarrierSessionModel)param;
            foreach (BarrierSessionModel parkingSessionItem in ParkingSessionList)
            {
                // Rows are matched by TransactionId, and only the first match is toggled, so other
                // rows keep their expanded or collapsed state.
                if (parkingSessionItem.TransactionId == selectedItem.TransactionId)
                {
                    parkingSessionItem.IsShowSessionDetail = !parkingSessionItem.IsShowSessionDetail;
                    if (parkingSessionItem.IsShowSessionDetail) parkingSessionItem.ToggleSessionDetailText = LanguageExtension.ParkingSessionsHideDetailBtnText;
                    else parkingSessionItem.ToggleSessionDetailText = LanguageExtension.ParkingSessionDetailBtnText;
                    // The item change is reported explicitly so the list redraws that row.
                    ParkingSessionList.ReportItemChange(parkingSessionItem);
                    break;
                }
            }
        }

        /// <summary>
        /// Loads from the service, prepares each row, shows the failed payment alert at most once
        /// per flag, caches the list and opens the default tab.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // Fetch from service and update ParkingSessionList
            ParkingSessionFullList = await GetParkingSessions(ParkSessionCommand, true);
            // Truncating to the minute keeps countdowns in step with the minute timer, which also
            // truncates the current time.
            lastLoadedTime = RefreshDateTime(DateTime.Now);
            // ParseParkingSession always returns true, so All runs it on every item rather than
            // stopping early.
            ParkingSessionFullList.All(ParseParkingSession);

            // The flag is reset after the alert so a later visit does not show it again unless it
            // is set once more.
            if (SessionManager.Instance.ShowFailedPayments)
            {
                ActionNowAlert();
                SessionManager.Instance.ShowFailedPayments = false;
            }

            // The returned task is not awaited, so the cache write continues while the tab is
            // built.
            InsertAllParkingSesssionInDB(ParkingSessionFullList);

            // Every load ends on the tab with authorised, successful and recent sessions.
            ExpiredParkingSessionView();
        }

        /// <summary>
        /// Maps FailedContinuedPayment to FailedPayment and returns any other value unchanged.
        /// </summary>
        private string CheckStatus(string status)
        {
            if (status == ConstantValues.FailedContinuedPayment)
            {
                return ConstantValues.FailedPayment;
            }
            return status;
        }

        /// <summary>
        /// To Insert the parking session in DB
        /// </summary>
        /// <param name="parkingSession">Parking Session</param>
        async Task InsertAllParkingSesssionInDB(List<BarrierSessionModel> parkingSession)
        {
            // An empty list leaves the existing cache untouched.
            if (parkingSession.Count > 0)
            {
                var parkingSessions = await NORROVIO.DB.ParkingSessionTable.Instance.GetParkingSessions();
                if (parkingSessions?.Count > 0)
                {
                    // Existing rows are deleted before the insert, so the cache holds only the
                    // latest load.
                    var flag = await NORROVIO.DB.ParkingSessionTable.Instance.DeleteAll();
                }
                // The IsFavourite assignment also writes the computed favourite state back onto
                // the in-memory row. CanExtend comes from the car park and is false when the row
                // has none.
                var parkSession = parkingSession.Select(b => new ParkingSessionModel()
                {
                    Amount = b.Amount,
                    CarParkCode = b.CarParkCode,
                    CarParkName = b.CarParkName,
                    Description = b.Description,
                    IsFavourite = (b.IsFavourite = SessionManager.Instance.Favorites.Any(f => f.CarParkCode == b.CarParkCode)),
                    IsShowSessionDetail = b.IsShowSessionDetail,
                    Postcode = b.Postcode,
                    Status = b.Status,
                    ToggleSessionDetailText = b.ToggleSessionDetailText,
                    TransactionDateTime = b.TransactionDateTime,
                    TransactionEndDateTime = b.TransactionEndDateTime,
                    TransactionId = b.TransactionId,
                    ParkingSessionId = b.ParkingSessionId,
                    CanExtend = b.CarPark != null ? b.CarPark.CanExtend : false,
                    TransactionType = b.TransactionType,
                    TimeLeft = b.TimeLeft,
                    ExpiresIn = b.TimeLeft,
                    VRN = b.VRN
                }).ToList();

                await NORROVIO.DB.ParkingSessionTable.Instance.InsertAllParkingSession(parkSession);
            }
        }

        /// <summary>
        /// Parks the session button Action call event.
        /// </summary>
        /// <param name="param">Parameter.</param>
        void HandleParkSessionButtonTapped(string param)
        {
            // Dispatches popup and tab buttons by exact string match; an unmatched value is
            // ignored.
            if (param == ConstantValues.ManageVechiclePageOkButtonTitle)
            {
                CloseValidatorAlert();
                NavigateBackToMainPage(LanguageExtension.AlertPopupMsg);
            }
            else if (param == ConstantValues.AlertRetryCommand)
            {
                CloseValidatorAlert();
                LoadParkingSessionsFromDB();
            }
            else if (param == ConstantValues.ExpiredTab)
            {
                ExpiredParkingSessionView();
            }
            else if (param == ConstantValues.ActiveTab)
            {
                ActiveParkingSessionView();
            }
            else if (param == ConstantValues.AlertOkCommand)
            {
                HandleAlertOkTapped();
            }
            else if (param == ConstantValues.AlertCancelCommand)
            {
                HandleAlertCancelTapped();
            }
            else if (param == ConstantValues.ActionNowCommand)
            {
                ActionNowAlert();
            }
        }

        /// <summary>
        /// Cancel, OK and retry all close the alert and reload from the local cache.
        /// </summary>
        void HandleAlertCancelTapped()
        {
            CloseValidatorAlert();
            LoadParkingSessionsFromDB();
        }

        void HandleAlertOkTapped()
        {
            CloseValidatorAlert();
            LoadParkingSessionsFromDB();
        }

        /// <summary>
        /// Load the parking sessions stored in DB
        /// </summary>
        async Task LoadParkingSessionsFromDB()
        {
            // Used after an alert to redraw from the local cache without calling the service.
            var parkingSessions = await NORROVIO.DB.ParkingSessionTable.Instance.GetParkingSessions();
            // A null or empty cache leaves the current list and tab as they are.
            if (parkingSessions != null && parkingSessions.Count > 0)
            {
                // The car park is not cached: it is taken from the car parks loaded on the map.
                ParkingSessionFullList = parkingSessions.Select(p => new BarrierSessionModel()
                {
                    Amount = p.Amount,
                    CarParkCode = p.CarParkCode,
                    CarParkName = p.CarParkName,
                    Description = p.Description,
                    IsFavourite = p.IsFavourite,
                    IsShowSessionDetail = p.IsShowSessionDetail,
                    Postcode = p.Postcode,
                    Status = p.Status,
                    ToggleSessionDetailText = p.ToggleSessionDetailText,
                    TransactionDateTime = p.TransactionDateTime,
                    TransactionEndDateTime = p.TransactionEndDateTime,
                    TransactionId = p.TransactionId,
                    ParkingSessionId = p.ParkingSessionId,
                    CanExtend = p.CanExtend,
                    CarPark = ParkMapListManager.Instance.ParkLocations?.FirstOrDefault(c => c.CarParkCode == p.CarParkCode),
                    TransactionType = p.TransactionType,
                    TimeLeft = p.TimeLeft,
                    ExpiresIn = p.TimeLeft,
                    VRN = p.VRN
                }).ToList();
                // Cached rows are parsed again to rebuild the derived fields. lastLoadedTime is
                // not reset here.
                ParkingSessionFullList.All(ParseParkingSession);
                ExpiredParkingSessionView();
            }
        }

        /// <summary>
        /// Failed parking session view
        /// </summary>
        void ActiveParkingSessionView()
        {
            // Guests get an alert, and the tab, colours and list stay unchanged.
            if (App.IsGuestUser)
            {
                ShowInValidGuestMenuAlert();
                return;
            }
            ExpiredTabColor = (Color)Application.Current.Resources["ParkingSessionTabColor"];
            ActiveTabColor = (Color)Application.Current.Resources["ActiveParkingSessionBackgroundColor"];
            // This view lists only rows whose status is failed or failed-continued.
            ParkingSessionList =
                new ObservalCollectionExtension<BarrierSessionModel>(ParkingSessionFullList.Where(p => p.Status == ConstantValues.ParkingSessionFailed
                                                                                                    || p.Status == ConstantValues.ParkingSessionFailedContinued));
            if (ParkingSessionList != null && ParkingSessionList.Count > 0)
            {
                IsShowNoSessionDetail = false;
                SessionDetailButton = LanguageExtension.NewParkingSessionBtnText;
            }
            else
            {
                IsShowNoSessionDetail = true;
                NoParkingSessionMessage = LanguageExtension.ActiveParkingSessionNotExist;
                SessionDetailButton = LanguageExtension.AlertMessageOkBtnTitle;
            }
            // Stars are refreshed for the new list before the change is raised.
            UpdateParkingSessionFavorite();
            RaisePropertyChanged(nameof(ParkingSessionList));
        }

        /// <summary>
        /// Current and recent parking sessions view
        /// </summary>
        void ExpiredParkingSessionView()
        {

            // These colours are the reverse of ActiveParkingSessionView, marking this tab as
            // selected.
            ExpiredTabColor = (Color)Application.Current.Resources["ActiveParkingSessionBackgroundColor"];
            ActiveTabColor = (Color)Application.Current.Resources["ParkingSessionTabColor"];

            // Shows authorised and successful rows, plus rows with status Success that ended
            // within the last 14 days. Example: a Success row that ended 20 days ago is dropped. A
            // row whose end time failed to parse holds DateTime.MinValue and is always dropped.
            ParkingSessionList = new ObservalCollectionExtension<BarrierSessionModel>(ParkingSessionFullList.Where(p => p.Status == ConstantValues.ParkingSessionAuthorised
                                                                                                || p.Status == ConstantValues.ParkingSessionSuccessFul
                                                                                                || (p.Status == ConstantValues.Success && p.SessionEndDateTime >= DateTime.UtcNow.AddDays(-14))));

            // When several rows share a ParkingSessionId, only the one with the latest exit time
            // stays extendable. Example: exits at 10:00, 11:00 and 12:00 leave only the 12:00 row
            // extendable. DateTime.Parse throws if an exit time cannot be parsed.
            foreach (var parkingsession in ParkingSessionList.GroupBy(x => x.ParkingSessionId).ToList().Where(x => x.Count() > 1))
            {
                var l = parkingsession.OrderByDescending(x => DateTime.Parse(x.FormatedExitDateTime)).ToList();

                for (int i = 1; i < l.Count; i++)
                {
                    l[i].IsExtendable = false;
                }
            }

            if (ParkingSessionList != null && ParkingSessionList.Count > 0)
            {
                // The count is the number of rows shown on this tab.
                ActiveParkingSessionCount = ParkingSessionList.Count;
                IsShowNoSessionDetail = false;
                SessionDetailButton = LanguageExtension.NewParkingSessionBtnText;
            }
            else
            {
                IsShowNoSessionDetail = true;
                ActiveParkingSessionCount = 0;
                NoParkingSessionMessage = LanguageExtension.ExpiredParkingSessionExist;
                SessionDetailButton = LanguageExtension.AlertMessageOkBtnTitle;
            }
            UpdateParkingSessionFavorite();
            RaisePropertyChanged(nameof(ParkingSessionList));

            // Each rebuild of this tab gets a fresh minute timer over the new rows.
            SetParkingSessionTimer();

        }

        void SetParkingSessionTimer()
        {

            // Only a running timer is stopped and disposed before the field is replaced.
            if (minuteTimer != null && minuteTimer.Enabled)
            {
                minuteTimer.Stop();
                minuteTimer.Dispose();
                minuteTimer = null;
            }
            minuteTimer = new System.Timers.Timer();
            // The interval is 60,000 ms, one tick per minute.
            minuteTimer.Interval = 1000 * 60;// 1000*60 = 1 minute
            minuteTimer.Elapsed += OnMinuteTimerElapsed;

            // The timer starts only when this tab has rows; otherwise it stays stopped.
            if (parkingSessionList.Any())
            {
                minuteTimer.Start();
            }
        }

        /// <summary>
        /// Raised on a System.Timers thread pool thread; the work is run on the UI thread.
        /// CalculateParkingSessionTime always returns true so All visits every item.
        /// </summary>
        void OnMinuteTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // The list is read when the queued work runs, so it uses whatever collection is bound
            // at that moment.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (ParkingSessionList != null && ParkingSessionList.Any())
                {
                    ParkingSessionList.All(CalculateParkingSessionTime);
                }
            });
        }

        private DateTime RefreshDateTime(DateTime dateTime)
        {

            // Drops seconds and smaller units. Example: 10:42:37.5 becomes 10:42:00.
            return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, 0);
        }

        public void HandleGoBackButton()
        {
            // Navigation back is not awaited before the RefreshHome message is sent, with
            // ParkingSessionsPageKey as the sender.
            NavigationService.GoBackAsync();
            MessagingCenter.Send<string>(ConstantValues.ParkingSessionsPageKey, ConstantValues.RefreshHome);
        }

        private bool ParseParkingSession(BarrierSessionModel parkingSession)
        {
            // ExpiresIn keeps the service value of TimeLeft, because the countdown later
            // overwrites TimeLeft with display text.
            parkingSession.ExpiresIn = parkingSession.TimeLeft;
            parkingSession.PaymentType = CheckStatus(parkingSession.PaymentType);
            // If parsing fails, endTime is DateTime.MinValue, so the 14-day checks exclude the
            // row.
            DateTime.TryParse(parkingSession.TransactionEndDateTime, out DateTime endTime);
            parkingSession.SessionEndDateTime = endTime;
            // True only for Success rows that ended within the last 14 days, the same window the
            // tab filter uses.
            parkingSession.FailedPaymentAlerts = parkingSession.Status == ConstantValues.Success && endTime >= DateTime.UtcNow.AddDays(-14);
            return true;
        }

        bool CalculateParkingSessionTime(BarrierSessionModel parkingSession)
        {

            // ExpiresIn is expected as hours and minutes split by a dot. Any other shape leaves
            // the row unchanged, and non-integer parts make Convert.ToInt32 throw.
            string[] exp = parkingSession.ExpiresIn.Split('.');

            if (exp.Length == 2)
            {
                DateTime now = RefreshDateTime(DateTime.Now);

                // Example: lastLoadedTime 10:00 and ExpiresIn "2.5" give an end of 12:05. At 10:42
                // the difference is 1:23, shown as "1 hrs 23".
                DateTime tmpDt = lastLoadedTime.Add(new TimeSpan(Convert.ToInt32(exp[0]), Convert.ToInt32(exp[1]), 0));

                int result1 = DateTime.Compare(tmpDt, now);
                if (result1 > 0)
                {
                    TimeSpan tsTime = tmpDt - now;

                    // Minutes are padded to two digits, so five minutes shows as "05".
                    string strM = tsTime.Minutes.ToString().Length < 2 ? "0" + tsTime.Minutes.ToString() : tsTime.Minutes.ToString();
                    // Only the Hours component is used, so any whole days in the difference are
                    // not shown.
                    parkingSession.TimeLeft = tsTime.Hours.ToString() + " hrs " + strM;
                }
                else
                {
                    // Once the end time is reached, the row shows the expired text and can no
                    // longer be extended.
                    parkingSession.TimeLeft = LanguageExtension.ParkingSessionSessionExpired;
                    parkingSession.IsExtendable = false;
                    // The shared timer is stopped only once every listed session shows as expired.
                    if (ParkingSessionList.All(p => p.TimeLeft == LanguageExtension.ParkingSessionSessionExpired)) minuteTimer.Stop();
                    ParkingSessionList.ReportItemChange(parkingSession);
                }

                // Raised on every two-part row so the bound FormatedTimeLeft text refreshes on
                // each tick.
                parkingSession.RaisePropertyChanged(nameof(parkingSession.FormatedTimeLeft));
            }
            // Always true, so All in OnMinuteTimerElapsed visits every row.
            return true;
        }
        #endregion
    }
}
