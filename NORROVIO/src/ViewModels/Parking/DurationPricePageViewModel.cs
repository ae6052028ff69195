/*
 * Backs a page that lists a car park's tariff rates, lets the user pick one, and returns to the
 * previous page once that choice is stored in SessionManager. The constructor loads the rates once
 * through LoadTariffs and starts a repeating timer; on each tick RefreshTariffs fetches again and
 * rebuilds TariffsList, until OnNavigatedFrom disposes the timer. Each rate goes through
 * ToDurationModel, which converts times to local time and picks the price to display. Selecting an
 * enabled item marks its border, stores it as the session tariff, may copy promotion fields onto
 * that tariff, and navigates back. Popups report saver discounts, failures and explanations, and
 * their buttons route back into DurationPriceView by string.
 */
using NORROVIO.Helper;
using NORROVIO.Models;
using NORROVIO.Utilities;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Constants = NORROVIO.Constants;
using Prism.Events;
using System.Timers;

namespace NORROVIO.ViewModels.Parking
{
    public class DurationPricePageViewModel : BaseViewModel
    {
        /// <summary>
        /// Created and started in the constructor; AutoReset keeps its default of true, so Elapsed
        /// fires on a thread-pool thread every interval until OnNavigatedFrom disposes it.
        /// </summary>
        private Timer RefreshTariffTimer;

        public DurationPricePageViewModel(INavigationService navigationService)
          : base(navigationService)
        {
            // Every popup button passes a constant string to this command, and DurationPriceView
            // dispatches on that string.
            DurationPriceCommand = new Command<string>(DurationPriceView);
            TariffDisabledCommand = new Command(TariffDisabled);
            HowCalculatedPopupCommand = new Command(HowCalculatedPopup);
            // LoadTariffs is async void, so the constructor returns before the rates arrive, and
            // the timer starts at once rather than after the first load.
            LoadTariffs();
            InitialiseRefreshTariffTimer();
        }

        private ObservalCollectionExtension<DurationModel> tariffsList;
        public ObservalCollectionExtension<DurationModel> TariffsList
        {
            get { return tariffsList; }
            set
            {
                tariffsList = value;
                RaisePropertyChanged(nameof(TariffsList));
            }
        }

        private DurationModel selectedTariffItem;
        public DurationModel SelectedTariffItem
        {
            get { return selectedTariffItem; }
            set
            {
                // A null or disabled item is stored as null, and the change is still raised, so a
                // binding sees the selection cleared.
                selectedTariffItem = value;

                if (selectedTariffItem != null && selectedTariffItem.TariffDisabled == false)
                {
                    selectedTariffItem = value;
                    // SetTariffFlag must run first because it stores the item as SessionManager's
                    // SelectedTariff, which RefreshTariffDetail reads and returns early on when
                    // null.
                    SetTariffFlag();
                    // RefreshTariffDetail contains no await, so it runs to completion here,
                    // synchronously, and its Task is discarded.
                    RefreshTariffDetail();
                }
                else
                    selectedTariffItem = null;

                RaisePropertyChanged(nameof(SelectedTariffItem));
            }
        }


        private bool showListView;
        public bool ShowListView
        {
            get { return showListView; }
            set
            {
                showListView = value;
                RaisePropertyChanged(nameof(ShowListView));
            }
        }

        public Command DurationPriceCommand { get; set; }
        public Command TariffDisabledCommand { get; }

        public Command HowCalculatedPopupCommand { get; }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
        }

        void DurationPriceView(string obj)
        {
            // Unknown strings match no case and do nothing. OK, CLOSE and BACK_BUTTON only close
            // the alert; SHOW_LIST also goes back when a tariff has been stored in the session.
            switch (obj)
            {
                case Constants.CarParkListConstants.BACK:
                    GoBackToPreviousPage();
                    break;

                case Constants.DurationPriceConstants.OK:
                    CloseValidatorAlert();
                    break;

                case Constants.DurationPriceConstants.SHOW_LIST:
                    CloseValidatorAlert();
                    OnTriggerValidationAlert();
                    break;

                case Constants.DurationPriceConstants.CLOSE:
                    CloseValidatorAlert();
                    break;

                case Constants.DurationPriceConstants.BACK_BUTTON:
                    CloseValidatorAlert();
                    break;
            }
        }

