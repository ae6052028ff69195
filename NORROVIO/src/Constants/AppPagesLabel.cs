// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Titles, labels and command parameters of the edit-details page.
    /// </summary>
    public static class AppPagesLabel
    {
        /// <summary>
        /// Labels and tokens are mixed here: EDITADDRESS, PHONENUMBER, PROFILE_EMAILADDRESS and
        /// SAVECHANGE equal their names, while the others are readable text.
        /// </summary>
        public const string CLOSE = "Close";
        public const string CONTINUE = "Continue";
        /// <summary>
        /// Two-letter ISO 3166 country code, here the United Kingdom.
        /// </summary>
        public const string DEFAULTCOUNTRY = "GB";
        public const string DISCARDCHANGE = "Keep editing";
        public const string EDITADDRESS = "EditAddress";
        public const string EDITEMAIL = "Edit e-mail";
        public const string EDITNAMELABEL = "Edit name";
        /// <summary>
        /// The _PATH values come from NORROVIOConstants.YourDetailsPatchRequest; being const, each
        /// use is fixed to that value when the using code is compiled, so a change there reaches
        /// them only on rebuild.
        /// </summary>
        public const string EMAIL_PATH = NORROVIOConstants.YourDetailsPatchRequest.PROFILE_EMAIL;
        public const string FIRSTNAME_PATH = NORROVIOConstants.YourDetailsPatchRequest.PROFILE_FIRST_NAME;
        public const string LASTNAME_PATH = NORROVIOConstants.YourDetailsPatchRequest.PROFILE_LAST_NAME;
        public const string MOBILENUMBER_PATH = NORROVIOConstants.YourDetailsPatchRequest.PROFILE_MOBILE_NUMBER;
        public const string OKBUTTON = "OK";
        public const string PHONENUMBER = "PhoneNumber";
        public const string PHONENUMBERLABEL = "Mobile number";
        public const string PROFILE_EMAILADDRESS = "ProfileEmailAddress";
        /// <summary>
        /// Patch operation name, taken from the shared ApiConstants definition rather than typed
        /// again here.
        /// </summary>
        public const string REPLACE_PATCH_PARAMETER = NORROVIOConstants.ApiConstants.REPLACE;
        public const string SAVECHANGE = "SaveChange";
        public const string YES = "Yes";
        public const string YOURADDRESS = "Your address";
    }
}
