/*
 * Drives a flyout menu that shows one of six item lists at a time: the main list, an account list
 * and four detail lists. The constructor restores the visible list from the shared
 * App.masterMenuState string, wires the two commands and builds the item collections. Item taps
 * arrive in OnMenuItemClicked, which switches lists through SetUpMenuUI, navigates with the Prism
 * navigation service, or opens a confirmation popup. Back buttons and popup buttons arrive as
 * strings in OnMenuPageCommandClicked. When SetUpMenuUI switches lists it leaves one visibility
 * flag true and writes the matching value back to App.masterMenuState, so a later instance opens
 * on the same list. Sign-out paths reset that state, clear user data and navigate to the home page
 * by absolute URI, one of them only after an account deregistration call.
 */
using NORROVIO.Helper;
using NORROVIO.Models;
using NORROVIO.Utilities;
using System;
using System.Collections.ObjectModel;
using Prism.Navigation;
using Xamarin.Forms;
using MenuItem = NORROVIO.Models.MenuItem;

namespace NORROVIO.ViewModels
{
    /// <summary>
    /// Inherits NavigationService, IsBusy, NavigationPageParameters and BaseViewModelCommand from
    /// BaseViewModel, along with the alert and navigation helpers it calls unqualified.
    /// </summary>
    public class HomePageMasterViewModel : BaseViewModel
    {
        #region Properties

        /// <summary>
        /// There are six visibility flags, one for each menu list. They are changed only through
        /// their properties, so the view gets a PropertyChanged for each assignment; the setters
        /// raise it even when the value is unchanged.
        /// </summary>
        bool isShowPersonalDetailMenu;
        public bool IsShowPersonalDetailMenu
        {
            get { return isShowPersonalDetailMenu; }
            set
            {
                isShowPersonalDetailMenu = value;
                RaisePropertyChanged(nameof(IsShowPersonalDetailMenu));
            }
        }

        bool isShowMainMenu;
        public bool IsShowMainMenu
        {
            get { return isShowMainMenu; }
            set
            {
                isShowMainMenu = value;
                RaisePropertyChanged(nameof(IsShowMainMenu));
            }
        }

        bool isShowAccountMenu;
        public bool IsShowAccountMenu
        {
            get { return isShowAccountMenu; }
            set
            {
                isShowAccountMenu = value;
                RaisePropertyChanged(nameof(IsShowAccountMenu));
            }
        }

        bool isShowAboutApp;
        public bool IsShowAboutApp
        {
            get { return isShowAboutApp; }
            set
            {
                isShowAboutApp = value;
                RaisePropertyChanged(nameof(IsShowAboutApp));
            }
        }

        bool isShowPaymentDetail;
        public bool IsShowPaymentDetail
        {
            get { return isShowPaymentDetail; }
            set
            {
                isShowPaymentDetail = value;
                RaisePropertyChanged(nameof(IsShowPaymentDetail));
            }
        }

        bool isShowBarrierDetail;
        public bool IsShowBarrierDetail
        {
            get { return isShowBarrierDetail; }
            set
            {
                isShowBarrierDetail = value;
                RaisePropertyChanged(nameof(IsShowBarrierDetail));
            }
        }

        /// <summary>
        /// Set when the about-app list is opened from the main AboutApp item, so that its back
        /// action returns to the main list instead of the account list. Cleared when that back
        /// action runs.
        /// </summary>
        bool isGoBackFromHelpMenu;
        public bool IsGoBackFromHelpMenu
        {
            get { return isGoBackFromHelpMenu; }
            set
            {
                isGoBackFromHelpMenu = value;
                RaisePropertyChanged(nameof(IsGoBackFromHelpMenu));
            }
        }

        /// <summary>
        /// These collections are assigned once in AddMenuItems during construction and raise no
        /// change notification when replaced; only additions to an existing collection reach the
        /// view, through ObservableCollection.
        /// </summary>
        public ObservableCollection<MenuItem> MainMenuItems { get; set; }

        public ObservableCollection<MenuItem> AccountMenuItems { get; set; }

        public ObservableCollection<MenuItem> PersonalDetailMenuItems { get; set; }

        public ObservableCollection<MenuItem> BarrierDetailMenuItems { get; set; }

        public ObservableCollection<MenuItem> PaymentDetailMenuItems { get; set; }

        public ObservableCollection<MenuItem> AboutAppMenuItems { get; set; }
        #endregion

        #region Commands
        /// <summary>
        /// Its parameter is the tapped MenuItem, which OnMenuItemClicked dispatches on its Id.
        /// </summary>
        public Command<MenuItem> MenuItemClicked { get; set; }

        /// <summary>
        /// Receives string keys from back buttons and from the popups opened in this class, which
        /// hand this command to PopupHelper.
        /// </summary>
        public Command<string> MenuPageCommand { get; set; }
        #endregion

        /// <summary>
        /// Holds the failure payload of the last failed deregistration call; only ValidateSignOut
        /// uses it.
        /// </summary>
        private APIResponseModel errorResponseModel;