        /// <summary>
        /// Goes back only when SessionManager holds a selected tariff; with none, nothing happens
        /// and the page stays open.
        /// </summary>
        void OnTriggerValidationAlert()
        {
            if (SessionManager.Instance.SelectedTariff != null)
            {
                NavigationService.GoBackAsync();
            }
            
        }

        private void GoBackToPreviousPage()
        {
                NavigationService.GoBackAsync();
        }

        async void TariffDisabled()
        {
            // PopupIsBusy stops a second tap from stacking another popup while one is being
            // awaited; TriggerSaverPopup and RefreshTariffs do not check this flag.
            if (PopupIsBusy)
                return;

            PopupIsBusy = true;
            await PopupHelper.ValidateAlertPopup(Constants.DurationPriceConstants.BACKEND_NOT_REACHABLE, Constants.DurationPriceConstants.SORRY_MESSAGE, DurationPriceCommand, AppResource.TryAgain, null, null, Constants.DurationPriceConstants.BACK_BUTTON, null, null, AppResource.ClosingTime, null, (Color)Application.Current.Resources[Constants.NotificationColorResource], null, null, false, AppResource.Show_Only_Tariffs);
            PopupIsBusy = false;
            return;
        }

        async void HowCalculatedPopup()
        {
            if (PopupIsBusy)
                return;

            PopupIsBusy = true;
            await PopupHelper.ValidateAlertPopup(Constants.DurationPriceConstants.HOW_IS_IT_CALCULATED, Constants.DurationPriceConstants.STAY_LONGER_SAVE_MORE, DurationPriceCommand, AppResource.TryAgain, null, null, Constants.DurationPriceConstants.BACK_BUTTON, null, null, Constants.DurationPriceConstants.HOW_IS_IT_CALCULATED_DETAIL, null, (Color)Application.Current.Resources[Constants.NotificationColorResource], null, null, false, AppResource.Show_Only_Tariffs);
            PopupIsBusy = false;
        }

        async void LoadTariffs()
        {
            IsBusy = true;
            if (!SettingHelper.IsConnected())
            {
                PopupHelper.InternetConnectionAlert(Constants.DurationPriceConstants.NO_INTERNET_FOUND, BaseViewModelCommand);
                IsBusy = false;
                return;
            }

            TariffModel tariffDetails = await GetTariffs();
            // A null rates collection sends the user back, yet ShowListView is still set to true
            // afterwards.
            if (tariffDetails.rates != null)
            {
                // Select is deferred, so the collection constructor enumerates it once and Any
                // below enumerates it again, running ToDurationModel a second time for each rate;
                // only SaverApplied is read from those second copies.
                var tariff = tariffDetails.rates.Select(ToDurationModel);
                TariffsList = new ObservalCollectionExtension<DurationModel>(tariff);


                // A single rate with a saver applied is enough to show the saver popup, and it is
                // shown once.
                var saverApplied = tariff.Any(s => s.SaverApplied == true);
                if (saverApplied == true)
                {
                    TriggerSaverPopup();
                }

            }
            else
            {
                GoBackToPreviousPage();
            }
            // Not reached when offline, so the list stays hidden in that case.
            IsBusy = false;
            ShowListView = true;
        }

