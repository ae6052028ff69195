/*
 * Gives every side menu entry and section its own int id, so that a menu item's Id can be compared
 * with these names, or matched against them as case labels in a switch.
 */
namespace NORROVIO.ViewModels
{
    /// <summary>
    /// Ids of the side menu's entries and sections; a menu item's Id is one of them.
    /// </summary>
    public static class MenuItemState
    {
        /// <summary>
        /// Ids 1 to 36 run in order down to BackFromDetailMenu; two names with the same value could
        /// not both be case labels in one switch, so each id is kept distinct.
        /// </summary>
        public const int MainMenuCategory = 1;
        public const int AccountType = 2;
        public const int PaymentCategory = 3;
        public const int PresonalDetailCategory = 4;
        public const int AboutAppCategory = 5;
        public const int BarrierLiftCategory = 6;
        public const int MyProfile = 7;
        public const int CardUpload = 8;
        public const int OrderHistory = 9;
        public const int PaymentType = 10;
        public const int ProfileSetting = 11;
        public const int CustomerServiceHistory = 12;
        public const int Login = 13;
        public const int SwitchUser = 14;
        public const int SwitchLanguage = 15;
        public const int Information = 16;
        public const int RemoveAccount = 17;
        public const int Logout = 18;
        /// <summary>
        /// Logout (18) and SignOut (19) are separate ids, so a check for one does not match the
        /// other.
        /// </summary>
        public const int SignOut = 19;
        public const int ContactUs = 20;
        /// <summary>
        /// Each of these pairs gets two adjacent ids, for example ContactUs 20 and ContactUsMenu
        /// 21, so the entry and its menu are told apart.
        /// </summary>
        public const int ContactUsMenu = 21;
        public const int Help = 22;
        public const int HelpMenu = 23;
        public const int TermsCondition = 24;
        public const int AboutUs = 25;
        public const int AboutApp = 26;
        public const int NewPayment = 27;
        public const int VerifyTopup = 28;
        public const int VerifyTopupPayment = 29;
        public const int BarrierLift = 30;
        public const int BarrierLiftMenu = 31;
        public const int ScanQRBarrierLift = 32;
        public const int InputPlateBarrierLift = 33;
        public const int BackFromAboutAppMenu = 34;
        public const int BackFromBarrierMenu = 35;
        public const int BackFromDetailMenu = 36;
        /// <summary>
        /// AutoPay and Favourites are out of numeric order: 43 and 44 come after the Edit entries
        /// and Notifications, which hold 37 to 42. Each id from 1 to 44 is used exactly once, so a
        /// new entry stays distinct only with 45 or above.
        /// </summary>
        public const int AutoPay = 43;
        public const int Favourites = 44;
        public const int EditName = 37;
        public const int EditMobile = 38;
        public const int EditEmail = 39;
        public const int EditAddress = 40;
        public const int ChangePassword = 41;
        public const int Notifications = 42;
    }
}