        public HomePageMasterViewModel(INavigationService navigationService) : base(navigationService)
        {
            // CheckMenuRedirect only sets flags and App.masterMenuState, so it can run before the
            // commands and collections exist.
            CheckMenuRedirect();
            InitCommands();
            AddMenuItems();
        }

        #region Methods

        /// <summary>
        /// Both commands call private handlers of this instance; there is no CanExecute, so they
        /// are always enabled.
        /// </summary>
        void InitCommands()
        {
            MenuItemClicked = new Command<MenuItem>(OnMenuItemClicked);
            MenuPageCommand = new Command<string>(OnMenuPageCommandClicked);
        }

        /// <summary>
        /// Check menu redirect and show the state
        /// </summary>
        void CheckMenuRedirect()
        {
            // App.masterMenuState is a process-wide string that SetUpMenuUI keeps current, so a
            // new view model reopens the list last shown. For example, after the payment list was
            // shown it holds MasterMenu_PaymentType, and this switch calls
            // SetUpMenuUI(PaymentCategory).
            string redirectState = App.masterMenuState;

            switch (redirectState)
            {
                // Only IsShowMainMenu is set here; the other flags of a freshly built instance are
                // already false.
                case AppConstants.MasterMenu_NoAction:
                    IsShowMainMenu = true;
                    break;
                case AppConstants.MasterMenu_CustomerCategoryType:
                    SetUpMenuUI(MenuItemState.AccountType);
                    break;
                case AppConstants.MasterMenu_PresonalDetailType:
                    SetUpMenuUI(MenuItemState.PresonalDetailCategory);
                    break;
                case AppConstants.MasterMenu_PaymentType:
                    SetUpMenuUI(MenuItemState.PaymentCategory);
                    break;
                // RemittanceType is stored for both AboutApp and AboutAppCategory but is always
                // restored as AboutAppCategory. A restored about-app list therefore starts with
                // IsGoBackFromHelpMenu false, and its back action goes to the account list.
                case AppConstants.MasterMenu_RemittanceType:
                    SetUpMenuUI(MenuItemState.AboutAppCategory);
                    break;
                case AppConstants.MasterMenu_BarrierLiftType:
                    SetUpMenuUI(MenuItemState.BarrierLiftCategory);
                    break;
                // A null or unknown state falls back to the main list, as a C# switch on a null
                // string takes the default branch.
                default:
                    IsShowMainMenu = true;
                    break;
            }
        }

