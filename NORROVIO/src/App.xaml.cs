/*
 * Starts the app and chooses its first page. Prism builds the app, calls RegisterTypes to map page
 * names to views and view models, then calls OnInitialized. OnInitialized loads the stored PIN,
 * Touch ID, credential and payment flags into static fields through LoadAppStateAsync, then
 * navigates by platform and those flags. The lifecycle overrides start App Center and keep a
 * session-token refresh timer running only while the app is in the foreground. The static flags
 * are shared process-wide, so any page can read them after start-up.
 */
using System;
using System.Threading.Tasks;
using System.Timers;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using static NORROVIO.Constants;
using static NORROVIO.Constants.Resources;
using NORROVIO.Helper;
using NORROVIO.Services;
using NORROVIO.Utilities;
using NORROVIO.Views;
using Prism;
using Prism.Common;
using Prism.Ioc;
using Prism.Logging;
using Prism.Navigation;
using Prism.Unity;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace NORROVIO
{
    public partial class App : PrismApplication
    {
        #region Public Properties
        public Timer RefreshSessionTokenTimer;

        public static INavigationService AppNavigationService { get; private set; }
        /// <summary>
        /// Shared menu selection, starting on the home entry when the process starts.
        /// </summary>
        public static string masterMenuState = ResourceLiterals.MenuHome;

        /// <summary>
        /// First-run default; LoadAppStateAsync overwrites it from stored credentials before any
        /// first page is chosen.
        /// </summary>
        public static bool IsFirstTimeUser = true;
        public static bool HasTouchID = false;
        public static bool HasPIN = false;
        /// <summary>
        /// This flag and the three after it are not set in this class, so they keep these defaults
        /// until other code assigns them.
        /// </summary>
        public static bool IsGuestUser = false;
        public static bool IsFromRegister = false;
        public static bool IsPaymentSetuped = false;
        public static bool IsGuestPostRegisteration = false;
        public static bool IsAppOffline = false;

        /// <summary>
        /// Read once when the class is first used.
        /// </summary>
        public static string Version = VersionTracking.CurrentVersion;
        #endregion

        /// <summary>
        /// Null by default, so a platform with nothing extra to register can construct the app
        /// without an initializer.
        /// </summary>
        public App(IPlatformInitializer initializer = null)
            : base(initializer)
        {
            // The empty listener receives Prism log messages and discards them.
            Log.Listeners.Add(new DelegateLogListener((category, message) => { }));
        }

        /// <summary>
        /// Prism calls this after RegisterTypes, so every page name used below is already
        /// registered. Being async void, it returns to Prism at the first await and finishes later.
        /// </summary>
        protected override async void OnInitialized()
        {
            // Any exception during setup or the first navigation call is swallowed, leaving no
            // first page shown.
            try
            {
                // Loads the App.xaml resources before any page is created, so pages can use the
                // shared styles.
                InitializeComponent();

                // Static copy so code that gets no injected service can still navigate.
                AppNavigationService = NavigationService;
                // Navigation below waits until the flags loaded here are set.
                await LoadAppStateAsync();

                // Platforms other than iOS and Android match no case, so no page is opened for
                // them.
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        {
                            // iOS always opens the landing page; the stored state and
                            // reset-password flag are not consulted here.
                            NavigationService.NavigateAsync(new Uri("http://XamarinHome" + Urls.LandingPageView, UriKind.Absolute));
                        }

                        break;
                    case Device.Android:
                        {
                            // Checked before the first-time flag, so a pending password reset wins
                            // even for a user with no saved credentials.
                            if (SessionManager.Instance.IsResetPassword)
                            {
                                // The receiving page reads this flag under the key
                                // "IsResetPassword".
                                var param = new NavigationParameters();
                                param.Add("IsResetPassword", true);
                                // An absolute URI replaces the whole navigation stack, so the user
                                // cannot go back past this page. The returned task is not awaited,
                                // so the next line runs as soon as navigation starts.
                                NavigationService.NavigateAsync(new Uri("http://XamarinHome" + Urls.MasterPageView, UriKind.Absolute), param);
                                // Cleared after navigating so a later start goes to splash or
                                // login instead.
                                SessionManager.Instance.IsResetPassword = false;
                            }
                            else if (IsFirstTimeUser)
                            {
                                // No stored credentials, so the user sees the splash page first.
                                NavigationService.NavigateAsync(new Uri("http://XamarinHome" + Urls.SplashPageView, UriKind.Absolute));
                            }
                            else
                            {
                                // Credentials exist, so the user goes straight to login. For
                                // example, saved credentials and no reset flag lead here.
                                NavigationService.NavigateAsync(new Uri("http://XamarinHome" + Urls.LoginView, UriKind.Absolute));
                            }
                        }
                        break;
                }


            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Every page of the app, under the names the navigation constants use.
        /// </summary>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Pages registered with no name are found under their class name. A name given as an
            // argument replaces it, and that string must match the one passed to navigation.
            containerRegistry.RegisterForNavigation<HomePage>();
            containerRegistry.RegisterForNavigation<BaseNavigationPageView>();
            containerRegistry.RegisterForNavigation<SplashScreen>();
            containerRegistry.RegisterForNavigation<WelcomePage>();
            // Navigating to "GuestEmailRegistrationPage" opens GuestLoginPage, because the
            // registered name and the class name differ.
            containerRegistry.RegisterForNavigation<Views.Authentication.GuestLoginPage>("GuestEmailRegistrationPage");
            // Naming the view model type ties the page to it directly, with no lookup by naming
            // convention.
            containerRegistry.RegisterForNavigation<Views.Authentication.LoginPage, ViewModels.LoginPageViewModel>();
            containerRegistry.RegisterForNavigation<Views.Authentication.PersonalDetailPage, ViewModels.PersonalDetailPageViewModel>();
            containerRegistry.RegisterForNavigation<Views.Authentication.PaymentMethodPage>();
            containerRegistry.RegisterForNavigation<Views.Authentication.SetupPinPage>();
            containerRegistry.RegisterForNavigation<Views.Authentication.ConfirmPinPage>();
            containerRegistry.RegisterForNavigation<Views.Authentication.TouchIDLanding>();
            containerRegistry.RegisterForNavigation<Views.Authentication.LoginPinPage>();
            containerRegistry.RegisterForNavigation<Views.Account.Personal.ChangePinPage>();
            containerRegistry.RegisterForNavigation<MapPage>();
            containerRegistry.RegisterForNavigation<Views.Parking.ParkListPage>();
            containerRegistry.RegisterForNavigation<Views.Parking.ParkingDetailsPage, ViewModels.Parking.ParkingDetailsPageViewModel>(AppConstants.NAVIGATE_PARKINGDETAILPAGE);
            containerRegistry.RegisterForNavigation<Tariffs>();
            containerRegistry.RegisterForNavigation<Views.Parking.DurationPricePage, ViewModels.Parking.DurationPricePageViewModel>(AppConstants.NAVIGATE_DURATIONPRICEPAGE);
            containerRegistry.RegisterForNavigation<Views.Parking.ChangeVehiclePage, ViewModels.Parking.ChangeVehiclePageViewModel>(AppConstants.NAVIGATE_CHANGEVEHICLEPAGE);
            containerRegistry.RegisterForNavigation<Views.Parking.ChangePaymentPage, ViewModels.Parking.ChangePaymentPageViewModel>(AppConstants.NAVIGATE_CHANGEPAYMENTPAGE);
            containerRegistry.RegisterForNavigation<Views.Parking.AddVehiclePage, ViewModels.Parking.AddVehiclePageViewModel>(AppConstants.NAVIGATE_ADDVEHICLEPAGE);
            containerRegistry.RegisterForNavigation<Views.Parking.AutoPayPage, ViewModels.Payment.AutoPayPageViewModel>(AppConstants.NAVIGATE_AUTOPAYPAGE);
            containerRegistry.RegisterForNavigation<Views.Vehicle.ViewVehicle, ViewModels.Vehicle.ViewVehicleViewModel>();
            // AddVehicle and EditVehicle share one view model type, so behavior in that type
            // affects both pages.
            containerRegistry.RegisterForNavigation<Views.Vehicle.AddVehicle, ViewModels.Vehicle.AddEditVehicleViewModel>(AppConstants.NAVIGATE_ADDVEHICLE);
            containerRegistry.RegisterForNavigation<Views.Vehicle.EditVehicle, ViewModels.Vehicle.AddEditVehicleViewModel>(AppConstants.NAVIGATE_EDITVEHICLEPAGE);
            // This page reuses the vehicle-view view model and is reached under its own auto-pay
            // name.
            containerRegistry.RegisterForNavigation<Views.Vehicle.AutoPayVehiclePage, ViewModels.Vehicle.ViewVehicleViewModel>(AppConstants.NAVIGATE_AUTOPAY_AUTOPAYPAGE);
            containerRegistry.RegisterForNavigation<Views.Vehicle.FavouritesPage, ViewModels.FavouritesPageViewModel>("MyFavorites");
            containerRegistry.RegisterForNavigation<Views.Parking.ParkingSessionsPage, ViewModels.Parking.ParkingSessionsPageViewModel>();
            containerRegistry.RegisterForNavigation<Views.Parking.ParkQRPage, ViewModels.Parking.ParkQRPageViewModel>();
            containerRegistry.RegisterForNavigation<Views.Account.PaymentDetail.PostQRCodePage, ViewModels.Account.PaymentDetail.PostQRCodePageViewModel>();
            containerRegistry.RegisterForNavigation<Views.Account.SettingsPage, ViewModels.Account.SettingsPageViewModel>();
            containerRegistry.RegisterForNavigation<Views.Account.Personal.AddEditNamePage, ViewModels.Account.Personal.AddEditNamePageViewModel>();
            containerRegistry.RegisterForNavigation<Views.Account.Personal.ChangePasswordPage, ViewModels.Account.Personal.ChangePasswordPageViewModel>();
            containerRegistry.RegisterForNavigation<Views.Account.PaymentDetail.SaverIDPage, ViewModels.Account.PaymentDetail.SaverIDPageViewModel>();
            containerRegistry.RegisterForNavigation<Views.Account.NotificationsPage, ViewModels.Account.NotificationsPageViewModel>();
            containerRegistry.RegisterForNavigation<Views.Account.About.AppFaq, ViewModels.Account.About.AppFaqViewModel>();
            containerRegistry.RegisterForNavigation<Views.Account.About.ParkPassFaq, ViewModels.Account.About.ParkPassFaqViewModel>();
            containerRegistry.RegisterForNavigation<Views.Account.About.ImportantInfo, ViewModels.Account.About.ImportantInfoViewModel>();
        }

        /// <summary>
        /// Each read is awaited before the next starts, so the flags are set one after another. If
        /// any read throws, the later flags keep their defaults and OnInitialized stops before it
        /// navigates.
        /// </summary>
        private async Task LoadAppStateAsync()
        {
            HasPIN = await SettingStorageHelper.Instance.HasLocalPINAsync();
            HasTouchID = await SettingStorageHelper.Instance.HasTouchIDAsync();
            // Only tested for null here; the credential values are not used in this method.
            var loginCredential = await SettingStorageHelper.Instance.GetLoginCredentialsAsync();
            // No saved login credentials means first-time user; a null result is the only case
            // treated as first time.
            App.IsFirstTimeUser = loginCredential == null ? true : false;

            // Stored payment-setup state, set before the update service starts.
            IsPaymentSetuped = await SettingStorageHelper.Instance.HasPaymentInfo_Async();

            // Records the running version in the version history. The version history checks in
            // Xamarin.Essentials depend on Track having been called.
            VersionTracking.Track();

            // Starts last, after all stored flags are set and the version is tracked; the first
            // page is not held back while the version is fetched or its popup is open.
            _ = Container.Resolve<AppUpdateService>().StartAppUpdateService();
        }

        /// <summary>
        /// Runs when the app starts, after OnInitialized.
        /// </summary>
        protected override void OnStart()
        {
            // One call registers both platform keys; App Center picks the entry for the running
            // platform.
            AppCenter.Start($"android={AppConfiguration.DROID_APPCENTER_KEY};" +
                              $"ios={AppConfiguration.IOS_APPCENTER_KEY};",
                              typeof(Analytics), typeof(Crashes));

            // Starts the periodic token refresh. OnSleep stops it and OnResume starts it again.
            ServiceHelper.RefreshSessionTokenTimerStart();
        }

        /// <summary>
        /// Runs when the app goes to the background.
        /// </summary>
        protected override void OnSleep()
        {
            // The timer stops while backgrounded and OnResume restarts it.
            ServiceHelper.RefreshSessionTokenTimerStop();
        }

        /// <summary>
        /// Runs when the app returns to the foreground.
        /// </summary>
        protected override void OnResume()
        {
            // The timer is started again before the immediate refresh, so refreshes keep coming
            // whether or not that first one succeeds.
            ServiceHelper.RefreshSessionTokenTimerStart();
            // A refresh runs at once on resume, since the token may have aged while the timer was
            // stopped; it runs on a pool thread so the UI is not held.
            _ = Task.Run(ServiceHelper.RefreshSessionToken);
        }


    }

}