        /// <summary>
        /// A rate of the car park's tariff as the list shows it.
        /// </summary>
        private DurationModel ToDurationModel(Rate s)
        {
            // Duration is the whole number of minutes between date_from and date_to; for example
            // 10:00 to 12:30 gives 150, and SetTariffFlag compares items by this value.
            DurationModel item = (new DurationModel
            {
                Duration = DurationHours(s.date_from, s.date_to),
                Rate = s.amount,
                DisplayRate = DiscountedTariffIfSaverIsApplied(s.amount, s.discountedAmount, s.saverApplied),
                Hours = s.duration.hours,
                Minutes = s.duration.minutes,
                Days = s.duration.days,
                SaverApplied = s.saverApplied,
                TariffDisabled = s.tariffDisabled
            });
            // date_from and date_to are parsed and turned to local time before being
            // formatted with the hour_tariff pattern; an unparsable string throws out of
            // the async void method that lists the rates.
            DateTime resTime = DateTime.Parse(s.date_from);
            // A string without an offset parses with Unspecified kind, which ToLocalTime treats as
            // UTC; a string with an offset or Z already parses as local time and is left
            // unchanged.
            resTime = resTime.ToLocalTime();
            item.StartTime = resTime.ToString(AppResource.hour_tariff);
            resTime = DateTime.Parse(s.date_to);
            resTime = resTime.ToLocalTime();
            item.EndTime = resTime.ToString(AppResource.hour_tariff);
            item.PromotionsApplied = s.promotionsApplied;
            item.TotalDiscountAmount = s.totalDiscountAmount;
            item.DiscountedRate = s.discountedAmount;
            item.TariffRate = s.tariffRate;
            return item;
        }

        /// <summary>
        /// For example, an amount of 5.00 with a discounted amount of 4.00 gives 4.00 when the
        /// saver is applied, and 5.00 when it is not, whatever the discounted value is.
        /// </summary>
        private static decimal DiscountedTariffIfSaverIsApplied(decimal tariffAmount, decimal discountedAmount = 0.00M, bool saverIsApplied = false)
        {
            if (saverIsApplied == true)
            {
                return discountedAmount;
            }
            return tariffAmount;
        }

        static int DurationHours(string From, string To)
        {
            var from = Convert.ToDateTime(From).ToLocalTime();
            var to = Convert.ToDateTime(To).ToLocalTime();

            TimeSpan ts = to - from;
            // Convert.ToInt32 rounds fractional minutes to the nearest integer, with halves going
            // to the even number, so 90.5 minutes gives 90; a To earlier than From gives a
            // negative count.
            return Convert.ToInt32(ts.TotalMinutes);
        }

        /// <summary>
        /// Called from LoadTariffs without the PopupIsBusy guard; its button passes BACK_BUTTON,
        /// which only closes the alert.
        /// </summary>
        public async void TriggerSaverPopup()
        {
            await PopupHelper.ValidateAlertPopup(Constants.DurationPriceConstants.YAY, Constants.DurationPriceConstants.STAY_LONGER_SAVE_MORE, DurationPriceCommand,
                AppResource.tariff_i_understand, null, null, Constants.DurationPriceConstants.BACK_BUTTON, null, null, AppResource.SeeTheTariffsHere, null, (Color)Application.Current.Resources[Constants.NotificationColorResource], null, null, false, AppResource.Show_Only_Tariffs);
        }

        /// <summary>
        /// Called on every timer tick; ticks are not serialised, so a slow fetch can overlap the
        /// next one.
        /// </summary>
        async void RefreshTariffs()
        {
            TariffModel tariffDetails = null;
            // Fetches on a worker thread and replaces TariffsList on the UI thread; the items are
            // built as in LoadTariffs.
            await Task.Run(async () =>
            {
                tariffDetails = await GetTariffDetail();
                if (tariffDetails.rates != null)
                {
                    var tariff = tariffDetails.rates.Select(ToDurationModel);
                    Device.BeginInvokeOnMainThread(() => TariffsList = new ObservalCollectionExtension<DurationModel>(tariff));
                }
            });

            // When rates is null, Success picks the popup: true means the call succeeded but
            // returned no rates, and false is shown as no internet. Either way TariffsList keeps
            // its previous items, and the popup's OK button only closes the alert.
            if (tariffDetails.rates == null)
            {
                if (tariffDetails.Success)
                {
                    await PopupHelper.ValidateAlertPopup(Constants.DurationPriceConstants.NO_TARIFFS_FOUND, Constants.DurationPriceConstants.TARIFFS_REFRESH_MESSAGE, DurationPriceCommand, AppResource.TryAgain, null, null, Constants.DurationPriceConstants.OK, null, null, Constants.DurationPriceConstants.TARIFFS_REFRESH_DETAIL, null, null, null, null, false, AppResource.Show_Only_Tariffs);
                }
                else
                {
                    await PopupHelper.ValidateAlertPopup(Constants.DurationPriceConstants.NO_INTERNET_FOUND, Constants.DurationPriceConstants.TARIFFS_REFRESH_MESSAGE, DurationPriceCommand, AppResource.TryAgain, null, null, Constants.DurationPriceConstants.OK, null, null, Constants.DurationPriceConstants.TARIFFS_REFRESH_DETAIL, null, null, null, null, false, AppResource.Show_Only_Tariffs);
                }
            }
        }