        void AddMenuItems()
        {
            // Each Id is a MenuItemState value that OnMenuItemClicked switches on, and list order
            // is display order. The Favourites item is built without an icon.
            MainMenuItems = new ObservableCollection<MenuItem>
            {
                new MenuItem
                {
                    Id = MenuItemState.MyProfile,
                    Title = AppResources.dashboard_Menu_MyProfile,
                    MenuIcon= AppResources.img_MyProfile
                },
                new MenuItem
                {
                    Id = MenuItemState.CardUpload,
                    Title = AppResources.dashboard_Menu_CardUpload,
                    MenuIcon=  AppResources.img_CardUpload
                },
                new MenuItem
                {
                    Id = MenuItemState.OrderHistory,
                    Title =  AppResources.dashboard_Menu_OrderHistory,
                    MenuIcon = AppResources.img_OrderHistory
                },
                new MenuItem
                {
                    Id = MenuItemState.PaymentType,
                    Title = AppResources.dashboard_Menu_Payment,
                    MenuIcon = AppResources.img_Payment
                },
                new MenuItem
                {
                    Id = MenuItemState.BarrierLift,
                    Title = AppResources.dashboard_Menu_BarrierLift,
                    MenuIcon = AppResources.img_BarrierLift
                },
                new MenuItem
                {
                    Id = MenuItemState.VerifyTopup,
                    Title = AppResources.dashboard_Menu_VerifyTopup,
                    MenuIcon = AppResources.img_VerifyTopup
                },
                new MenuItem
                {
                    Id = MenuItemState.AccountType,
                    Title =AppResources.dashboard_Menu_Account,
                    MenuIcon = AppResources.img_Account
                },
                new MenuItem
                {
                    Id = MenuItemState.AboutApp,
                    Title =  AppResources.dashboard_Menu_AboutApp,
                    MenuIcon = AppResources.img_AboutApp
                },
                new MenuItem
                {
                    Id = MenuItemState.Favourites,
                    Title = AppResources.dashboard_Menu_Favourites
                },
            };

            // The three category items open detail lists through SetUpMenuUI;
            // PresonalDetailCategory and PaymentCategory are refused for guests in
            // OnMenuItemClicked.
            AccountMenuItems = new ObservableCollection<MenuItem>
            {
                new MenuItem
                {
                    Id = MenuItemState.PresonalDetailCategory,
                    Title = AppResources.dashboard_Menu_CustomerService,
                    MenuIcon = AppResources.img_Account
                },
                new MenuItem
                {
                    Id = MenuItemState.ProfileSetting,
                    Title = AppResources.dashboard_Menu_ProfileSetting,
                    MenuIcon = AppResources.img_ProfileSetting
                },
                new MenuItem
                {
                    Id = MenuItemState.PaymentCategory,
                    Title = AppResources.dashboard_Menu_PaymentDetail,
                    MenuIcon = AppResources.img_PaymentDetail
                },
                new MenuItem
                {
                    Id = MenuItemState.AboutAppCategory,
                    Title = AppResources.dashboard_Menu_AboutAppDetail,
                    MenuIcon = AppResources.img_AboutApp
                },
            };

            // App.IsGuestUser is read once, at construction. Guests get a Login item at the end of
            // the account list and signed-in users get SwitchUser. A later change of guest state
            // only shows up in an instance built afterwards.
            if (App.IsGuestUser)
                AccountMenuItems.Add(new MenuItem
                {
                    Id = MenuItemState.Login,
                    Title = AppResources.dashboard_Menu_Login,
                    MenuIcon = AppResources.img_Account
                });
            else
                AccountMenuItems.Add(new MenuItem
                {
                    Id = MenuItemState.SwitchUser,
                    Title =AppResources.dashboard_Menu_SwitchUser,
                    MenuIcon = AppResources.img_SwitchUser
                });

            // Shown when the main CardUpload item is tapped; the main BarrierLift item navigates
            // straight to the barrier page instead of showing this list.
            BarrierDetailMenuItems = new ObservableCollection<MenuItem>
            {
                new MenuItem
                {
                    Id = MenuItemState.ScanQRBarrierLift,
                    Title = AppResources.dashboard_Detail_ScanQR,
                    MenuIcon = AppResources.img_CardUpload
                },
                new MenuItem
                {
                    Id = MenuItemState.InputPlateBarrierLift,
                    Title = AppResources.dashboard_Detail_InputPlate,
                    MenuIcon= AppResources.img_CardUpload
                },
            };

            // SignOut carries the remove-account title and only opens a popup whose confirm path
            // ends in DismissMasterMenu. Logout clears data without a server call. The four edit
            // items share one navigation case in OnMenuItemClicked.
            PersonalDetailMenuItems = new ObservableCollection<MenuItem>
            {
                new MenuItem
                {
                    Id = MenuItemState.Information,
                    Title = AppResources.dashboard_Menu_Information,
                    MenuIcon =AppResources.img_Account
                },
                new MenuItem
                {
                    Id = MenuItemState.SignOut,
                    Title =AppResources.dashboard_Menu_RemoveAccount,
                    MenuIcon = AppResources.img_RemoveAccount
                },
                new MenuItem
                {
                    Id = MenuItemState.Logout,
                    Title = AppResources.dashboard_Menu_Logout,
                    MenuIcon = AppResources.img_Logout
                },
                new MenuItem
                {
                    Id = MenuItemState.EditName,
                    Title = AppResources.dashboard_Menu_EditName
                },
                new MenuItem
                {
                    Id = MenuItemState.EditMobile,
                    Title = AppResources.dashboard_Menu_EditMobile
                },
                new MenuItem
                {
                    Id = MenuItemState.EditEmail,
                    Title = AppResources.dashboard_Menu_EditEmail
                },
                new MenuItem
                {
                    Id = MenuItemState.EditAddress,
                    Title = AppResources.dashboard_Menu_EditAddress
                },
                new MenuItem
                {
                    Id = MenuItemState.ChangePassword,
                    Title = AppResources.dashboard_Menu_ChangePassword
                },
                new MenuItem
                {
                    Id = MenuItemState.Notifications,
                    Title = AppResources.dashboard_Menu_Notifications
                }
            };

            // None of these items has an icon. Both the AboutApp and the AboutAppCategory states
            // show this list.
            AboutAppMenuItems = new ObservableCollection<MenuItem>
            {
                new MenuItem
                {
                    Id = MenuItemState.ContactUs,
                    Title = AppResources.dashboard_Detail_ContactUs
                },
                new MenuItem
                {
                    Id = MenuItemState.Help,
                    Title = AppResources.dashboard_Detail_Help
                },
                new MenuItem
                {
                    Id = MenuItemState.TermsCondition,
                    Title = AppResources.dashboard_Detail_TermsCondition
                },
                new MenuItem
                {
                    Id = MenuItemState.AboutUs,
                    Title = AppResources.dashboard_Detail_AboutUs
                },
            };

            // VerifyTopupPayment goes through the guest check in OnMenuItemClicked; NewPayment and
            // AutoPay navigate without it.
            PaymentDetailMenuItems = new ObservableCollection<MenuItem>
            {
                new MenuItem
                {
                    Id = MenuItemState.NewPayment,
                    Title =  AppResources.dashboard_Detail_NewPayment,
                    MenuIcon = AppResources.img_NewPayment
                },
                new MenuItem
                {
                    Id = MenuItemState.VerifyTopupPayment,
                    Title = AppResources.dashboard_Menu_VerifyTopup,
                    MenuIcon = AppResources.img_VerifyTopup
                },
                new MenuItem
                {
                    Id = MenuItemState.AutoPay,
                    Title = AppResources.dashboard_Detail_AutoPay,
                    MenuIcon = AppResources.img_Payment
                }
            };
        }

