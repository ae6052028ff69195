// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Texts and keys of the welcome and tariff pages.
    /// </summary>
    public static class AppResource
    {
        /// <summary>
        /// String constants: storage and command keys, user-facing texts, placeholder details for a
        /// guest account, a text colour and a date format. Being const, each value is copied into
        /// the code that uses it when that code is compiled.
        /// </summary>
        public const string CheKiPopUpCancelCommand = "CheKiPopUpCancelCommand";
        public const string CheckiPopUpCancelText = "Cancel";
        public const string ClientUserIdKey = "ClientUserId";
        public const string CustomerAlreadyExistsCodeText = "CustomerAlreadyExists";
        public const string CustomerDetailsText = "CustomerDetails";
        public const string CustomerNameKey = "FirstName";
        /// <summary>
        /// Starts with @, so it can only match the domain part of an address, such as one ending in
        /// this text.
        /// </summary>
        public const string EmailValidatorText = "@guest.norrovio.com";
        public const string FalseText = "False";
        public const string GuestUserFirstNameText = "Guest";
        public const string GuestUserLastNameText = "User";
        /// <summary>
        /// Takes its value from AppConstants.NAVIGATE_HOMEPAGE, so a change to that route carries
        /// over here on the next build.
        /// </summary>
        public const string GuestUserLaunchPage = Utilities.AppConstants.NAVIGATE_HOMEPAGE;
        /// <summary>
        /// Eleven zero digits stand in the guest account's mobile number.
        /// </summary>
        public const string GuestUserMobileNumberText = "00000000000";
        public const string NetworkErrorText = "Please check your internet connection and try again.";
        public const string RegistrationFailedText = "We could not create your account. Please try again.";
        public const string SessionTokenKey = "SessionToken";
        public const string TopAlertTextColor = "#000000";
        /// <summary>
        /// Holds the same text as TryAgain below.
        /// </summary>
        public const string TryAgainText = "Try again";
        public const string ClosingTime = "Closing time";
        public const string SeeTheTariffsHere = "See the tariffs here";
        public const string Show_Only_Tariffs = "tariffs.json";
        public const string TryAgain = "Try again";
        /// <summary>
        /// Custom date-time format: two-digit day, abbreviated month name, four-digit year and
        /// 24-hour hours and minutes. The month name follows the culture it is formatted with.
        /// </summary>
        public const string hour_tariff = "dd MMM yyyy HH:mm";
        public const string tariff_i_understand = "I understand";
    }
}