        async Task RefreshTariffDetail()
        {
            if (SessionManager.Instance.SelectedTariff == null)
            {
                IsBusy = false;
                return;
            }

            // Promotion fields are copied only for a positive rate whose first applied promotion
            // is Approved, with both EffectiveTo and RemovedDate later than now. Every branch ends
            // in OnTriggerValidationAlert, which goes back because a tariff is stored.
            if (selectedTariffItem != null)
            {
                if (selectedTariffItem.Rate > 0)
                {
                    // Only the first promotion is checked; a null or empty list yields null and
                    // skips the copy.
                    var promotion = selectedTariffItem.PromotionsApplied?.FirstOrDefault();
                    if (promotion != null)
                    {
                        if (promotion.PromotionStatus == CampaignStatus.Approved &&
                            promotion.EffectiveTo > DateTime.Now && promotion.RemovedDate > DateTime.Now)
                        {
                            // These lines overwrite fields of the session tariff with the selected
                            // item's values; unlike the other branches, this one leaves IsBusy as
                            // it was.
                            SessionManager.Instance.SelectedTariff.DisplayRate = selectedTariffItem.DisplayRate;
                            SessionManager.Instance.SelectedTariff.DiscountedRate = selectedTariffItem.DiscountedRate;
                            SessionManager.Instance.SelectedTariff.TotalDiscountAmount = selectedTariffItem.TotalDiscountAmount;
                            SessionManager.Instance.SelectedTariff.PromotionsApplied = selectedTariffItem.PromotionsApplied;
                            SessionManager.Instance.SelectedTariff.TariffRate = selectedTariffItem.TariffRate;
                            OnTriggerValidationAlert();
                        }

                        else
                        {
                            IsBusy = false;
                            OnTriggerValidationAlert();
                        }
                    }
                    else
                    {
                        IsBusy = false;
                        OnTriggerValidationAlert();
                    }
                }
                else
                {
                    IsBusy = false;
                    OnTriggerValidationAlert();
                }
            }
            else
            {
                IsBusy = false;
                OnTriggerValidationAlert();
            }
        }

        /// <summary>
        /// Guard shared by TariffDisabled and HowCalculatedPopup; it is set before awaiting the
        /// popup and cleared once the popup task completes.
        /// </summary>
        private bool popupIsBusy;
        public bool PopupIsBusy
        {
            get { return popupIsBusy; }
            set
            {
                popupIsBusy = value;
                RaisePropertyChanged(nameof(PopupIsBusy));
            }
        }

        void SetTariffFlag()
        {
            // Items are matched by Duration, not by reference, so every rate with the same minute
            // count as the selection gets a border.
            foreach (var t in TariffsList)
            {
                if (t.Duration == SelectedTariffItem.Duration)
                {
                    t.ShowBorder = true;
                   
                }
                else
                {
                    t.ShowBorder = false;
                }

            }
            SessionManager.Instance.SelectedTariff = SelectedTariffItem;
        }

        private void InitialiseRefreshTariffTimer()
        {
            RefreshTariffTimer = new Timer();
            // The interval is in milliseconds, as System.Timers.Timer expects.
            RefreshTariffTimer.Interval = AppConstants.REFRESH_TARIFFLIST_TIMER_INTERVAL; 
            RefreshTariffTimer.Elapsed += RefreshTariffTimer_Elapsed;
            RefreshTariffTimer.Start();

        }
        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
            // Disposing stops further ticks, and nothing in this class restarts the timer
            // afterwards.
            RefreshTariffTimer?.Dispose();
        }

        private void RefreshTariffTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // This handler runs on a thread-pool thread; RefreshTariffs itself marshals the list
            // assignment to the UI thread.
            RefreshTariffs();
        }

    }
}