        /// <summary>
        /// This method use to redirect to the relevant master menu page according to User action has taken.
        /// </summary>
        /// <param name="status"></param>
        void OnMenuPageCommandClicked(string status)
        {
            // The status values handled here match the strings that SwitchUserMenuClicked,
            // SignOutClicked and HandleErrorCase pass to PopupHelper.ValidateAlertPopup with
            // MenuPageCommand, plus the back keys of the lists. Any other string falls to default
            // and changes nothing.
            switch (status)
            {
                case AppConstants.MasterMenu_BackFromAccount:
                    SetUpMenuUI(MenuItemState.MainMenuCategory);
                    break;
                // Both the personal-detail and payment-detail lists go back to the account list.
                case AppConstants.MasterMenu_BackFromPersonalDetail:
                case AppConstants.MasterMenu_BackFromPaymentDetail:
                    SetUpMenuUI(MenuItemState.BackFromDetailMenu);
                    break;
                case AppConstants.MasterMenu_BackFromAboutApp:
                    // The about-app back target depends on how the list was entered: from the main
                    // AboutApp item it returns to the main list and clears the flag; from the
                    // account list it returns there.
                    if (IsGoBackFromHelpMenu)
                    {
                        IsGoBackFromHelpMenu = false;
                        SetUpMenuUI(MenuItemState.MainMenuCategory);
                        return;
                    }
                    SetUpMenuUI(MenuItemState.BackFromAboutAppMenu);
                    break;
                case AppConstants.MasterMenu_BackFromBarrierLift:
                    SetUpMenuUI(MenuItemState.BackFromBarrierMenu);
                    break;
                // Try and Retry only close the open alert. They are among the values that the
                // switch-user, sign-out and error popups pass.
                case AppConstants.PopUpButton_Try:
                case AppConstants.PopUpButton_Retry:
                // Got it is the button of the alert shown when the terms can't be fetched.
                case Resource.GotIt:
                    ProceedRetryCase();
                    break;
                // The button of the terms popup that Terms condition opens.
                case Resource.Close:
                    HandlePrivacyPolicyOkGotIt();
                    break;
                // Button_Cancel is the value that SignOutClicked passes. It therefore runs
                // DismissMasterMenu, which calls the account deregistration service before
                // leaving.
                case AppConstants.Button_Cancel:
                    DismissMasterMenu();
                    break;
                // PopUpButton_SignOut is passed by the switch-user popup and signs out locally
                // with no server call.
                case AppConstants.PopUpButton_SignOut:
                    ProceedSignOutCase();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// This method use to redirect to page base on Menu Item Selection
        /// </summary>
        /// <param name="itemMenu"></param>
        void OnMenuItemClicked(MenuItem itemMenu)
        {
            // A null item throws here. Guarded cases call IsInValidGuestMenu first; for a guest
            // they show the alert and return without switching list or navigating. NavigateAsync
            // calls in this method are not awaited, so it returns before navigation completes.
            switch (itemMenu.Id)
            {
                // CardUpload and BarrierLiftMenu open the barrier detail list rather than a page.
                case MenuItemState.CardUpload:
                case MenuItemState.BarrierLiftMenu:
                    if (IsInValidGuestMenu())
                    {
                        ShowInValidGuestMenuAlert(itemMenu.Id);
                        return;
                    }
                    SetUpMenuUI(MenuItemState.BarrierLiftCategory);
                    break;
                case MenuItemState.OrderHistory:
                    NavigationService.NavigateAsync(new Uri(AppConstants.CustomerOrderHistoryPageUri, UriKind.RelativeOrAbsolute));
                    break;
                case MenuItemState.PaymentType:
                    if (IsInValidGuestMenu())
                    {
                        ShowInValidGuestMenuAlert(itemMenu.Id);
                        return;
                    }
                    // The inherited NavigationPageParameters is replaced here, so the payment page
                    // gets UserContext set to MasterMenu_NoAction and none of the entries from an
                    // earlier call.
                    NavigationPageParameters = new NavigationParameters();
                    NavigationPageParameters.Add(AppConstants.UserContext, AppConstants.MasterMenu_NoAction);
                    NavigationService.NavigateAsync(new Uri(AppConstants.PaymentPageUri, UriKind.RelativeOrAbsolute), NavigationPageParameters);
                    break;
                // These ids go straight to SetUpMenuUI. It switches lists for AccountType,
                // AboutApp and AboutAppCategory and navigates for ContactUsMenu, HelpMenu,
                // BarrierLift and VerifyTopup.
                case MenuItemState.AccountType:
                case MenuItemState.ContactUsMenu:
                case MenuItemState.HelpMenu:
                case MenuItemState.BarrierLift:
                case MenuItemState.VerifyTopup:
                case MenuItemState.AboutApp:
                case MenuItemState.AboutAppCategory:
                    SetUpMenuUI(itemMenu.Id);
                    break;
                case MenuItemState.PresonalDetailCategory:
                case MenuItemState.PaymentCategory:
                    if (IsInValidGuestMenu())
                    {
                        ShowInValidGuestMenuAlert(itemMenu.Id);
                        return;
                    }
                    SetUpMenuUI(itemMenu.Id);
                    break;
                case MenuItemState.ProfileSetting:
                    if (IsInValidGuestMenu())
                    {
                        ShowInValidGuestMenuAlert(itemMenu.Id);
                        return;
                    }
                    NavigationService.NavigateAsync(new Uri(AppConstants.ProfileSettingPageUri, UriKind.RelativeOrAbsolute));
                    break;
                case MenuItemState.CustomerServiceHistory:
                    if (IsInValidGuestMenu())
                    {
                        ShowInValidGuestMenuAlert(itemMenu.Id);
                        return;
                    }
                    NavigationService.NavigateAsync(new Uri(AppConstants.CustomerServiceHistoryPageUri, UriKind.RelativeOrAbsolute));
                    break;
                // An absolute URI makes Prism rebuild the navigation stack from the home page
                // rather than push onto the current one.
                case MenuItemState.Login:
                    NavigationService.NavigateAsync(new Uri(AppConstants.HomePageUri, UriKind.Absolute));
                    break;
                case MenuItemState.SwitchUser:
                    SwitchUserMenuClicked();
                    break;
                case MenuItemState.SwitchLanguage:
                    NavigationService.NavigateAsync(new Uri(AppConstants.SwitchLanguagePageUri, UriKind.RelativeOrAbsolute));
                    break;
                case MenuItemState.Information:
                    NavigationService.NavigateAsync(new Uri(AppConstants.InformationMasterDetailPageUri, UriKind.RelativeOrAbsolute));
                    break;
                case MenuItemState.RemoveAccount:
                    // Passes whatever NavigationPageParameters currently holds, which is the last
                    // value set by a PaymentType or NewPayment tap, if any.
                    NavigationService.NavigateAsync(new Uri(AppConstants.RemoveAccountPageUri, UriKind.RelativeOrAbsolute), NavigationPageParameters);
                    break;
                // The state is reset before data is cleared, so the next master menu opens on the
                // main list.
                case MenuItemState.Logout:
                    App.masterMenuState = AppConstants.MasterMenu_NoAction;
                    ClearUserData();
                    NavigationService.NavigateAsync(new Uri(AppConstants.LogoutPageUri, UriKind.RelativeOrAbsolute));
                    break;
                // Only opens the confirmation popup; the work happens when its button comes back
                // through MenuPageCommand.
                case MenuItemState.SignOut:
                    SignOutClicked();
                    break;
                case MenuItemState.ContactUs:
                    NavigationService.NavigateAsync(new Uri(AppConstants.ContactUsPageUri, UriKind.RelativeOrAbsolute));
                    break;
                case MenuItemState.Help:
                    NavigationService.NavigateAsync(new Uri(AppConstants.HelpPageUri, UriKind.RelativeOrAbsolute));
                    break;
                // Passing MenuPageCommand routes the terms popup's buttons back into
                // OnMenuPageCommandClicked.
                case MenuItemState.TermsCondition:
                    HandleTermsandCondition(MenuPageCommand);
                    break;
                case MenuItemState.AboutUs:
                    NavigationService.NavigateAsync(new Uri(AppConstants.AboutUsPageUri, UriKind.RelativeOrAbsolute));
                    break;
                case MenuItemState.NewPayment:
                    NavigationPageParameters = new NavigationParameters();
                    NavigationPageParameters.Add(AppConstants.UserContext, AppConstants.MasterMenu_NoAction);
                    NavigationService.NavigateAsync(new Uri(AppConstants.NewOrderRegistrationPageUri, UriKind.RelativeOrAbsolute), NavigationPageParameters);
                    break;
                case MenuItemState.VerifyTopupPayment:
                    if (IsInValidGuestMenu())
                    {
                        ShowInValidGuestMenuAlert(itemMenu.Id);
                        return;
                    }
                    NavigationService.NavigateAsync(new Uri(AppConstants.VerifyTopupPageUri, UriKind.RelativeOrAbsolute));
                    break;
                // The QR flow is started with BarrierLiftMenu as its context id.
                case MenuItemState.ScanQRBarrierLift:
                    HandleQrCode(MenuItemState.BarrierLiftMenu);
                    break;
                case MenuItemState.InputPlateBarrierLift:
                    NavigationService.NavigateAsync(new Uri(AppConstants.BarrierInputLicensePlatePageUri, UriKind.RelativeOrAbsolute));
                    break;
                case MenuItemState.AutoPay:
                    NavigationService.NavigateAsync(new Uri(AppConstants.NAVIGATE_MENU_AUTOPAYPAGE, UriKind.RelativeOrAbsolute));
                    break;
                case MenuItemState.Favourites:
                    NavigationService.NavigateAsync(new Uri(AppConstants.NAVIGATE_MENU_FAVOURITEPAGE, UriKind.RelativeOrAbsolute));
                    break;
                // The edit page (AddEditNamePage) shows the one form its Flag names, filled from the
                // signed-in account, as the details page (YourDetailsPageViewModel, left out) opened it.
                case MenuItemState.MyProfile:
                case MenuItemState.EditName:
                case MenuItemState.EditMobile:
                case MenuItemState.EditEmail:
                case MenuItemState.EditAddress:
                    // Expects SessionManager.Instance.CustomerDetail and its MppAccountInfo to be
                    // set; these cases have no guest check.
                    var account = SessionManager.Instance.CustomerDetail.MppAccountInfo;
                    var details = new NavigationParameters();
                    // Flag picks the form: EditMobile gives "phone", EditEmail "email" and
                    // EditAddress "address", while MyProfile and EditName both end at "name".
                    // Name, mobile and email are sent whatever the flag, and EDITADDRESS is always
                    // true.
                    details.Add("Flag", itemMenu.Id == MenuItemState.EditMobile ? "phone" : itemMenu.Id == MenuItemState.EditEmail ? "email" : itemMenu.Id == MenuItemState.EditAddress ? "address" : "name");
                    details.Add(PageNavigationConstants.EDITNAME, new CustomerModel { FirstName = account.FirstName, LastName = account.LastName });
                    details.Add(PageNavigationConstants.EDITAMOBILENUM, account.MobileNumber);
                    details.Add(PageNavigationConstants.EDITEMAIL, account.Email);
                    details.Add(PageNavigationConstants.EDITADDRESS, true);
                    NavigationService.NavigateAsync(new Uri(AppConstants.MyProfilePageUri, UriKind.RelativeOrAbsolute), details);
                    break;
                case MenuItemState.ChangePassword:
                    NavigationService.NavigateAsync(new Uri(AppConstants.NAVIGATE_CHANGEPASSWORDPAGE, UriKind.RelativeOrAbsolute));
                    break;
                case MenuItemState.Notifications:
                    NavigationService.NavigateAsync(new Uri(AppConstants.NAVIGATE_NOTIFICATIONPAGE, UriKind.RelativeOrAbsolute));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// state is a MenuItemState value. A list state sets its flag true and the other five
        /// false, then stores the matching App.masterMenuState. A navigation state leaves flags and
        /// stored state alone, and any other value returns with nothing changed. For example,
        /// PaymentCategory shows the payment list and stores MasterMenu_PaymentType, which
        /// CheckMenuRedirect maps back to PaymentCategory.
        /// </summary>
        void SetUpMenuUI(int state)
        {
            switch (state)
            {
                case MenuItemState.MainMenuCategory:
                    // The main list stores MasterMenu_NoAction, the same value CheckMenuRedirect
                    // treats as the main list.
                    IsShowPersonalDetailMenu = IsShowAccountMenu = IsShowAboutApp = IsShowPaymentDetail = IsShowBarrierDetail = false;
                    IsShowMainMenu = true;
                    App.masterMenuState = AppConstants.MasterMenu_NoAction;
                    break;
                case MenuItemState.BackFromDetailMenu:
                case MenuItemState.BackFromAboutAppMenu:
                case MenuItemState.BackFromBarrierMenu:
                    // All six flags are cleared and then the account flag is set, so all three
                    // back states land on the account list with CustomerCategoryType stored.
                    IsShowPersonalDetailMenu = IsShowAccountMenu = IsShowMainMenu = IsShowAboutApp = IsShowPaymentDetail = IsShowBarrierDetail = false;
                    IsShowAccountMenu = true;
                    App.masterMenuState = AppConstants.MasterMenu_CustomerCategoryType;
                    break;
                case MenuItemState.AccountType:
                    App.masterMenuState = AppConstants.MasterMenu_CustomerCategoryType;
                    IsShowAccountMenu = true;
                    IsShowPersonalDetailMenu = IsShowMainMenu = IsShowAboutApp = IsShowPaymentDetail = IsShowBarrierDetail = false;
                    break;
                case MenuItemState.PresonalDetailCategory:
                    IsShowPersonalDetailMenu = true;
                    IsShowAccountMenu = IsShowMainMenu = IsShowAboutApp = IsShowPaymentDetail = IsShowBarrierDetail = false;
                    App.masterMenuState = AppConstants.MasterMenu_PresonalDetailType;
                    break;
                case MenuItemState.PaymentCategory:
                    IsShowPaymentDetail = true;
                    IsShowAccountMenu = IsShowMainMenu = IsShowAboutApp = IsShowPersonalDetailMenu = IsShowBarrierDetail = false;
                    App.masterMenuState = AppConstants.MasterMenu_PaymentType;
                    break;
                case MenuItemState.AboutAppCategory:
                    IsShowAboutApp = true;
                    IsShowPersonalDetailMenu = IsShowMainMenu = IsShowAccountMenu = IsShowPaymentDetail = IsShowBarrierDetail = false;
                    App.masterMenuState = AppConstants.MasterMenu_RemittanceType;
                    break;
                case MenuItemState.BarrierLiftCategory:
                    IsShowBarrierDetail = true;
                    IsShowPersonalDetailMenu = IsShowMainMenu = IsShowAccountMenu = IsShowPaymentDetail = IsShowAboutApp = false;
                    App.masterMenuState = AppConstants.MasterMenu_BarrierLiftType;
                    break;
                // These four cases only navigate; the list currently shown stays visible behind
                // the new page.
                case MenuItemState.ContactUsMenu:
                    NavigationService.NavigateAsync(new Uri(AppConstants.ContactUsPageUri, UriKind.RelativeOrAbsolute));
                    break;
                case MenuItemState.HelpMenu:
                    NavigationService.NavigateAsync(new Uri(AppConstants.HelpPageUri, UriKind.RelativeOrAbsolute));
                    break;
                case MenuItemState.BarrierLift:
                    NavigationService.NavigateAsync(new Uri(AppConstants.BarrierLiftPageUri, UriKind.RelativeOrAbsolute));
                    break;
                case MenuItemState.VerifyTopup:
                    NavigationService.NavigateAsync(new Uri(AppConstants.VerifyTopupPageUri, UriKind.RelativeOrAbsolute));
                    break;
                // Shows the same list as AboutAppCategory but also sets IsGoBackFromHelpMenu, so
                // that back returns to the main list.
                case MenuItemState.AboutApp:
                    IsShowAboutApp = true;
                    IsGoBackFromHelpMenu = true;
                    IsShowPersonalDetailMenu = IsShowMainMenu = IsShowAccountMenu = IsShowPaymentDetail = IsShowBarrierDetail = false;
                    App.masterMenuState = AppConstants.MasterMenu_RemittanceType;
                    break;
                default:
                    return;
            }
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Handles Try, Retry and GotIt; closing the alert is all it does.
        /// </summary>
        void ProceedRetryCase()
        {
            CloseValidatorAlert();
        }

        /// <summary>
        /// Local sign-out used by the switch-user popup: resets the stored menu state, closes the
        /// alert, clears user data and navigates to the home page by absolute URI, with no server
        /// call.
        /// </summary>
        void ProceedSignOutCase()
        {
            App.masterMenuState = AppConstants.MasterMenu_NoAction;
            CloseValidatorAlert();
            ClearUserData();
            NavigationService.NavigateAsync(new Uri(AppConstants.HomePageUri, UriKind.Absolute));
        }

        /// <summary>
        /// Declared async void, so OnMenuPageCommandClicked cannot await it and an exception thrown
        /// after the first await does not reach that caller.
        /// </summary>
        async void DismissMasterMenu()
        {
            // The confirmation popup is closed first, so only the offline alert remains when there
            // is no connection.
            CloseValidatorAlert();

            if (!SettingHelper.IsConnected())
            {
                PopupHelper.InternetConnectionAlert(AppResources.popup_ServiceNotAvailable, BaseViewModelCommand);
                return;
            }

            // On false the user stays signed in; ValidateSignOut has already shown any error
            // popup.
            bool isProceeded = await ValidateSignOut();

            if (!isProceeded)
            {
                return;
            }

            // Teardown follows the same order as ProceedSignOutCase: reset state, close alert,
            // clear data, then reset navigation to home.
            App.masterMenuState = AppConstants.MasterMenu_NoAction;
            CloseValidatorAlert();
            ClearUserData();
            await NavigationService.NavigateAsync(new Uri(AppConstants.HomePageUri, UriKind.Absolute));
        }

        /// <summary>
        /// Returns true only when there is no customer to deregister or the service reports
        /// ApiStatus_Success. Every other outcome returns false, after a popup for the Fail and
        /// None states.
        /// </summary>
        async System.Threading.Tasks.Task<bool> ValidateSignOut()
        {
            // With no customer detail there is no account to deregister, so sign-out proceeds at
            // once without the service call.
            if (SessionManager.Instance.CustomerDetail == null)
                return true;
            IsBusy = true;

            // Sends the customer id and the session token of the current account; IsBusy stays
            // true while the call is pending.
            ServiceHelperAPIResponseModel apiResponseModel = await ServiceHelper.ProcessAccountDeregistrationService(
                SessionManager.Instance.CustomerDetail.CustomerId,
                SessionManager.Instance.CustomerDetail.MppAccountInfo.SessionToken);

            if (apiResponseModel.HelperResponseState == ServiceResponseState.Success)
            {
                IsBusy = false;
                // The status is compared ignoring case in the current culture. A Success state
                // with any other RequestStatus falls through to return false without a popup.
                if (string.Compare((apiResponseModel.HelperSuccessObject as ResponseMode).RequestStatus, AppConstants.ApiStatus_Success, true,
                    System.Globalization.CultureInfo.CurrentCulture) == 0)
                {
                    return true;
                }
            }
            else if (apiResponseModel.HelperResponseState == ServiceResponseState.Fail)
            {
                IsBusy = false;
                errorResponseModel = apiResponseModel.HelperFailureObject;

                // Server-busy and session-not-found both go to HandleErrorCase. That method is
                // async void and is not awaited, so false is returned while its popup is still
                // being shown.
                if (string.Compare(errorResponseModel.RequestStatus, AppConstants.ApiStatus_Server_Busy, true,
                         System.Globalization.CultureInfo.CurrentCulture) == 0)
                {
                    HandleErrorCase(errorResponseModel.RequestStatus);
                }
                else if (string.Compare(errorResponseModel.RequestStatus, AppConstants.ApiStatus_Session_Not_Found, true,
                         System.Globalization.CultureInfo.CurrentCulture) == 0)
                {
                    HandleErrorCase(errorResponseModel.RequestStatus);
                }
                else
                {
                    // ErrorMessage is preferred; when it is null or empty the popup shows
                    // DisplayMessage instead.
                    await PopupHelper.ValidateAlertPopup(
                        !string.IsNullOrEmpty(errorResponseModel.ErrorMessage) ? errorResponseModel.ErrorMessage : errorResponseModel.DisplayMessage,
                         AppResources.popup_Button_Cancel, BaseViewModelCommand, AppResources.Done_Button, null, null, NavigationConstants.OkCommand);
                }
            }
            else if (apiResponseModel.HelperResponseState == ServiceResponseState.None)
            {
                IsBusy = false;
                // The None state is reported with the service-not-available alert.
                PopupHelper.ServiceNotAvailableAlert(AppResources.popup_ServiceNotAvailable, BaseViewModelCommand);
            }
            return false;
        }

        /// <summary>
        /// This method use to handle Error case output
        /// </summary>
        /// <param name="status"></param>
        async void HandleErrorCase(string status)
        {
            string message = string.Empty;
            string description = string.Empty;
            string title = string.Empty;

            // string.Compare with ignoreCase compares in the current culture here. Only
            // server-busy gets the busy text; every other status, session-not-found included, gets
            // the frequent-login text with the sign-out title and description.
            if (string.Compare(status, AppConstants.ApiStatus_Server_Busy, true) == 0)
            {
                message = AppResources.ncpss_Busy_Message;
                description = AppResources.ncpss_Busy_Symptoms;
                title = AppResources.popup_Button_Cancel;
            }
            else
            {
                message = AppResources.error_CustomerFrequestLogin;
                description = AppResources.popup_SignOut_Description;
                title = AppResources.popup_SignOut_Title;
            }

            // Buttons report through MenuPageCommand. PopUpButton_Retry is one of the values
            // OnMenuPageCommandClicked hands to ProceedRetryCase, which just closes the alert.
            await PopupHelper.ValidateAlertPopup(
                message,
                 title,
                 MenuPageCommand, AppResources.Done_Button,
                  null,
                   null,
                   AppConstants.PopUpButton_Retry,
                   null,
                   null,
                   description);
        }

        async void SwitchUserMenuClicked()
        {
            // The stored user name is read from secure storage and formatted into the message
            // after the current-user label.
            string userName = await SettingHelper.GetSecureStorageValue(AppConstants.SecureStorageValue_UserName);

            // Through MenuPageCommand, PopUpButton_SignOut leads to ProceedSignOutCase and
            // PopUpButton_Try to ProceedRetryCase. The PrimaryColor application resource must hold
            // a Color for the cast to succeed.
            await PopupHelper.ValidateAlertPopup(
                string.Format(AppResources.switchUser_Message, AppResources.switchUser_CurrentUser, userName),
                AppResources.switchUser_Title, MenuPageCommand, AppResources.popup_Button_Yes,
                AppResources.switchUser_Button_Stay, null,
                AppConstants.PopUpButton_SignOut, AppConstants.PopUpButton_Try,
                null, null, null,
                (Color)Application.Current.Resources[AppConstants.PrimaryColor]);
        }

        async void SignOutClicked()
        {
            // Through MenuPageCommand, Button_Cancel leads to DismissMasterMenu and its
            // deregistration call, and PopUpButton_Retry leads to ProceedRetryCase.
            await PopupHelper.ValidateAlertPopup(
                AppResources.popup_Logout_Message,
                AppResources.popup_SignOut_Title, MenuPageCommand, AppResources.popup_Button_Yes,
                AppResources.popup_Button_No, null,
                AppConstants.Button_Cancel, AppConstants.PopUpButton_Retry,
                null, AppResources.popup_SignOut_Description, null,
                (Color)Application.Current.Resources[AppConstants.PrimaryColor]);
        }
        #endregion

        #region CheckUserSessionValidity()
        /// <summary>
        /// Returns App.IsGuestUser: true means the tapped item is refused for the current user and
        /// the guest alert is shown instead.
        /// </summary>
        bool IsInValidGuestMenu()
        {
            if (!App.IsGuestUser)
                return false;
            else return true;
        }
        #endregion
    }
}
